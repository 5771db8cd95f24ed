/*
 * Clears every tile highlight through the MapManager singleton.
 */
using strange.extensions.command.impl;
using strange.extensions.dispatcher.api;
using SimpleJSON;

public class HideTilesCommand : BaseCommand 
{
    public override void Execute()
    {
		MapManager.instance.removeTileHighlights();
    }
}
