/*
 * Implements an active skill that spawns a copy of the caster on a target tile for a limited
 * number of turns. Init reads costs, range, copy lifetime and HP fraction from BalanceManager, and
 * Enter turns the caster toward the tile. Update runs the base update and then calls InstanceTP,
 * and Exit starts the cooldown. InstanceTP clones the caster's GameObject, rebinds the clone's
 * weapon slots to its own weapon children and scales its HP. It then hands the clone to
 * copyTurnsAlive, which removes it once its turns are up.
 */
using System.Collections;
using UnityEngine;

public class Kinekt_T3_3 : ActiveSkill
{
    public const string KEY_ACTION_POINTS = "MasterKinetic.Skill.T3.actionPoints";
    public const string KEY_COOLDOWN = "MasterKinetic.Skill.T3.cooldown";
    public const string KEY_RANGE = "MasterKinetic.Skill.T3.skillRange";
    public const string KEY_COPY_TURNS_DURATION = "MasterKinetic.Skill.T3.copyTurnsDuration";
    public const string KEY_HP_PERCENT = "MasterKinetic.Skill.T3.hpPercent";
    
    private int turnsAllive;
    private float copyHPpercent;

    public Kinekt_T3_3(Player player) : base(player)
    {
        skillName = "Kinekt_T3_3";
        // Only plain tiles are valid targets.
        skillForTile.Add(TileHold.Tile);
        descriptionLocalizationKey = "skill.MasterKinetic.T3";
    }

    public override void Init()
    {
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 5);
        cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 10);
        // Truncated product: vision 10 with 0.5 gives range 5.
        SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF(KEY_RANGE, 0.5f));

        turnsAllive = BalanceManager.Instance.GetI(KEY_COPY_TURNS_DURATION, 4);
        copyHPpercent = BalanceManager.Instance.GetF(KEY_HP_PERCENT, 0.5f);       

    }

    public override void EarlyCompletion()
    {
    }

    public override void Enter()
    {
        base.Enter();
        if (player.playerInventory.currentWeapon == null)
        {
            turn = new Turninng(player, _targetTile.transform.position);
        }
        else
        {
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
        }
        CoroutineExecutor.instance.Execute(turn.perform());
    }

    public override IEnumerator Update()
    {
        upd = base.Update();
        while (upd.MoveNext())
            yield return upd.Current;
        // The clone appears only after the base update has finished.
        InstanceTP(player, _targetTile);
        
    }

    public override void Exit()
    {
        player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
    }
    public void InstanceTP(Player player, Tile targetTile)
    {
        GameObject animObj = GameManager.instance.GetComponent<SkillsManager>().ExoClone;
        GameObject animObjInstance = Instantiate(animObj, targetTile.transform.position, Quaternion.identity) as GameObject;

        // Instantiate clones the caster's whole GameObject hierarchy, so the weapon objects under
        // its item positions exist on the copy too.
        GameObject newPlayer = Instantiate<GameObject>(player.gameObject);
        CharacterItemPosition newCharItemPosition = newPlayer.GetComponent<CharacterItemPosition>();

        // Slot 1 is taken from the copy's automat Out or Take child; Take is checked second, so it
        // wins when both hold a weapon.
        if (player.playerInventory.weaponSlot1 != null)
        {
            if (newCharItemPosition.automat.Out.childCount > 0)
            {
                newPlayer.GetComponent<Player>().playerInventory.weaponSlot1 = newCharItemPosition.automat.Out.GetChild(0).GetComponent<Weapons>();
            }
            if (newCharItemPosition.automat.Take.childCount > 0)
            {
                newPlayer.GetComponent<Player>().playerInventory.weaponSlot1 = newCharItemPosition.automat.Take.GetChild(0).GetComponent<Weapons>();
            }
        }

        // Same for slot 2, using the pistol holders.
        if (player.playerInventory.weaponSlot2 != null)
        {
            if (newCharItemPosition.pistol.Out.childCount > 0)
            {
                newPlayer.GetComponent<Player>().playerInventory.weaponSlot2 = newCharItemPosition.pistol.Out.GetChild(0).GetComponent<Weapons>();
            }
            if (newCharItemPosition.pistol.Take.childCount > 0)
            {
                newPlayer.GetComponent<Player>().playerInventory.weaponSlot2 = newCharItemPosition.pistol.Take.GetChild(0).GetComponent<Weapons>();
            }
        }

        newPlayer.transform.position = targetTile.transform.position;
        newPlayer.transform.rotation = player.transform.rotation;
        // Marks the tile impassible and holding a character; copyTurnsAlive calls FreeTiles when
        // the clone expires.
        targetTile.impassible = true;
        targetTile.character = true;
        newPlayer.GetComponent<Player>().onTile = targetTile;
        // Equips on the copy whichever slot held the caster's current weapon.
        if (player.playerInventory.weaponSlot1 != null && player.playerInventory.weaponSlot1 == player.playerInventory.currentWeapon)
            newPlayer.GetComponent<Player>().playerInventory.Equip<Weapons>(newPlayer.GetComponent<Player>().playerInventory.weaponSlot1);
        if (player.playerInventory.weaponSlot2 != null && player.playerInventory.weaponSlot2 == player.playerInventory.currentWeapon)
            newPlayer.GetComponent<Player>().playerInventory.Equip<Weapons>(newPlayer.GetComponent<Player>().playerInventory.weaponSlot2);

        // Base and result HP values are all scaled and truncated: with 0.5, MaxHP 100 and HP 75
        // become 50 and 37.
        newPlayer.GetComponent<Player>().baseParams.MaxHP = (int)(newPlayer.GetComponent<Player>().baseParams.MaxHP * copyHPpercent);
        newPlayer.GetComponent<Player>().baseParams.HP = (int)(newPlayer.GetComponent<Player>().baseParams.HP * copyHPpercent);
        newPlayer.GetComponent<Player>().resultParams.MaxHP = (int)(newPlayer.GetComponent<Player>().resultParams.MaxHP * copyHPpercent);
        newPlayer.GetComponent<Player>().resultParams.HP = (int)(newPlayer.GetComponent<Player>().resultParams.HP * copyHPpercent);

        newPlayer.GetComponent<Player>().recalcStatsAndParams(true);
        // The start turn is taken now, so with the default 4 a clone made on turn 6 is removed
        // when the turn number reaches 10.
        CoroutineExecutor.instance.Execute(copyTurnsAlive(newPlayer.GetComponent<Player>(), TurnManager.instance.GetTurnNumber(), turnsAllive));
    }
    IEnumerator copyTurnsAlive(Player copy, int turnStart, int turnsAllive)
    {
        while (true)
        {
            // A destroyed or dead copy ends the watch without FreeTiles being called here.
            if (copy == null) yield break;
            if (copy.resultParams.HP <= 0) yield break;
            if (TurnManager.instance.GetTurnNumber() - turnStart >= turnsAllive)
            {
                copy.FreeTiles();
                Destroy(copy.gameObject);
                yield break;
            }
            // Checks once per frame.
            yield return new WaitForEndOfFrame();
        }

        
    }
}
