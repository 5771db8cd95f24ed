/*
 * Shows the current player's HP canvas, the reverse of HideCurrentPlayerHpBarCommand. A missing
 * turn manager, player or canvas makes it do nothing.
 */
using strange.extensions.command.impl;

public class ShowCurrentPlayerHpBarCommand : BaseCommand
{
    public ShowCurrentPlayerHpBarCommand ()
    {
    }

	public override void Execute ()
    {
		if (TurnManager.instance != null) {
			Player player = TurnManager.instance.GetCurrPlayer ();
			if (player != null && player.HP_Canvas != null)
            {
				player.HP_Canvas.SetActive (true);
            }
        }
    }
}
