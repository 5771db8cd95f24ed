/*
 * Restores a share of the using player's maximum HP, consumes one of the item and its action
 * points, and starts the item's cooldown. In a normal turn, Use starts the delayed sound and
 * effect at once and queues a UseDevice action whose callback, Heal, applies the change. UsePVP
 * instead runs one coroutine that shows the effect and heals after one second. Init loads the
 * balance values that both paths read.
 */
using UnityEngine;
using System.Collections;

public class Aid : ActiveItem {
    #region Свойства
    /// <summary>
    /// Сколько добавлять хп
    /// </summary>
    public float HP_healed;
    #endregion
    #region Инит
    public Aid() : base()
    {
        itemName = "Aid";
        descriptionLocalizationKey = "ui.activeitems.tip.medchest";

    }
    public override void Init(Player player, Tile targetTile)
    {
        // Cleared before base.Init so that calling Init again does not add a second Player entry;
        // anything base.Init puts in the list is kept.
        itemForTile.Clear();
        base.Init(player, targetTile);
        #region Параметры баланса
        useDistance = 0;
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.Aid.itemActionPoints",2);
        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.Aid.cooldownMax",4);
        // A fraction of MaxHP, not a flat amount; see Heal.
        HP_healed = BalanceManager.Instance.GetF("ActiveItem.Aid.HP_healed",0.2f);
        #endregion
        itemForTile.Add(TileHold.Player);
    }
    #endregion
    
    public override void Use(Player player, Tile targetTile)
    {
        // Runs alongside the queued action, so the effect plays one second after Use whenever Heal
        // itself runs.
        CoroutineExecutor.instance.Execute(WaitForHealFX(player));
        // Cooldown is set when the action is queued, before the heal lands.
        cooldown = cooldownMax;
        player.actionsManager.AddAction(new UseDevice(player, () => { Heal(player); }, targetTile, ActiveItemType.Aid));
    }
    
    private IEnumerator WaitForHealFX(Player _player)
    {
        yield return new WaitForSeconds(1f);
        SFXManager.PlaySFX("ActiveItem_Aid");
        // The effect is placed at the player's pose, parented so it follows them, and destroyed
        // five seconds later.
        GameObject _healFX = Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().HealthBox, _player.transform.position, _player.transform.rotation) as GameObject;
        Object.Destroy(_healFX, 5.0f);
        _healFX.transform.parent = _player.transform;
    }
    
    private IEnumerator WaitForHealFXPVP(Player player)
    {
        yield return new WaitForSeconds(1f);
        SFXManager.PlaySFX("ActiveItem_Aid");
        GameObject _healFX = Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().HealthBox, player.transform.position, player.transform.rotation) as GameObject;
        Object.Destroy(_healFX, 5.0f);
        _healFX.transform.parent = player.transform;
        cooldown = cooldownMax;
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

    /// <summary>
    /// Adds HP_healed × MaxHP truncated to int, then clamps to MaxHP: with 0.2 and MaxHP 150, HP
    /// 140 becomes 170 and is cut to 150.
    /// </summary>
    private void Heal(Player player)
    {
        player.resultParams.HP += (int)(HP_healed*player.resultParams.MaxHP);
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

   
    public void UsePVP(Player player)
    {
        if (player != null)
            CoroutineExecutor.instance.Execute(WaitForHealFXPVP(player));
    }
}
