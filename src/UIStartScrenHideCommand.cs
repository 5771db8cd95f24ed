/*
 * Schedules the loading screen object for delayed destruction and starts the main-menu music. The
 * music also starts when no loading screen is found.
 */
using UnityEngine;

public class UIStartScrenHideCommand : BaseCommand 
{
	public override void Execute()
	{
		var objForDestroy = GameObject.Find ("UILoadingScreen");
		if(!objForDestroy)
			SFXManager.PlayBGM ("Music_main_menu");
		else
		{
			var model = this.eventData.data as CharacterBuildModel;
			// Event type 118 with a model that is neither PVP nor tutorial keeps the screen for 3
			// s. Every other case, including a null model, keeps it for 1 s.
			if((int)this.eventData.type == 118 && model != null && !model.isPVP && !model.isTutorial) //ET_HIDE_MAIN_UI
				Destroy(objForDestroy, 3f);
			else
				Destroy(objForDestroy, 1f);
			SFXManager.PlayBGM ("Music_main_menu");//возвращаем  циклическое проигрывание Музки
		}
		
		Log.Write("UIStartScrenHideCommand");
	}		
}
