using System.Collections.Generic;

/// <summary>
/// When a player enters the PvP level (E_InitToScene), the turn order is made the same on every client: the
/// players by their number, with player number 1 on turn, as LoadLevelCommand starts the match. Before this
/// client's own player is in the level there is nothing to order yet; LoadLevelCommand does it then.
/// </summary>
public class TurnManagerPVPLevelSync : BaseCommand
{
	[Inject]
	public ITurnManager turnManager { get; private set; }

	public override void Execute()
	{
		List<Player> players = turnManager.GetPlayersList();
		if (turnManager.GetMainPlayer() == null || players.Count < 2)
			return;

		players.Sort((a, b) => a.NetworkingPlayerNumber.CompareTo(b.NetworkingPlayerNumber));
		for (int i = 0; i < players.Count && turnManager.GetCurrPlayer().NetworkingPlayerNumber != 1; i++)
		{
			turnManager.NextTurn(false, false);
		}
	}
}
