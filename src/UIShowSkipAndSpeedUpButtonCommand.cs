/*
 * Re-shows the Cap object and speed-up button that HideHUDElementsCommand hides. Each is
 * null-checked on its own, so one missing element does not stop the other.
 */
using strange.extensions.command.impl;

public class UIShowSkipAndSpeedUpButtonCommand : BaseCommand
{
    public UIShowSkipAndSpeedUpButtonCommand()
    {
    }

	public override void Execute ()
    {
		if (ActivePanelController.instance != null)
        {
            if (ActivePanelController.instance.Cap != null) 
            {
                ActivePanelController.instance.Cap.SetActive(true);
            }

			if (ActivePanelController.instance.speedupButton != null && ActivePanelController.instance.speedupButton.gameObject != null)
            {
				ActivePanelController.instance.speedupButton.gameObject.SetActive(true);
            }
        }
    }
}
