/*
 * Sends an empty request to "game/end". It marks the cache as not networking and stops the
 * GameManager's stored PvP update coroutine if there is one. ActivePVProom is set to -1 in the
 * response callback, whatever the result.
 */
using UnityEngine;
using SimpleJSON;

public class WWWEndGame : BaseCommand
{
	public override void Execute()
	{
		JSONClass json = new JSONClass ();
		string url;

		url = "game/end";

		networkCache.isNetworking = false;

		if (GameManager.instance != null)
		{
			Log.Write("STOPCourutine", "size=20");
			if (GameManager.instance.startGameUpdatePvpCor != null)
				GameManager.instance.StopCoroutine (GameManager.instance.startGameUpdatePvpCor);
		}
		dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel (url, json, result => {
			networkCache.ActivePVProom = -1;
		}));
	}
}
