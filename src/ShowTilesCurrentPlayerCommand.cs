/*
 * Highlights the map tiles the current player can reach, from its tile's index list up to its
 * movement range, using the injected turn manager.
 */
using strange.extensions.command.impl;

public class ShowTilesCurrentPlayerCommand : BaseCommand
{
    [Inject]
    public ITurnManager turnManager { get; private set; }

    public ShowTilesCurrentPlayerCommand()
    {
    }

    public override void Execute()
    {
        Player player = turnManager.GetCurrPlayer();
        if (player != null)
        {
            MapManager.instance.highlightTilesAt(player.onTile.indexList, player.resultParams.MovementRange);
        }
    }
}
