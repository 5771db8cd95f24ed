/*
 * Starts the active panel's flower panel coroutine for a player-held tile through the injected
 * coroutine executor. Nothing runs without an active panel controller.
 */
using strange.extensions.command.impl;

public class ShowFlowerCurrentPlayerTileCommand : BaseCommand
{
    [Inject]
    public IExecutor coroutineExecutor { get; private set; }

    public ShowFlowerCurrentPlayerTileCommand()
    {
    }

    public override void Execute()
    {
        if (ActivePanelController.instance != null)
        {
            coroutineExecutor.Execute(ActivePanelController.instance.ShowFlowerPanel(TileHold.Player));
        }
        
    }
}
