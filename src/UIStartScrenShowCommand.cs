/*
 * Shows the loading screen. If no UILoadingScreen object exists, it plays loading music,
 * instantiates the prefab, triggers mediation AWAKE on its UILoaderView and initialises the view
 * with a LevelLoadModel. An existing screen has its Canvas fetched from the object and enabled.
 */
using UnityEngine;
using strange.extensions.context.impl;
using strange.extensions.command.impl;

public class UIStartScrenShowCommand : BaseCommand
{
	public static Canvas convas = null;
	/// <summary>
	/// Caches the level data from the last run that had event data, so a later run without data
	/// initialises the view with the same model.
	/// </summary>
	private static LevelLoadModel LLData = null;

	public override void Execute()
	{
		// Retain and Release are both called inside Execute, so the command still finishes within
		// this call.
		this.Retain();
		Log.Write("UIStartScrenShowCommand");

		var UI = GameObject.Find ("UILoadingScreen");
		if(UI == null)
		{
			SFXManager.PlayBGM("Music_loading");
			var prefab = Resources.Load("prefabs/ui/UILoadingScreen", typeof( GameObject )) as GameObject;
			if(!prefab)
				Log.Error("Resources.Load  prefab == NULL");
			else
			{
				GameObject goLayerItem = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				goLayerItem.transform.position = Vector3.one;
				goLayerItem.name = "UILoadingScreen";
				convas = goLayerItem.GetComponent<Canvas>();


				UILoaderView view = goLayerItem.GetComponent<UILoaderView>();
				if(view)
				{
					mediationBinder.Trigger (strange.extensions.mediation.api.MediationEvent.AWAKE, view);
					// Non-null data that is not a LevelLoadModel overwrites the cache with null
					// and passes null to Init.
					if(this.eventData.data != null)
					{
						LevelLoadModel model = this.eventData.data as LevelLoadModel;
						UIStartScrenShowCommand.LLData = this.eventData.data as LevelLoadModel;
						view.Init(model);
					}
					else
						view.Init(UIStartScrenShowCommand.LLData);
				}
				else
					Log.Error("View == NULL");
			}
		}
		else
		{
			// Read from the found object rather than the static, so this works even if the screen
			// was not created by this command.
			convas = UI.GetComponent<Canvas>();
			if(convas != null)
				convas.enabled = true;
			else
				Log.Error("convas UIStartScren == NULL");
		}
		
		Log.Write("UIStartScrenShowCommand");
		this.Release();
	}
}
