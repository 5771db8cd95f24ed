/*
 * Sends each queued event to "game/update", or one request with data false when the queue is
 * empty. Each reply is dispatched as E_WWWUpdateGameResult. The queue is cleared once all requests
 * are dispatched.
 */
using UnityEngine;
using SimpleJSON;

public class WWWUpdateGame : BaseCommand 
{
	[Inject]
	public RatingModel ratingModel{get;private set;}
	
	[Inject]
	public CharacterBuildModel characterBuildModel{get;private set;}
	
	
	public override void Execute()
	{
		Retain();

		JSONClass json = new JSONClass ();
		
		if(networkCache.EventToServer.Count < 1)
		{
			json.Add("data", false);
			
			dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("game/update", json, result => {
	
				dispatcher.Dispatch (EventGlobal.E_WWWUpdateGameResult, result);
			}));
		}
		else{
			foreach(NetworkingEventJsonModel model in networkCache.EventToServer)
			{
	
				json.Add("data", model.data);	
	
				
				dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("game/update", json, result => {
					
					dispatcher.Dispatch (EventGlobal.E_WWWUpdateGameResult, result);
				}));
			}
			
			networkCache.EventToServer.Clear();
		}
		// Retain and Release both run synchronously here, so the command is released before any
		// reply arrives.
		Release();
	}
}
