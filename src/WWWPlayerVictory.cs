/*
 * Reports a win by posting win=true to "game/player-victory", the same endpoint the defeat command
 * uses; the reply is ignored.
 */
using UnityEngine;
using SimpleJSON;

public class WWWPlayerVictory : BaseCommand 
{
	public override void Execute()
	{
		Log.Write("Sending win command:", "color=green");

		JSONClass json = new JSONClass();
		json.Add("win", true);
		
		dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("game/player-victory", json, result => {}));
	}
}
