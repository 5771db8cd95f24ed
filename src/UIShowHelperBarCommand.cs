/*
 * Shows the menu view's helper bar when both the view and the bar exist.
 */
using strange.extensions.command.impl;

public class UIShowHelperBarCommand : BaseCommand
{
    public UIShowHelperBarCommand()
    {
    }

    public override void Execute()
    {
		if (MenuView.instance != null && MenuView.instance.HelperBar != null) {
			MenuView.instance.HelperBar.SetActive (true);
		}
    }
}
