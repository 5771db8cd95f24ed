/// <summary>
/// Turns on the active panel's Lep flower flag when the controller exists.
/// </summary>
public class ShowLepFlowerCommand : BaseCommand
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
