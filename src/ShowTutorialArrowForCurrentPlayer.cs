/*
 * Trims the tutorial arrow list in the payload to suit the current player. The second arrow is
 * dropped for the main player, and the first for anyone else. With no turn manager, the list is
 * left unchanged.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

public class ShowTutorialArrowForCurrentPlayer : BaseCommand
{
    public ShowTutorialArrowForCurrentPlayer()
    {
    }

    public override void Execute()
    {
        UITutorialModel model = eventData.data as UITutorialModel;
        // Requires at least one arrow item; the second one is removed only when present.
        if (model == null || model.arrowItems.Count == 0)
            return;

        if (TurnManager.instance != null)
        {
            Player player = TurnManager.instance.GetCurrPlayer();
            // Example: items [A, B] become [A] on the main player's turn and [B] otherwise. With
            // only [A], any other player gets an empty list.
            if (player != null && player.gameObject == TurnManager.instance.GetMainPlayer())
            {
                if (model.arrowItems.Count > 1)
                    model.arrowItems.Remove(model.arrowItems[1]);
            }
            else
            {
                model.arrowItems.Remove(model.arrowItems[0]);
            }
        }
    }
}
