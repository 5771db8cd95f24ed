/*
 * Reactivates the weapon panel hidden by HideHUDElementsCommand when the menu view and the panel
 * exist.
 */
using strange.extensions.command.impl;

public class UIShowWeaponPanelCommand : BaseCommand
{
    public UIShowWeaponPanelCommand()
    {
    }

    public override void Execute()
    {
		if (MenuView.instance != null && MenuView.instance.WeapponPanel != null) {
			MenuView.instance.WeapponPanel.gameObject.SetActive (true); 
		}
    }
}
