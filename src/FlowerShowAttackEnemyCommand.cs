/*
 * Execute has an empty body, so running this command changes nothing.
 */
using strange.extensions.command.impl;

public class FlowerShowAttackEnemyCommand : BaseCommand 
{
	public override void Execute ()
	{
	}
}
