/*
 * Disables the Canvas of the scene object named UIVictory and destroys that object, or logs an
 * error if none is found.
 */
using UnityEngine;

public class UIVictoryHideCommand : BaseCommand 
{
	public override void Execute()
	{
		var UIMainUI = GameObject.Find ("UIVictory");
		if(!UIMainUI)
			Debug.LogError("GameObject.Find UIVictory == NULL");
		else
		{
			UIMainUI.GetComponent<Canvas> ().enabled = false;
         GameObject.Destroy(UIMainUI);
		}		
	}		
}
