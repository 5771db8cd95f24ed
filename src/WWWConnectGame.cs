using UnityEngine;
using SimpleJSON;

/// <summary>
/// Joins the room the search found, between the loading screen and the level load: a first game/update tells the
/// server this player is in and brings the room's states, and the match runs networked from here on. Without an
/// answer the session is reset, the search reopens and the chain stops before the level loads.
/// </summary>
public class WWWConnectGame : BaseCommand
{
	public override void Execute()
	{
		Retain();

		JSONClass json = new JSONClass();
		json.Add("data", false);

		dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("game/update", json, result =>
		{
			if(result.errorResult || result.jsonNode["data"] == null)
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

			if(result.jsonNode["data"]["states"] != null)
			{
				networkCache.UpdateStates(result.jsonNode["data"]["states"]);
			}
			else
			{
				Log.Error("WWWConnectGame states - not found");
			}

			// LoadLevelCommand takes the networked path from this flag.
			networkCache.isNetworking = true;
			Release();
		}));
	}
}
