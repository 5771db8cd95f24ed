/*
 * Destroys the loading screen immediately instead of after a delay, then starts the main-menu
 * music whether or not the screen was found.
 */
using UnityEngine;

public class UIStartScrenHideEtOnceCommand : BaseCommand 
{
	public override void Execute()
	{
		var objForDestroy = GameObject.Find ("UILoadingScreen");
		if(!objForDestroy)
			SFXManager.PlayBGM ("Music_main_menu");
		else
		{
			// The second argument allows destroying assets as well as scene instances.
			DestroyImmediate(objForDestroy, true);
			SFXManager.PlayBGM ("Music_main_menu");//возвращаем  циклическое проигрывание Музки
		}
		
		Log.Write("UIStartScrenHideCommand");
	}		
}
