/*
 * Clears the weapon ray of every player in the turn manager's list. Null entries and players
 * without a ray are skipped, and a null list does nothing.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

public class ClearAllWeaponRay : BaseCommand
{
	public ClearAllWeaponRay ()
    {
    }

	public override void Execute ()
    {
		List<Player> playerList = TurnManager.instance.GetPlayersList ();
		if (playerList != null) {
			for (int i = 0; i < playerList.Count; i++) {
				if (playerList [i] != null && playerList [i].weapponRay != null) {
					playerList [i].weapponRay.Clear ();
				}
			}
		}
    }
}
