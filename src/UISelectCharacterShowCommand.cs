using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.command.impl;

/// <summary>
/// Shows the character selection screen. When no UISelectCharacter object exists, it instantiates
/// the prefab, stores its Canvas in the static convas and, if found, assigns the camera named
/// UIMain Camera to it. Otherwise it re-enables the stored canvas.
/// </summary>
public class UISelectCharacterShowCommand : BaseCommand
{
	/// <summary>
	/// Static, so it is shared by every run of this command, and it points at the canvas of the
	/// most recently created screen.
	/// </summary>
	public static Canvas convas = null;

	public override void Execute()
	{
		var UIMainUI = GameObject.Find ("UISelectCharacter");
		if(!UIMainUI)
		{
			var prefab = Resources.Load("Prefabs/UI/UISelectCharacter", typeof( GameObject )) as GameObject;

			if(!prefab)
				Log.Error("Resources.Load  prefab == NULL");
			else
			{
				GameObject goLayerItem = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				goLayerItem.transform.position = Vector3.one;
				goLayerItem.name = "UISelectCharacter";

				convas = goLayerItem.GetComponent<Canvas>();

				// If the camera object or its Camera component is missing, worldCamera keeps
				// whatever the prefab set.
				if(GameObject.Find ("UIMain Camera") != null && GameObject.Find ("UIMain Camera").GetComponent<Camera>() != null)
					convas.worldCamera =  GameObject.Find ("UIMain Camera").GetComponent<Camera>();

				// The view is only looked up here, and a missing one is logged. No mediation event
				// is triggered.
				if(mediationBinder != null)
				{
					UISelectCharacterView view = goLayerItem.GetComponent<UISelectCharacterView>();
					if(view)
					{
					}
					else
						Log.Error("UISelectCharacterView == NULL");
				}
			}
		}
		else
		{
			if(convas != null)
				convas.enabled = true;
			else
				Log.Error("convas UISelectCharacter == NULL");
		}

		Log.Write("UISelectCharacterCommand End");

	}
}
