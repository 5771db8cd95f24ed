using UnityEngine;

/// <summary>
/// In-memory store with the PlayerPrefs call shape. Nothing here reaches disk, so values last only
/// while the app runs.
/// </summary>
public class CustomPlayerPrefs  {
	public static SerializableDictionary<string,float> floatData = new SerializableDictionary<string,float>();
	public static SerializableDictionary<string,string> stringData = new SerializableDictionary<string,string>();
	public static SerializableDictionary<string,int> intData = new SerializableDictionary<string,int>();

	/// <summary>
	/// Gets the float.
	/// </summary>
	/// <returns>The float.</returns>
	/// <param name="key">Key.</param>
	public static float GetFloat(string key)
	{
		// A missing key returns 0.
		if (floatData.ContainsKey(key)) {
			return floatData[key];
		}
		return 0;
	}

	/// <summary>
	/// Gets the int.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="key">Key.</param>
	public static int GetInt(string key)
	{
		if (intData.ContainsKey(key)) {
			return intData[key];
		}
		return 0;
	}

	/// <summary>
	/// Gets the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
	public static string GetString(string key)
	{
		if (stringData.ContainsKey(key)) {
			return stringData[key];
		}
		// A missing key returns string.Empty, never null.
		return string.Empty;
	}

	/// <summary>
	/// Deletes all.
	/// </summary>
	public static void DeleteAll()
	{
		// Replaces the dictionaries, so references taken earlier still see the old data.
		floatData = new SerializableDictionary<string,float>();
		stringData = new SerializableDictionary<string,string>();
		intData = new SerializableDictionary<string,int>();
	}

	/// <summary>
	/// Deletes the key.
	/// </summary>
	/// <param name="key">Key.</param>
	public static void DeleteKey(string key)
	{
		// One key can live in all three stores at once; it is removed from each.
		if (intData.ContainsKey(key)) {
			intData.Remove(key);
		}
		if (stringData.ContainsKey(key)) {
			stringData.Remove(key);
		}
		if (floatData.ContainsKey(key)) {
			floatData.Remove(key);
		}
	}

	/// <summary>
	/// Gets the float.
	/// </summary>
	/// <returns>The float.</returns>
	/// <param name="key">Key.</param>
	/// <param name="defaultValue">Default value.</param>
	public static float GetFloat(string key, float defaultValue)
	{
		if (floatData.ContainsKey(key)) {
			return floatData[key];
		}
		return defaultValue;
	}

	/// <summary>
	/// Gets the int.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="key">Key.</param>
	/// <param name="defaultValue">Default value.</param>
	public static int GetInt(string key, int defaultValue)
	{
		if (intData.ContainsKey(key)) {
			return intData[key];
		}
		return defaultValue;
	}

	/// <summary>
	/// Gets the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
	/// <param name="defaultValue">Default value.</param>
	public static string GetString(string key, string defaultValue)
	{
		if (stringData.ContainsKey(key)) {
			return stringData[key];
		}
		return defaultValue;
	}

	/// <summary>
	/// Determines whether this instance has key the specified key.
	/// </summary>
	/// <returns><c>true</c> if this instance has key the specified key; otherwise, <c>false</c>.</returns>
	/// <param name="key">Key.</param>
	public static bool HasKey(string key)
	{
		// True if the key exists in any of the three typed stores.
		if (intData.ContainsKey(key)) {
			return true;
		}
		if (stringData.ContainsKey(key)) {
			return true;
		}
		if (floatData.ContainsKey(key)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Save this instance.
	/// </summary>
	public static void Save()
	{
	}

	/// <summary>
	/// Sets the float.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetFloat(string key, float value)
	{
		// The indexer adds or overwrites, so setting a key twice never throws.
		floatData[key] = value;
	}

	/// <summary>
	/// Sets the int.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetInt(string key, int value)
	{
		intData[key] = value;
	}

	/// <summary>
	/// Sets the string.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetString(string key, string value)
	{
		stringData[key] = value;
	}
}
