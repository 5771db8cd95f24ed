using SimpleJSON;

/// <summary>
/// The game server's answer as WWWCommand hands it to the callback: the raw text and its JSON (an empty object when
/// the answer is not JSON). errorResult is set when the request failed or the answer carries "errors".
/// </summary>
public class WWWResult
{
	/// <summary>
	/// Text of the last failed request, shown by the PvP screens; they clear it when the server changes.
	/// </summary>
	public static string lastServerError = string.Empty;

	public JSONNode jsonNode;
	public string text;
	public bool errorResult;

	public WWWResult(string text, JSONNode jsonNode, bool errorResult)
	{
		this.text = text;
		this.jsonNode = jsonNode;
		this.errorResult = errorResult;
	}
}
