/*
 * Loads the UISearchPlayers prefab from Resources and instantiates it. It then triggers mediation
 * AWAKE on its UISearchPlayersView, so the view's mediator is attached. A missing prefab or view
 * is only logged.
 */
using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.command.impl;


public class UISearchPlayersShowCommand : BaseCommand
{
	public override void Execute()
	{
		var prefab = Resources.Load("Prefabs/UI/UISearchPlayers", typeof( GameObject )) as GameObject;
		if(!prefab)
			Log.Error("Resources.Load  prefab == NULL");
		else
		{
			GameObject goLayerItem = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			goLayerItem.transform.position = Vector3.one;
			// The name must match the string that UISearchPlayersHideCommand looks up with
			// GameObject.Find.
			goLayerItem.name = "UISearchPlayers";
			goLayerItem.transform.SetAsFirstSibling();

			UISearchPlayersView view = goLayerItem.GetComponent<UISearchPlayersView>();
			if(view)
				mediationBinder.Trigger (strange.extensions.mediation.api.MediationEvent.AWAKE, view);
			else
				Log.Error("View == NULL");
		}
		Log.Write("UISearchPlayersShowCommand");
	}
}
