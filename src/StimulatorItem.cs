/*
 * A one-use booster used on the unit itself: it adds action points at once and, through a
 * StimulatorDebuff in the unit's debuff list, later lowers the unit's action point maximum. Use
 * queues a UseDevice action whose callback applies it, while UseStimulatorPVP applies it at once.
 * The amounts come from BalanceManager, with the shown values as defaults.
 */
using System.Collections.Generic;
using UnityEngine;

public class StimulatorDebuff : DebuffSkill
{
    UnityEngine.GameObject buff_effect;
    UnityEngine.GameObject _player;
    /// <summary>
    /// The amount later taken from actionPointsMax.
    /// </summary>
    int ODnextTurnRefund;

    public StimulatorDebuff(UnityEngine.GameObject player, int ODnextTurn)
    {
        _player = player;
        skillName = "StimulatorBuff";
        // With TimeOfEffect 1 and TimePassed 0, the cost is not taken on the turn of use; it is
        // taken only once TimePassed has reached 1.
        TimeOfEffect = 1;
        TimePassed = 0;
        UnityEngine.Transform root = FindChild(player.transform, "Root");
        buff_effect = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().Stimulator, root.position, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
        buff_effect.transform.parent = root;
        // Parented to the root so it follows the unit, and removed after 3 seconds.
        UnityEngine.Object.Destroy(buff_effect, 3);
        
        UnityEngine.GameObject multilight = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, root.position + new UnityEngine.Vector3(0, 1.0f, 0), UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
        multilight.GetComponent<UnityEngine.ParticleSystem>().startSize = 4f;
        multilight.GetComponent<UnityEngine.ParticleSystem>().startColor = UnityEngine.Color.cyan;
        // Stop then Play restarts the system from the beginning with the size and color just set.
        multilight.GetComponent<UnityEngine.ParticleSystem>().Stop();
        multilight.GetComponent<UnityEngine.ParticleSystem>().Play();
        UnityEngine.Object.Destroy(multilight, 1f);
        ODnextTurnRefund = ODnextTurn;
        CoroutineExecutor.instance.Execute(buffAnimation());        
    }

    /// <summary>
    /// Returns the first transform named _name under _parent, _parent itself included. Otherwise it
    /// returns the IngameObject's HitPosition, or _parent when that is null.
    /// </summary>
    private UnityEngine.Transform FindChild(UnityEngine.Transform _parent, string _name)
    {
        UnityEngine.Transform[] _list = _parent.GetComponentsInChildren<UnityEngine.Transform>();
        UnityEngine.Transform _return = null;
        for (int i = 0; i < _list.Length; i++)
        {
            if (_list[i].name == _name)
            {
                return _list[i];
            }
        }
        _return = _parent.GetComponent<IngameObject>().HitPosition;
        if (_return == null)
        {
            _return = _parent;
        }
        return _return;
    }

    public override void use(Player player)
    {
        //NOT NEEDED
    }

    public override void useEveryTurn(Player player)
    {
        // The test is equality, so the maximum is lowered on one pass only. For example,
        // ODnextTurnRefund 6 and actionPointsMax 10 give 4.
        if (TimePassed == TimeOfEffect)
        {
            player.resultParams.actionPointsMax -= ODnextTurnRefund;
        }
    }

    public System.Collections.IEnumerator buffAnimation()
    {
        while (TimePassed != TimeOfEffect)
        {        
            yield return new UnityEngine.WaitForEndOfFrame();
        }
    }
}

public class StimulatorItem : ActiveItem
{
    public StimulatorItem()
    {
        itemName = "StimulatorItem";
        descriptionLocalizationKey = "ui.activeitems.tip.stimulator";
    }

    public override void Init(Player player, Tile targetTile)
    {
        // Cleared before base.Init so that repeated Init calls do not pile up target kinds.
        itemForTile.Clear();
        base.Init(player, targetTile);

        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.StimulatorItem.itemActionPoints", 0);
        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.StimulatorItem.cooldownMax", 5);
        // Distance 0, with TileHold.Player as the only target kind.
        useDistance = 0;
        itemForTile.Add(TileHold.Player);
    }

    public override void Use(Player player, Tile targetTile)
    {
        player.actionsManager.AddAction(
                new UseDevice(player,
                    () =>
                    {
                        UseStimulator(player);
                    }, targetTile, ActiveItemType.Booster), true);
    }
    void UseStimulator(Player player)
    {
        cooldown = cooldownMax;
        // For example, 3 points left plus the default ODthisTurn of 4 gives 7. The move range,
        // stats and tile highlights are rebuilt right after, so the new points show at once.
        player.actionPoints += BalanceManager.Instance.GetI("ActiveItem.StimulatorItem.ODthisTurn", 4);
        player.RecalculateMoveRange();
        player.recalcStatsAndParams(true);
        MapManager.instance.removeTileHighlights();
        MapManager.instance.highlightTilesAt(player.onTile.indexList, player.resultParams.MovementRange);
        player.debuffs.Add(new StimulatorDebuff(player.gameObject, BalanceManager.Instance.GetI("ActiveItem.StimulatorItem.ODnextTurn", 6)));
        player.playerInventory.RemoveItem(this);
        SFXManager.PlaySFX(SFXType.ActiveItem_Stimulator.ToString(), player.transform);
    }
    /// <summary>
    /// Applies the stimulator directly, with no UseDevice action queued.
    /// </summary>
    public void UseStimulatorPVP(Player player)
    {
        Log.Write("USED STIMULATOR PVP", "color=green", "size=20");
        UseStimulator(player);       
    }
}
