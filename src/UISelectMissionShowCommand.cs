using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.command.impl;


/// <summary>
/// Shows the mission selection screen. If no UISelectMission object exists, it builds one from the
/// prefab, keeps its Canvas in the static convas and points that canvas at the UIMain Camera when
/// available. An existing screen just has the stored canvas re-enabled.
/// </summary>
public class UISelectMissionShowCommand : BaseCommand
{
	/// <summary>
	/// Shared across runs. The else branch depends on an earlier run of this command having filled
	/// it, and otherwise logs an error.
	/// </summary>
	public static Canvas convas = null;

	public override void Execute()
	{
		Log.Write("UISelectMissionShowCommand Start");

		var UI = GameObject.Find ("UISelectMission");
		if(!UI)
		{
			var prefab = Resources.Load("Prefabs/UI/UISelectMission", typeof( GameObject )) as GameObject;
			if(!prefab)
				Log.Error("Resources.Load  prefab == NULL");
			else
			{
				GameObject goLayerItem = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				goLayerItem.transform.position = Vector3.one;
				goLayerItem.name = "UISelectMission";

				convas = goLayerItem.GetComponent<Canvas>();

				// The camera is assigned only when both the object and its Camera component are
				// found. Otherwise the prefab's own setting stays.
				if(GameObject.Find ("UIMain Camera") != null && GameObject.Find ("UIMain Camera").GetComponent<Camera>() != null)
					convas.worldCamera =  GameObject.Find ("UIMain Camera").GetComponent<Camera>();

				// The UISelectMissionView is checked for presence only, with nothing triggered on
				// it.
				if(mediationBinder != null)
				{
					UISelectMissionView view = goLayerItem.GetComponent<UISelectMissionView>();
					if(view)
					{
					}
					else
						Log.Error("ViewUISelectMission == NULL");
				}
			}
		}
		else
		{
			if(convas != null)
				convas.enabled = true;
			else
				Log.Error("convas UISelectMission == NULL");
		}

		Log.Write("UISelectMission");
	}
}
