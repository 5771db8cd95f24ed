/*
 * Reports a loss by posting win=false to "game/player-victory"; the reply is ignored.
 */
using UnityEngine;
using SimpleJSON;

public class WWWPlayerDefeat : BaseCommand 
{
	public override void Execute()
	{
		Log.Write("Sending lose command:", "color=green");
		JSONClass json = new JSONClass();
		json.Add("win", false);
		
		dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("game/player-victory", json, result => {}));
	}
}
