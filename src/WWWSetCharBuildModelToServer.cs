/*
 * Posts the serialized CharacterBuildModel with PlayerNumber to "game/player-ready" and records
 * the server's wait_time. The payload is built as JSON, turned into a string with its quotes
 * escaped, and sent as the single "json" field. The command stays retained until the reply. A
 * reply without data clears the session, shows a disconnect popup and calls Fail, and Release
 * follows every reply.
 */
using UnityEngine;
using SimpleJSON;

public class WWWSetCharBuildModelToServer : BaseCommand 
{
	[Inject]
	public CharacterBuildModel characterBuildModel{get;private set;}


	public override void Execute()
	{
		Retain();

		JSONClass json = new JSONClass ();

		json.Add("PlayerNumber", networkCache.PlayerNumber);	
		json.Add("eventId", 0);	
		json.Add("data", JSONNode.SerializeObjectToJSONNode(characterBuildModel));
		
		JSONClass json2 = new JSONClass();
		// Each " becomes \" so the inner JSON travels as one string value.
		json2.Add("json", json.ToString().Replace("\"", "\\\""));
		
		string url = "game/player-ready";
		
		Log.Write(json2.ToString(), "");
		
		dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel (url, json2, result => {

			if(result.jsonNode["errors"] != null){
				Log.Write("Server ERROR:" + result.jsonNode["errors"].ToString(), "");
			}
			else{
				if(result.jsonNode["data"] != null)
				{
					if(result.jsonNode["data"]["wait_time"] != null)
					{
						// A value that fails to parse leaves the previous wait_time in place.
						try
						{
							Log.Write("eventData.data" + networkCache.wait_time, "");
							
							networkCache.wait_time = int.Parse(result.jsonNode["data"]["wait_time"].Value);
								
								Log.Write("eventData.data" + networkCache.wait_time, "");
							
							
						}
						catch{}
					}
					
				}
				else
				{
					networkCache.RoomId = -1;
					networkCache.PlayerNumber = -1;
					networkCache.PlayerId = -1;
					networkCache.wait_time = -1;
					networkCache.isLoginToServer = false;
					
					PopUpModel popup = new PopUpModel(PopUpModel.PopUpType.PopUpOk, "Attention", "Disconnected", (Result) =>
					                                  {
						if(Result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
						{
							dispatcher.Dispatch (EventGlobal.E_UIStartScrenHideCommand);
							dispatcher.Dispatch (EventGlobal.E_LoadUISceneFromGame, EventGlobal.E_UICityScreenShow);
						}
					}, (Sprite)null);
					dispatcher.Dispatch (EventGlobal.E_UIPopUpShow, popup);

					Fail();
				}
				
				Debug.Log(result.jsonNode.ToString());
			}

		Log.Write("SET_CHAR_BUILD_MODEL_TO_SERVER  went to server","");
		
		// Release runs on every path, including after Fail.
		Release();
		}));
	}
}
