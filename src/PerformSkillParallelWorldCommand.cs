/*
 * Uses the parallel world skill from the payload on the current player at the skill's own target
 * tile, then adds it to that player's actions.
 */
using strange.extensions.command.impl;

public class PerformSkillParallelWorldCommand : BaseCommand
{
	public PerformSkillParallelWorldCommand ()
	{
	}

	public override void Execute ()
	{
		if (eventData.data == null)
			return;
		
		ActiveSkill skill = eventData.data as ActiveSkill;
		Player player = TurnManager.instance.GetCurrPlayer ();
		skill.use (player, skill._targetTile);
		player.actionsManager.AddAction (skill, true);
	}
}
