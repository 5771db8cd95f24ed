/*
 * Premium shield item with the same flow as ShieldFullItem, but with its own balance keys, the
 * ShieldPremium device type and a ShieldFullPremiumBuff. Use goes through a queued device action;
 * UsePVP applies the shield directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShieldFullPremiumItem : ActiveItem
{
    public ShieldFullPremiumItem()
    {
        itemName = "ShieldFullPremiumItem";
    }

    public override void Init(Player player, Tile targetTile)
    {
        itemForTile.Clear();
        base.Init(player, targetTile);
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.ShieldFullPremiumItem.itemActionPoints", 3);
        useDistance = 0f;
        itemForTile.Add(TileHold.Player);

        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.ShieldFullPremiumItem.cooldownMax", 3);
    }


    public override void Use(Player player, Tile targetTile)
    {
        player.actionsManager.AddAction(new UseDevice(player,
                () =>
                {
                    UseShield(player,targetTile);

                }, targetTile, ActiveItemType.ShieldPremium),
            true);


    }

    /// <summary>
    /// Sets the cooldown to cooldownMax plus one and deducts itemActionPoints. It adds a buff sized
    /// from the ShieldAmount key, 10 percent by default, and removes the item; targetTile is not
    /// used.
    /// </summary>
    void UseShield(Player player, Tile targetTile)
    {
        cooldown = cooldownMax + 1;
        player.actionPoints -= itemActionPoints;
        player.buffs.Add(new ShieldFullPremiumBuff(player.gameObject, BalanceManager.Instance.GetI("ActiveItem.ShieldFullPremiumItem.ShieldAmount", 10)));
        player.playerInventory.RemoveItem(this);
        SFXManager.PlaySFX("ShieldFullItem", player.transform);
    }

    public void UsePVP(Player player, Tile targetTile)
    {
        Log.Write("USED PREM SHIELD PVP", "color=green", "size=20");
        UseShield(player,targetTile);
    }
}
