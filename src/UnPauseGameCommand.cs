/*
 * Resumes the game by restoring normal time scale and clearing GameManager's pause flag.
 */
using UnityEngine;

public class UnPauseGameCommand : BaseCommand 
{
	public override void Execute()
	{
		Time.timeScale = 1.0f;
		GameManager.pause = false;
	}		
}
