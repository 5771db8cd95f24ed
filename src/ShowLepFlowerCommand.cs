/// <summary>
/// Only sets the flag; ActivePanelController acts on it.
/// </summary>
public class ShowLepFlowerCommand : strange.extensions.command.impl.BaseCommand
{
    public ShowLepFlowerCommand()
    {
    }
    public override void Execute()
    {
        if (ActivePanelController.instance != null)
        {
            ActivePanelController.instance.EnableLepFlower = true;
        }
    }
}
