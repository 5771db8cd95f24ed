/*
 * Handles a "game/update" reply. With a data node, it resets the disconnect timer, applies the
 * states through UpdateStates, and removes and destroys each player the server marks as not
 * active. Without one, it counts toward a disconnect popup. EventFromServer is cleared on every
 * call.
 */
using UnityEngine;
using SimpleJSON;

public class WWWUpdateGameResult : BaseCommand 
{
	public override void Execute()
	{
		// The event data must be a WWWResult; otherwise result is null.
		WWWResult result = eventData.data as WWWResult;
		
		networkCache.EventFromServer.Clear();

		if(result.jsonNode["data"] != null)
		{
			
			networkCache.disconnect_timer = 0f;
			
			if(result.jsonNode["data"]["states"] != null)
			{
				networkCache.UpdateStates(result.jsonNode["data"]["states"]);
			}
			else
			{
				Log.Error("states - not found");
			}

			if(result.jsonNode["data"]["players"] != null)
			{
				foreach(JSONNode pl in result.jsonNode["data"]["players"].AsArray)
				{
					int PlayerId = -1;
					string activate = string.Empty;
					
					if(pl["player_id"] != null)
					{
						try
						{
							// A missing or unparsable id stays -1 and a missing flag stays empty;
							// both cases are only logged, and the check below still runs.
							PlayerId = int.Parse(pl["player_id"].Value);
						}
						catch{}
					}
					if(pl["active"] != null)
					{
						try
						{
							activate = pl["active"].Value;
						}
						catch{}
					}
					
					if(PlayerId <= 0)
					{
						Log.Error("ERROR player_id:" + PlayerId.ToString());
					}
					
					if(activate == string.Empty)
					{
						Log.Error("ERROR activate:" + activate.ToString());
					}
					
					
					// Only the exact string "false" removes a player. The loop runs over an array
					// copy of the player list, since RemovePlayer acts on that list.
					if(activate == "false" && TurnManager.instance != null && TurnManager.instance.GetPlayersList().Count > 0)
					{
						Player[] players = TurnManager.instance.GetPlayersList().ToArray();
						foreach (Player playerObject in players)
						{
							if (playerObject != null && playerObject.NetworkingPlayer_id == PlayerId)
							{
								TurnManager.instance.RemovePlayer(playerObject);
								if (playerObject != null && playerObject.gameObject != null)
								{
									Object.Destroy(playerObject.gameObject);
								}
							}
						}

					}
				}
			}
			else
			{
				Log.Error("plsyers - not found");
			}
		}
		else
		{
			Log.Write("Not find data", "");
			
			// Each reply without data adds 0.5 to the timer, except against a bot. After 60 such
			// replies the timer reaches 30, and from then on each further one shows the popup
			// until OK resets the timer.
			if(networkCache.disconnect_timer < 30f)
			{
				if(!networkCache.isBot)
				{
					networkCache.disconnect_timer += 0.5f;
				}
				Log.Write(networkCache.disconnect_timer.ToString(), "");
			}
			else
			{
				PopUpModel popup = new PopUpModel(PopUpModel.PopUpType.PopUpOk, "Attention", "Disconnected", (Result) =>
				                                  {
					if(Result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
					{
						// Pressing OK restores the HP saved under "hpBeforePVP" (100 if absent),
						// capped at MaxHP. It then zeroes AddedHP and the timer and returns to the
						// city screen.
						CharacterBuildModel.instance.HP = PlayerPrefs.GetFloat("hpBeforePVP", 100f); 
							if(CharacterBuildModel.instance.HP > CharacterBuildModel.instance.MaxHP)
							{
								CharacterBuildModel.instance.HP = CharacterBuildModel.instance.MaxHP;
							}
						
						SaveLoadDelete.AddedHP = 0f;
						
						networkCache.disconnect_timer = 0f;
						
						dispatcher.Dispatch (EventGlobal.E_UIStartScrenHideCommand);
						dispatcher.Dispatch (EventGlobal.E_LoadUISceneFromGame, EventGlobal.E_UICityScreenShow);
					}
				}, (Sprite)null);
				dispatcher.Dispatch (EventGlobal.E_UIPopUpShow, popup);
			}
		}
		
	}
}
