/*
 * Hides in-game HUD elements held by two UI singletons: five on the menu view, and the Cap object
 * and speed-up button on the active panel controller.
 */
using strange.extensions.command.impl;

public class HideHUDElementsCommand : BaseCommand
{
	public HideHUDElementsCommand ()
    {
    }

	public override void Execute ()
    {
		if (MenuView.instance != null) {
			MenuView.instance.Pause.SetActive (false);
			MenuView.instance.WeapponPanel.gameObject.SetActive (false);
			MenuView.instance.ParalelWorldButton.gameObject.SetActive (false);
			MenuView.instance.QuestPanel.SetActive (false);
			MenuView.instance.HelperBar.SetActive (false);
		}

		// This block is checked apart from the menu view, so these two elements are hidden even
		// when the menu view is absent.
		if (ActivePanelController.instance != null)
		{
			ActivePanelController.instance.Cap.SetActive (false);
			ActivePanelController.instance.speedupButton.gameObject.SetActive (false);
		}
    }
}
