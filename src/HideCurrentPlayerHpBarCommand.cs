/*
 * Hides the current player's HP canvas. It does nothing when the turn manager, the current player
 * or the canvas is missing; ShowCurrentPlayerHpBarCommand reverses it.
 */
using strange.extensions.command.impl;

public class HideCurrentPlayerHpBarCommand : BaseCommand
{
    public HideCurrentPlayerHpBarCommand ()
    {
    }

	public override void Execute ()
    {
		if (TurnManager.instance != null) {
			Player player = TurnManager.instance.GetCurrPlayer ();
			if (player != null && player.HP_Canvas != null)
            {
				player.HP_Canvas.SetActive (false);
            }
        }
    }
}
