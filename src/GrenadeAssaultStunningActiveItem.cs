/*
 * Equips and throws the stunning assault grenade. Init loads the cost, range and cooldown, with
 * defaults of 4, 8 and 3, and enables the enemy, tile and empty targets. Use removes the item,
 * sets the cooldown to its maximum, subtracts action points and creates the grenade at the left
 * hand. It then queues a Grenade action tagged AssaultStunning, whose callback starts the
 * Grenade_Assault_Stunning flight. ThrowGranadePVP repeats the spending and spawning but starts
 * the flight immediately.
 */
using UnityEngine;

public class GrenadeAssaultStunningActiveItem : ActiveItem
{
    private Tile closestTile;

    private GameObject granade;
    public bool needToSendData = true;

    public GrenadeAssaultStunningActiveItem()
    {
        this.itemName = "GrenadeAssaultStunningActiveItem";
        this.descriptionLocalizationKey = "ui.activeitems.tip.assaultflashbang";
    }

    public override void Init(Player player, Tile targetTile)
    {
        // The list is emptied before refilling, so that re-running Init leaves exactly the three
        // entries added below.
        this.itemForTile.Clear();

        base.Init(player, targetTile);
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.GrenadeAssaultStunningActiveItem.itemActionPoints", 4);
        useDistance = BalanceManager.Instance.GetF("ActiveItem.GrenadeAssaultStunningActiveItem.useDistance", 8f);

        itemForTile.Add(TileHold.Enemy);
        itemForTile.Add(TileHold.Tile);
        itemForTile.Add(TileHold.None);
        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.GrenadeAssaultStunningActiveItem.cooldownMax", 3);
    }

    public override void Use(Player player, Tile targetTile)
    {
        player.playerInventory.RemoveItem(this);
        this.cooldown = this.cooldownMax;
        player.actionPoints -= itemActionPoints;
        granade = (GameObject)MonoBehaviour.Instantiate(
            WeaponsManager.instance.GetActiveItemObject("Granade_Assault_Stunning"));
        granade.transform.position = player.leftHand.transform.position;
        // The grenade stays attached to the hand until the component's Init detaches it for the
        // throw.
        granade.transform.SetParent(player.leftHand);
        Grenade grenadeAction = new Grenade(player, targetTile, GrenadeType.AssaultStunning,
            () =>
            {
                ThrowGranade(player, targetTile);
            }, true, GrenadeState.End);
        player.actionsManager.AddAction(grenadeAction, needToSendData);
    }

    private void ThrowGranade(Player player, Tile targetTile)
    {
        granade.GetComponent<Grenade_Assault_Stunning>().Init(targetTile);
    }

    public void ThrowGranadePVP(Player player, Tile targetTile)
    {
        player.playerInventory.RemoveItem(this);
        this.cooldown = this.cooldownMax;
        player.actionPoints -= itemActionPoints;
        granade = (GameObject)MonoBehaviour.Instantiate(
            WeaponsManager.instance.GetActiveItemObject("Granade_Assault_Stunning"));
        granade.transform.position = player.leftHand.transform.position;
        granade.transform.SetParent(player.leftHand);

        // No action is queued here, so the flight and explosion begin during this call.
        granade.GetComponent<Grenade_Assault_Stunning>().Init(targetTile);
    }
}
