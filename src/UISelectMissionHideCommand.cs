/*
 * Disables the Canvas of the scene object named UISelectMission and destroys that object, or logs
 * an error if none is found.
 */
using UnityEngine;

public class UISelectMissionHideCommand : BaseCommand 
{
	public override void Execute()
	{
		var UIMainUI = GameObject.Find ("UISelectMission");
		if(!UIMainUI)
			Log.Error("GameObject.Find UISelectMission == NULL");
		else
		{
			UIMainUI.GetComponent<Canvas> ().enabled = false;
         GameObject.Destroy(UIMainUI);
         UIMainUI = null;
		}
		
		Log.Write("UISelectMissionHideCommand");
	}		
}
