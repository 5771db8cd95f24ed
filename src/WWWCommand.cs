using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Posts a WWWModel's JSON to the game server and hands the answer to the model's callback. The address is
/// shard_url, when the server gave one, else url (the search screens set both and reset shard_url and
/// authorization_key when the server changes); the key the server gives at login goes with every later request.
/// </summary>
public class WWWCommand : BaseCommand
{
	public static string url = string.Empty;
	public static string shard_url = string.Empty;
	public static string authorization_key = string.Empty;

	[Inject]
	public IExecutor coroutineExecutor { get; private set; }

	public override void Execute()
	{
		WWWModel model = eventData.data as WWWModel;
		// Retained until the answer is in. The body is written now, as callers reuse their JSON object for the
		// next request.
		Retain();
		coroutineExecutor.Execute(Send(model, Encoding.UTF8.GetBytes(model.json.ToString())));
	}

	private IEnumerator Send(WWWModel model, byte[] body)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		if (!string.IsNullOrEmpty(authorization_key))
			headers.Add("Authorization", authorization_key);

		string address = (string.IsNullOrEmpty(shard_url) ? url : shard_url) + model.path;
		WWW www = new WWW(address, body, headers);
		yield return www;

		string text = www.text;
		JSONNode json = JSONNode.Parse(text);
		if (json == null)
			json = new JSONClass();

		WWWResult result = new WWWResult(text, json, www.error != null || json["errors"] != null);
		if (result.errorResult)
		{
			WWWResult.lastServerError = json["errors"] != null ? json["errors"].ToString() : www.error;
			Log.Error("WWWCommand " + address + ": " + WWWResult.lastServerError);
		}

		if (json["authorization_key"] != null)
			authorization_key = json["authorization_key"].Value;
		if (json["shard_url"] != null)
			shard_url = json["shard_url"].Value;

		try
		{
			model.callback(result);
		}
		finally
		{
			Release();
		}
	}
}
