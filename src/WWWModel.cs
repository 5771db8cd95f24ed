using System;
using SimpleJSON;

/// <summary>
/// One request to the game server, dispatched with E_Www: the path after the server address, the JSON to post and
/// the callback that gets the answer.
/// </summary>
public class WWWModel
{
	public string path;
	public JSONClass json;
	public Action<WWWResult> callback;

	public WWWModel(string path, JSONClass json, Action<WWWResult> callback)
	{
		this.path = path;
		this.json = json;
		this.callback = callback;
	}
}
