/*
 * Finds the scene object named UIInventory, disables its Canvas and destroys it, or logs an error
 * when no such object exists.
 */
using UnityEngine;

public class UIInventoryHideCommand : BaseCommand 
{
	public override void Execute()
	{
		var UIMainUI = GameObject.Find ("UIInventory");
		if(!UIMainUI)
			Log.Error("GameObject.Find UIInventory == NULL");
		else
		{
			UIMainUI.GetComponent<Canvas> ().enabled = false;
         GameObject.Destroy(UIMainUI);
         UIMainUI = null;
		}
		
		Log.Write("UIInventoryHideCommand");
	}		
}
