/*
 * Heals the using player by a share of MaxHP read from its own balance keys, then consumes the
 * item and its action points. Use starts the one-second sound and effect coroutine and queues a
 * UseDevice action tagged PremiumAid whose callback is Heal. UsePVP does the effect and the heal
 * together in one coroutine after a one-second wait.
 */
using UnityEngine;
using System.Collections;

public class AidPremium : ActiveItem {
    #region Свойства
    public float HP_healed;
    #endregion

    #region Инит
    public AidPremium()
        : base()
    {
        itemName = "AidPremium";
        descriptionLocalizationKey = "ui.activeitems.tip.medchestprem";
    }

    public override void Init(Player player, Tile targetTile)
    {
        // Emptied before base.Init so repeated Init calls leave a single Player entry.
        itemForTile.Clear();
        base.Init(player, targetTile);
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.AidPremium.itemActionPoints", 2);
        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.AidPremium.cooldownMax", 4);
        HP_healed = BalanceManager.Instance.GetF("ActiveItem.AidPremium.HP_healed", 0.4f);
        itemForTile.Add(TileHold.Player);
        useDistance = 0;
    }
    #endregion

    public override void Use(Player player, Tile targetTile)
    {
        CoroutineExecutor.instance.Execute(WaitForHealFX(player));
        // Cooldown restarts as soon as the use is queued.
        cooldown = cooldownMax;
        player.actionsManager.AddAction(new UseDevice(player, () => { Heal(player); }, targetTile, ActiveItemType.PremiumAid));
    }

    private IEnumerator WaitForHealFX(Player _player)
    {
        yield return new WaitForSeconds(1f);
        SFXManager.PlaySFX("ActiveItem_Aid");
        GameObject _healFX = Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().HealthBox, _player.transform.position, _player.transform.rotation) as GameObject;
        Object.Destroy(_healFX, 5.0f);
        _healFX.transform.parent = _player.transform;
    }

    /// <summary>
    /// On this path the heal waits for the same one-second delay as the effect instead of going
    /// through the action queue.
    /// </summary>
    private IEnumerator WaitForHealFXPVP(Player player)
    {
        yield return new WaitForSeconds(1f);
        SFXManager.PlaySFX("ActiveItem_Aid");
        GameObject _healFX = Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().HealthBox, player.transform.position, player.transform.rotation) as GameObject;
        Object.Destroy(_healFX, 5.0f);
        _healFX.transform.parent = player.transform;
        // Truncating product: 0.4 of MaxHP 157 is 62.8, so 62 HP is added before the clamp.
        player.resultParams.HP += (int)(HP_healed * player.resultParams.MaxHP);
        if (player.resultParams.HP > player.resultParams.MaxHP)
        {
            player.resultParams.HP = player.resultParams.MaxHP;
        }
        MainContextView.DispatchStrangeEvent(EventGlobal.E_HpScreenEffectSetData, player);
        MainContextView.DispatchStrangeEvent(EventGlobal.E_UpdatePlayerUI_EnemyPanel, player);
        // One of this item is taken from the player's inventory, then action points are spent and
        // stats are recalculated with the new HP.
        player.playerInventory.RemoveItem(this);
        player.actionPoints -= itemActionPoints;
        player.recalcStatsAndParams(true);
    }

    public void UsePVP(Player player)
    {
        CoroutineExecutor.instance.Execute(WaitForHealFXPVP(player));
    }

    private void Heal(Player player)
    {
        player.resultParams.HP += (int)(HP_healed * player.resultParams.MaxHP);
        if (player.resultParams.HP > player.resultParams.MaxHP)
        {
            player.resultParams.HP = player.resultParams.MaxHP;
        }

        MainContextView.DispatchStrangeEvent(EventGlobal.E_HpScreenEffectSetData, player);
        MainContextView.DispatchStrangeEvent(EventGlobal.E_UpdatePlayerUI_EnemyPanel, player);

        player.playerInventory.RemoveItem(this);
        player.actionPoints -= itemActionPoints;
        player.recalcStatsAndParams(true);
    }
}
