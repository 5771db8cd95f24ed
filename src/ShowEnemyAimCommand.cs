/*
 * Places the map's tile cursor on the current player's tile, but only when that player is tagged
 * Enemy. A missing map manager or cursor skips it.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class ShowEnemyAimCommand : BaseCommand
{
    public ShowEnemyAimCommand()
    {
    }

    public override void Execute()
    {
        if (TurnManager.instance != null)
        {
            Player player = TurnManager.instance.GetCurrPlayer();
            if (player != null && player.tag == "Enemy")
            {
                if (MapManager.instance != null && MapManager.instance.tileCursor != null)
                {
                    MapManager.instance.tileCursor.SetData(player.onTile, true);

                }
            }
        }
    }
}
