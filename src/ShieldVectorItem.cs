/*
 * Shield item applied at once. Use sets the 9999 cooldown and adds a ShieldVectorBuff worth
 * ShieldAmount percent of max HP, 10 by default. It then removes the item and plays its sound,
 * with no device action and no action-point deduction here.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShieldVectorItem : ActiveItem
{

    public ShieldVectorItem()
    {
        itemName = "ShieldVectorItem";
        descriptionLocalizationKey = "ui.activeitems.tip.shield";
    }

    public override void Init(Player player, Tile targetTile)
    {
        itemForTile.Clear();
        base.Init(player, targetTile);
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.ShieldVectorItem.itemActionPoints", 2);
        useDistance = 0f;
        itemForTile.Add(TileHold.Player);
        cooldownMax = 9999;
    }

    public override void Use(Player player, Tile targetTile)
    {
        cooldown = cooldownMax;
        player.buffs.Add(new ShieldVectorBuff(player.gameObject, BalanceManager.Instance.GetI("ActiveItem.ShieldVectorItem.ShieldAmount", 10)));
        player.playerInventory.RemoveItem(this);
        SFXManager.PlaySFX("ShieldVectorItem", player.transform);
    }
}
