/*
 * Starts the active panel's attack flower panel coroutine through the injected executor, when an
 * active panel controller exists.
 */
using strange.extensions.command.impl;

public class ShowFlowerEnemyTileCommand : BaseCommand
{
    [Inject]
    public IExecutor coroutineExecutor { get; private set; }

    public ShowFlowerEnemyTileCommand()
    {
    }

    public override void Execute()
    {
        if (ActivePanelController.instance != null)
        {
            coroutineExecutor.Execute(ActivePanelController.instance.ShowFlowerPanelAttack());
        }
        
    }
}
