/*
 * Equips and throws the stun grenade. Init fetches the cost, range and cooldown, defaulting to 4,
 * 8 and 3, and permits the three TileHold target kinds. Use takes the item from the inventory,
 * sets the cooldown, removes action points and instantiates the grenade in the left hand. It then
 * adds a Stunning Grenade action whose callback launches the Grenade_Stunning component at the
 * tile. ThrowGranadePVP runs the same costs and launches straight away.
 */
using UnityEngine;

public class GrenadeStunningActiveItem : ActiveItem
{
    private Tile closestTile;

    private GameObject granade;
    public bool needToSendData = true;
    public GrenadeStunningActiveItem()
    {
        this.itemName = "GrenadeStunningActiveItem";
        this.descriptionLocalizationKey = "ui.activeitems.tip.flashbamg";
    }

    public override void Init(Player player, Tile targetTile)
    {
        // Emptying the list first keeps repeated Init calls from stacking duplicate entries.
        this.itemForTile.Clear();

        base.Init(player, targetTile);
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.GrenadeStunningActiveItem.itemActionPoints", 4);
        useDistance = BalanceManager.Instance.GetF("ActiveItem.GrenadeStunningActiveItem.useDistance", 8f);

        itemForTile.Add(TileHold.Enemy);
        itemForTile.Add(TileHold.Tile);
        itemForTile.Add(TileHold.None);
        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.GrenadeStunningActiveItem.cooldownMax", 3);
    }

    public override void Use(Player player, Tile targetTile)
    {
        player.playerInventory.RemoveItem(this);
        this.cooldown = this.cooldownMax;
        player.actionPoints -= itemActionPoints;
        granade = (GameObject)MonoBehaviour.Instantiate(
            WeaponsManager.instance.GetActiveItemObject("Grenade_Stunning"));
        granade.transform.position = player.leftHand.transform.position;
        // The grenade is held by the hand until Grenade_Stunning.Init unparents it for flight.
        granade.transform.SetParent(player.leftHand);
        // When needToSendData is false the action is queued but not sent.
        var grenadeAction = new Grenade(player, targetTile, GrenadeType.Stunning,
            () =>
            {
                ThrowGranade(player, targetTile);
            }, true, GrenadeState.End);
        player.actionsManager.AddAction(grenadeAction, needToSendData);
    }

    private void ThrowGranade(Player player, Tile targetTile)
    {
        granade.GetComponent<Grenade_Stunning>().Init(targetTile);
    }

    /// <summary>
    /// This is the direct path: the stun flight starts here instead of from a queued action's
    /// callback.
    /// </summary>
    public void ThrowGranadePVP(Player player, Tile targetTile)
    {
        player.playerInventory.RemoveItem(this);
        this.cooldown = this.cooldownMax;
        player.actionPoints -= itemActionPoints;
        granade = (GameObject)MonoBehaviour.Instantiate(WeaponsManager.instance.GetActiveItemObject("Grenade_Stunning"));
        granade.transform.position = player.leftHand.transform.position;
        granade.transform.SetParent(player.leftHand);

        granade.GetComponent<Grenade_Stunning>().Init(targetTile);
    }
}
