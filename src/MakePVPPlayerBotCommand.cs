using UnityEngine;

/// <summary>
/// Turns a spawned PvP opponent into a bot when the server matched this player with one (networkCache.isBot): its
/// turns are played here by a humanoid AI that goes after the nearest player, instead of coming from the server.
/// </summary>
public class MakePVPPlayerBotCommand : BaseCommand
{
	public override void Execute()
	{
		GameObject botObject = eventData.data as GameObject;
		if (botObject == null)
		{
			Log.Error("MakePVPPlayerBotCommand: eventData.data is not a GameObject");
			return;
		}

		AI_Humanoid ai = botObject.GetComponent<AI_Humanoid>();
		if (ai == null)
			ai = botObject.AddComponent<AI_Humanoid>();
		ai.thisPlayer = botObject.GetComponent<Player>();
		// A bot has no patrol route, so it starts by closing in on its target.
		ai.currState = AIPlayer.States.MovingToEnemy;

		// PVPLevelView gives a fake AI only to opponents that have none.
		ai.thisPlayer.thisAI = ai;
		Log.Write("PVP bot: " + botObject.name);
	}
}
