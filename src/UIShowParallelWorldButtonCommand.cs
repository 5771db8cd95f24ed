/*
 * Reactivates the parallel world button's object, which HideHUDElementsCommand hides, when the
 * menu view and the button exist.
 */
using strange.extensions.command.impl;

public class UIShowParallelWorldButtonCommand : BaseCommand
{
	public UIShowParallelWorldButtonCommand ()
    {
    }

	public override void Execute ()
    {
		if (MenuView.instance != null && MenuView.instance.ParalelWorldButton != null) {
			MenuView.instance.ParalelWorldButton.gameObject.SetActive (true);
		}
    }
}
