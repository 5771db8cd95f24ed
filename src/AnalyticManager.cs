using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Game-side analytics entry point: each event is reported through Log, no analytics SDK is used.
/// </summary>
public static class AnalyticManager
{
	public static void ReportEvent(string key)
	{
		Log.Write("Analytics event: " + key);
	}

	public static void ReportEvent(string key, string data)
	{
		Log.Write("Analytics event: " + key + " (" + data + ")");
	}

	public static void ReportEvent(string key, Dictionary<string, string> data)
	{
		string values = data == null ? "" : string.Join(", ", data.Select(p => p.Key + "=" + p.Value));
		Log.Write("Analytics event: " + key + " {" + values + "}");
	}
}
