/*
 * Active item that puts a ShieldFullBuff on its user. Use queues a device-use action whose
 * callback applies the shield, while UsePVP applies it at once. Applying sets the cooldown, spends
 * action points, adds the buff and removes the item.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShieldFullItem : ActiveItem
{
    public ShieldFullItem()
    {
        itemName = "ShieldFullItem";
    }

    public override void Init(Player player,Tile targetTile)
    {
        itemForTile.Clear();
        base.Init(player,targetTile);
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.ShieldFullItem.itemActionPoints", 3);
        useDistance = 0f;
        itemForTile.Add(TileHold.Player);

        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.ShieldFullItem.cooldownMax", 3);
    }


    public override void Use(Player player, Tile targetTile)
    {
        Log.Write("USED SHIELD", "color=green", "size=20");
        player.actionsManager.AddAction(new UseDevice(player,
                () =>
                {
                    UseShield(player);

                }, targetTile, ActiveItemType.Shield),
            true);


    }

    void UseShield(Player player)
    {
        // Same value the buff sets when it ends: cooldownMax plus one, so the default 3 gives 4.
        cooldown = cooldownMax + 1;
        player.actionPoints -= itemActionPoints;
        player.buffs.Add(new ShieldFullBuff(player.gameObject, BalanceManager.Instance.GetI("ActiveItem.ShieldFullItem.ShieldAmount", 10)));
        player.playerInventory.RemoveItem(this);


        SFXManager.PlaySFX("ShieldFullItem", player.transform);
    }

    public void UsePVP(Player player)
    {
        Log.Write("USED SHIELD PVP", "color=green", "size=20");
        UseShield(player);
    }
}
