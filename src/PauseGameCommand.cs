/*
 * Freezes time-scaled updates by setting the time scale to zero, and sets the global pause flag.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class PauseGameCommand : BaseCommand
{
	public PauseGameCommand ()
	{
	}

	public override void Execute ()
	{
		Time.timeScale = 0f;
		GameManager.pause = true;
	}
}
