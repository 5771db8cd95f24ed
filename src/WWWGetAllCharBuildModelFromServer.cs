/*
 * Fetches the players' ready states from "game/player-ready/get" and stores them through
 * networkCache.UpdateStates. An optional IEnumerator in the event data is kept so the injected
 * executor can stop it if the reply has no data. The command stays retained until the reply: an
 * error result or a missing data node clears the session fields and ends in Fail, and any other
 * reply sets isNetworking and calls Release.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using strange.extensions.command.impl;

public class WWWGetAllCharBuildModelFromServer : BaseCommand  
{
	[Inject]
	public IExecutor coroutineExecutor { get; private set; }
	private IEnumerator enu;

	public override void Execute()
	{
		// Retained because the outcome arrives in the async callback; every path in the callback
		// ends in Release or Fail.
		Retain();
		
		JSONClass json = new JSONClass ();

		if(eventData.data != null)
		{
			// A payload that is not an IEnumerator leaves enu null, so no coroutine is stopped
			// later.
			enu = eventData.data as IEnumerator;
		}
	
		dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("game/player-ready/get", json, result =>
		                                                      {
			
			// An error result resets the session and reopens the player search, and stops there.
			if(result.errorResult) 
			{
				networkCache.RoomId = -1;
				networkCache.PlayerNumber = -1;
				networkCache.PlayerId = -1;
				networkCache.isLoginToServer = false;
				dispatcher.Dispatch (EventGlobal.E_UISearchPlayers);
				dispatcher.Dispatch (EventGlobal.E_UIStartScrenHideCommand);
				
				Fail();
				return;
			}

			// Data without "states" is only logged and still counts as success.
			if(result.jsonNode["data"] != null)
			{
				if(result.jsonNode["data"]["states"] != null)
				{
					networkCache.UpdateStates(result.jsonNode["data"]["states"]);
				}
				else
				{
					Log.Error("WWWConnectGame states - not found");
				}
			}
			else
			{
				networkCache.RoomId = -1;
				networkCache.PlayerNumber = -1;
				networkCache.PlayerId = -1;
				networkCache.isLoginToServer = false;
				// Unlike the error branch, this one also clears wait_time and isNetworking and
				// shows a disconnect popup. Pressing OK hides the start screen and loads the city
				// screen.
				networkCache.wait_time = -1;
				networkCache.isNetworking = false;
				
				if(enu != null)
					coroutineExecutor.StopExecution(enu);
				string locText = LocalizationManager.instance.GetLocalizationText("pvp.error.attention");
				PopUpModel popup = new PopUpModel(PopUpModel.PopUpType.PopUpOk, locText, LocalizationManager.instance.GetLocalizationText("pvp.error.disconnect"), (Result) =>
				                                  {
					if(Result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
					{
						dispatcher.Dispatch (EventGlobal.E_UIStartScrenHideCommand);
						dispatcher.Dispatch (EventGlobal.E_LoadUISceneFromGame, EventGlobal.E_UICityScreenShow);
					}
				}, (Sprite)null);
				dispatcher.Dispatch (EventGlobal.E_UIPopUpShow, popup);

				Fail();
				return;
			}

			networkCache.isNetworking = true;
			Release();
		}));
	}
}
