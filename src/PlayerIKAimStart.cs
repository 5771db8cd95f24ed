/*
 * Points the foot-planting aim of the payload player at the in-game object on the active panel's
 * selected tile. With no selected tile, the earlier target is kept.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class PlayerIKAimStart : BaseCommand
{
	public PlayerIKAimStart ()
    {
    }

	public override void Execute ()
    {
        if (eventData.data == null)
            return;

        Player player = eventData.data as Player;
        if (player == null)
            return;
        FootPlantingPlayer footPlantingPlayer = player.GetComponent<FootPlantingPlayer>();
        if (footPlantingPlayer != null && ActivePanelController.instance.activeTile != null)
        {
            // The target is cleared first, so a tile with no object leaves no stale target from an
            // earlier aim.
            footPlantingPlayer.aimTarget = null;

            IngameObject ingameObject = MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile);
            if (ingameObject == null)
                return;
            footPlantingPlayer.aimTarget = ingameObject;
        }
    }
}
