/*
 * Implements an active skill that flashes over a target tile and puts Psy_T1_1_Debuff on enemies
 * near it. Init reads costs, range and blind radius, and Enter turns the caster toward the tile.
 * Update runs the base update, then waits on projectileAnimation, which shows the flash and raises
 * projectileAnimationEnd after 1.9 s. Exit applies the debuffs and starts the cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Psy_T1_1 : ActiveSkill
{
    public const string KEY_ACTION_POINTS = "MediumDestructor.Skill.T1.actionPoints";
    public const string KEY_COOLDOWN = "MediumDestructor.Skill.T1.cooldown";
    public const string KEY_RANGE = "MediumDestructor.Skill.T1.skillRange";
    public const string KEY_BLIND_RADIUS = "MediumDestructor.Skill.T1.blindRadius";
    public const string KEY_DEBUFF_DURECTION = "MediumDestructor.Skill.T1.duration";
    public const string KEY_ATTACK_CHANCE = "MediumDestructor.Skill.T1.attackChanceReduction";

    FireArm fireArm;
    private GameObject projectileInstance;
    private bool projectileAnimationEnd;
    private float blindRadius;

    public Psy_T1_1(Player player) : base(player)
    {
        skillName = "Psy_T1_1";
        skillForTile.Add(TileHold.Enemy);
        skillForTile.Add(TileHold.Tile);
        descriptionLocalizationKey = "skill.MediumDestructor.T1";
    }

    public override void Init()
    {
        actionPoints  = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 5);
        cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 5);
        // Truncated product: vision 10 with the default 0.7 gives range 7.
        SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF(KEY_RANGE, 0.7f));
        blindRadius = BalanceManager.Instance.GetF(KEY_BLIND_RADIUS, 3);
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

        projectileAnimationEnd = false;
        CoroutineExecutor.instance.Execute(projectileAnimation());
        while (!projectileAnimationEnd)
            yield return new WaitForEndOfFrame();

    }

    private IEnumerator projectileAnimation()
    {
        // The flash sits 1.9 above the tile and is destroyed 3 s after spawning, about 1.1 s after
        // the wait below ends.
        projectileInstance = Instantiate(GameManager.instance.GetComponent<SkillsManager>().PsyFlash, _targetTile.transform.position + new Vector3(0f,1.9f,0f), Quaternion.identity)as GameObject;
        Destroy(projectileInstance, 3);
        yield return new WaitForSeconds(1.9f);
        projectileAnimationEnd = true;
        yield break;
    }

    public override void Exit()
    {
       
        foreach (Player humanPlayer in TurnManager.instance.GetPlayersList())
        {
            // Squared distance is compared with the squared radius: radius 3 gives 9, so a player
            // 2 across and 2 forward (8) is hit. The distance is full 3D and is not rounded.
            if ((Vector3.SqrMagnitude(humanPlayer.transform.position - _targetTile.transform.position) <= blindRadius * blindRadius) && humanPlayer.tag == player.enemyTag)
            {
                humanPlayer.debuffs.Add(new Psy_T1_1_Debuff(humanPlayer.gameObject, player));
            }
        }
        player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
    }
}
