/*
 * Equips and throws the assault grenade. Init reads the cost, range and cooldown from
 * BalanceManager, using 6, 8 and 4 when no value is set, and lists the tile kinds the item can
 * target. Use spends the item, starts its cooldown, deducts action points and spawns the grenade
 * in the player's left hand. It then queues a Grenade action whose callback passes the target tile
 * to the Grenade_Assault component, which flies the grenade and explodes it. ThrowGranadePVP
 * spends and spawns the same way but launches at once, with no queued action.
 */
using UnityEngine;

public class GrenadeAssaultActiveItem : ActiveItem
{
    private Tile closestTile;

    private GameObject granade;
    public bool needToSendData = true;

    public GrenadeAssaultActiveItem()
    {
        this.itemName = "GrenadeAssaultActiveItem";
        this.descriptionLocalizationKey = "ui.activeitems.tip.granadeassault";
    }

    public override void Init(Player player, Tile targetTile)
    {
        // Clearing first means a repeated Init call does not add the three TileHold entries a
        // second time.
        this.itemForTile.Clear();

        base.Init(player, targetTile);
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.GrenadeAssault.itemActionPoints", 6);
        useDistance = BalanceManager.Instance.GetF("ActiveItem.GrenadeAssault.useDistance", 8f);

        itemForTile.Add(TileHold.Enemy);
        itemForTile.Add(TileHold.Tile);
        itemForTile.Add(TileHold.None);
        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.GrenadeAssault.cooldownMax", 4);
    }

    public override void Use(Player player, Tile targetTile)
    {
        player.playerInventory.RemoveItem(this);
        this.cooldown = this.cooldownMax;
        player.actionPoints -= itemActionPoints;
        
        granade = (GameObject)MonoBehaviour.Instantiate(
            WeaponsManager.instance.GetActiveItemObject("Grenade_Assault"));
        granade.transform.position = player.leftHand.transform.position;
        // The grenade rides on the hand until Grenade_Assault.Init unparents it at launch.
        granade.transform.SetParent(player.leftHand);
        // When needToSendData is false the action is queued but not sent.
        Grenade grenadeAction = new Grenade(player, targetTile, GrenadeType.Assault,
            () =>
            {
                ThrowGranade(player, targetTile);
            }, true, GrenadeState.End);
        player.actionsManager.AddAction(grenadeAction, needToSendData);
    }

    private void ThrowGranade(Player player, Tile targetTile)
    {
        // Init on the spawned component detaches it and starts its flight coroutine.
        granade.GetComponent<Grenade_Assault>().Init(targetTile);
    }

    public void ThrowGranadePVP(Player player, Tile targetTile)
    {
        player.playerInventory.RemoveItem(this);
        this.cooldown = this.cooldownMax;
        player.actionPoints -= itemActionPoints;

        granade = (GameObject)MonoBehaviour.Instantiate(
            WeaponsManager.instance.GetActiveItemObject("Grenade_Assault"));
        granade.transform.position = player.leftHand.transform.position;
        granade.transform.SetParent(player.leftHand);

        granade.GetComponent<Grenade_Assault>().Init(targetTile);
    }

}
