/*
 * Asks the active panel controller to roll up when its singleton exists; without a controller, the
 * command does nothing.
 */
using strange.extensions.command.impl;
using UnityEngine;
public class RoolUpActivePanelControllerCommand : BaseCommand
{
    [Inject]
    public IExecutor coroutineExecutor { get; private set; }     

    public RoolUpActivePanelControllerCommand()
    {
    }
    public override void Execute()
    {
        if (ActivePanelController.instance != null)
        {
            ActivePanelController.instance.RollUp();
        }
    }
}
