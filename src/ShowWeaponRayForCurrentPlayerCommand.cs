/*
 * Draws the current player's weapon ray to the payload's tile, passing the model's feet value. A
 * missing model, tile, turn manager, player or ray draws nothing.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class ShowWeaponRayForCurrentPlayerCommand : BaseCommand
{
	public ShowWeaponRayForCurrentPlayerCommand ()
    {
    }

	public override void Execute ()
    {
		WeaponRayModel model = eventData.data as WeaponRayModel;

		if (model == null || model.tile == null)
			return;

		if (TurnManager.instance != null) {
			Player player = TurnManager.instance.GetCurrPlayer ();
			if (player != null && player.weapponRay != null) {
				player.weapponRay.Draw (model.tile, model.feet);
			}
		}
    }
}
