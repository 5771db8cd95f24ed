/*
 * Deactivates the menu's pause button object, and does nothing when the menu or the button is
 * missing.
 */
using strange.extensions.command.impl;

public class HidePauseButtonCommand : BaseCommand 
{
    public override void Execute()
    {
        if (MenuView.instance != null && MenuView.instance.Pause != null)
            MenuView.instance.Pause.SetActive(false);
    }
}
