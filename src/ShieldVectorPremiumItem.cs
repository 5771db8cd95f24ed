/*
 * Premium variant of ShieldVectorItem with its own balance keys, a 25 percent default shield and
 * its own sound. It still creates the shared ShieldVectorBuff, so when the buff ends it resets the
 * ShieldVectorItem cooldown, not this item's.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShieldVectorPremiumItem : ActiveItem
{
    
    public ShieldVectorPremiumItem()
    {
        itemName = "ShieldVectorPremiumItem";
        descriptionLocalizationKey = "ui.activeitems.tip.shieldprem";
    }

    public override void Init(Player player, Tile targetTile)
    {
        itemForTile.Clear();
        base.Init(player, targetTile);
        useDistance = 0f;
        itemForTile.Add(TileHold.Player);
        cooldownMax = 9999;
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.ShieldVectorPremiumItem.itemActionPoints", 3);
    }

    public override void Use(Player player, Tile targetTile)
    {
        cooldown = cooldownMax;
        player.buffs.Add(new ShieldVectorBuff(player.gameObject, BalanceManager.Instance.GetI("ActiveItem.ShieldVectorPremiumItem.ShieldAmount", 25)));
        player.playerInventory.RemoveItem(this);
        SFXManager.PlaySFX("ShieldVectorPremiumItem", player.transform);
    }
}
