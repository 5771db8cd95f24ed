using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's log: one line per call through Debug. The extra strings of Write are Unity console rich-text
/// settings ("color=red", "size=20"), which a plain console cannot show, so they are dropped; any other extra
/// string is printed after the message.
/// </summary>
public static class Log
{
	public static void Write(object message, params string[] tags)
	{
		List<string> parts = new List<string>();
		parts.Add(message == null ? "null" : message.ToString());
		if (tags != null)
		{
			foreach (string tag in tags)
			{
				if (!string.IsNullOrEmpty(tag) && !tag.StartsWith("color=") && !tag.StartsWith("size="))
					parts.Add(tag);
			}
		}
		Debug.Log(string.Join(" ", parts));
	}

	public static void Warning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void Error(object message)
	{
		Debug.LogError(message);
	}
}
