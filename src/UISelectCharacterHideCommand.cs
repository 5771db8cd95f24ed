/*
 * Disables the Canvas of the scene object named UISelectCharacter and destroys that object,
 * logging an error if it is absent.
 */
using UnityEngine;

public class UISelectCharacterHideCommand : BaseCommand 
{
	public override void Execute()
	{
		var UIMainUI = GameObject.Find ("UISelectCharacter");
		if(!UIMainUI)
			Log.Error("GameObject.Find UISelectCharacter == NULL");
		else
		{
			UIMainUI.GetComponent<Canvas> ().enabled = false;
         GameObject.Destroy(UIMainUI);
         UIMainUI = null;
		}

		Log.Write("UISelectCharacterHideCommand");
	}		
}
