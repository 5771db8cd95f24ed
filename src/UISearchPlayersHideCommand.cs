/*
 * Disables and destroys the scene object named UISearchPlayers, or only logs an error if none is
 * found.
 */
using UnityEngine;

public class UISearchPlayersHideCommand : BaseCommand 
{
	public override void Execute()
	{
		var UIMainUI = GameObject.Find ("UISearchPlayers");
		if(!UIMainUI)
			Log.Error("GameObject.Find UISearchPlayers == NULL");
		else
		{
			UIMainUI.GetComponent<Canvas> ().enabled = false;
			GameObject.Destroy(UIMainUI);
			UIMainUI = null;
		}
	}		
}
