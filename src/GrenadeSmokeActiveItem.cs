/*
 * Equips and throws the smoke grenade. Init reads the cost, distance and cooldown, defaulting to
 * 4, 8 and 3, and allows enemy, tile and empty targets. Use consumes the item, sets the full
 * cooldown, charges action points and spawns the grenade at the left hand. It queues a Smoke
 * Grenade action whose callback makes Grenade_Smoke fly to the tile and lay smoke. ThrowGranadePVP
 * does the same bookkeeping but starts the flight directly.
 */
using UnityEngine;

public class GrenadeSmokeActiveItem : ActiveItem
{
    private Tile closestTile;

    private GameObject granade;
    public bool needToSendData = true;

    public GrenadeSmokeActiveItem()
    {
        this.itemName = "GrenadeSmokeActiveItem";
        this.descriptionLocalizationKey = "ui.activeitems.tip.smoke";
    }

    public override void Init(Player player, Tile targetTile)
    {
        // The reset stops a second Init from duplicating the TileHold entries.
        this.itemForTile.Clear();

        base.Init(player, targetTile);
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.GrenadeSmokeActiveItem.itemActionPoints", 4);
        useDistance = BalanceManager.Instance.GetF("ActiveItem.GrenadeSmokeActiveItem.useDistance", 8f);

        itemForTile.Add(TileHold.Enemy);
        itemForTile.Add(TileHold.Tile);
        itemForTile.Add(TileHold.None);
        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.GrenadeSmokeActiveItem.cooldownMax", 3);
    }

    public override void Use(Player player, Tile targetTile)
    {
        player.playerInventory.RemoveItem(this);
        this.cooldown = this.cooldownMax;
        player.actionPoints -= itemActionPoints;
        granade = (GameObject)MonoBehaviour.Instantiate(WeaponsManager.instance.GetActiveItemObject("Grenade_Smoke"));
        granade.transform.position = player.leftHand.transform.position;
        // Parenting keeps the grenade at the hand until Grenade_Smoke.Init detaches it.
        granade.transform.SetParent(player.leftHand);
        Grenade grenadeAction = new Grenade(player, targetTile, GrenadeType.Smoke, () =>
        {
            ThrowGranade(player, targetTile);
        }, true, GrenadeState.End);
        player.actionsManager.AddAction(grenadeAction, true);
    }

    private void ThrowGranade(Player player, Tile targetTile)
    {
        granade.GetComponent<Grenade_Smoke>().Init(targetTile);
    }

    /// <summary>
    /// This method skips the action queue, so the smoke appears as soon as the flight lands.
    /// </summary>
    public void ThrowGranadePVP(Player player, Tile targetTile)
    {
        player.playerInventory.RemoveItem(this);
        this.cooldown = this.cooldownMax;
        player.actionPoints -= itemActionPoints;
        granade = (GameObject)MonoBehaviour.Instantiate(WeaponsManager.instance.GetActiveItemObject("Grenade_Smoke"));
        granade.transform.position = player.leftHand.transform.position;
        granade.transform.SetParent(player.leftHand);

        granade.GetComponent<Grenade_Smoke>().Init(targetTile);
    }
}
