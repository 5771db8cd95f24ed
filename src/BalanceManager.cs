/*
 * Holds string balance values loaded once from the JSON text asset Resources/XML/Balance and
 * shared through one instance. Callers read values as strings, ints or floats, with a fallback to
 * a second key or a default, and can add or overwrite values at run time. SaveToFile writes the
 * table to Assets/Resources/XML/Balance.json. Numbers are stored as their ToString text and parsed
 * again when read.
 */
using UnityEngine;
using System;
using System.IO;
using SimpleJSON;

public class BalanceManager
{
	private JSONClass jClass;

	protected BalanceManager()
	{ 
		TextAsset newTextAsset = Resources.Load<TextAsset>("XML/Balance");



		// An empty object is kept when the asset is missing or parses to null, so lookups still
		// work on an empty table.
		jClass = new JSONClass();

		if(newTextAsset != null)
		{
			JSONNode node = JSONNode.Parse(newTextAsset.text);

			if(node != null)
			{
				jClass = node.AsObject;
			}
		}
	}

	public static BalanceManager Instance
	{
		get 
		{
			return BalanceManagerCreator.Instance;
		}
	}

	public bool KeyExist(string key)
	{
		if(jClass[key] != null)
		{
			return true;
		}
		return false;
	}

	public void AddValue(string key, int value)
	{
		AddValue(key, value.ToString());
	}

	public void AddValue(string key, float value)
	{
		AddValue(key, value.ToString());
	}

	public void AddValue(string key, string value)
	{
		// An existing key is only logged and is never overwritten.
		if(jClass[key] != null)
		{
			Log.Error("Key already exists: " + key);
			return;
		}

		JSONData jData = new JSONData(value);
		jClass.Add(key, jData);
	}

	public void SetValue(string key, int value)
	{
		SetValue(key, value.ToString());
	}

	public void SetValue(string key, float value)
	{
		SetValue(key, value.ToString());
	}

	public void SetValue(string key, string value)
	{
		// A missing key is added instead, with a warning.
		if(jClass[key] == null)
		{
			Log.Warning("No such key, creating new one: " + key);
			AddValue(key, value);
			return;
		}
		jClass[key] = value;
	}

	public void SaveToFile()
	{
		string BalanceManagerFileName = "XML/Balance";
		
		// Only a file that already exists is rewritten. FileMode.Truncate empties it before the
		// tab-indented JSON is written.
		if(File.Exists("Assets\\Resources\\" + BalanceManagerFileName + ".json") == true)
		{
			FileStream fs = File.Open("Assets\\Resources\\" + BalanceManagerFileName + ".json", FileMode.Truncate);
			try
			{
				StreamWriter sw = new StreamWriter(fs);
				string jsonString = JSONNode.FormatJson(jClass.ToString(), "\t");
				sw.WriteLine(jsonString);
				sw.Flush();
				fs.Close();
				
			}
			catch(Exception ex)
			{	
				fs.Close();
				Log.Error(ex.StackTrace);
			}
		}
		else
		{
			Log.Error("Can't find file at : " + "Assets\\Resources\\" + BalanceManagerFileName + ".json");
		}
	}

	/// <summary>
	/// Looks up key, then defaultKey, then falls back to defaultValue; an empty defaultKey skips
	/// the second lookup. For example, GetValue("a", "b", "x") with only b stored returns b's
	/// value, and with neither stored it returns "x".
	/// </summary>
	public string GetValue(string key, string defaultKey, string defaultValue = "")
	{
		string result = (string)jClass[key];
		if(result == null)
		{
			if(defaultKey == string.Empty)
			{
				Log.Warning("defaultKey is Empty and maybe it is normal");
				return defaultValue;
			}

			Log.Warning("BalanceManager.Key not found: " + key );
			result = (string)jClass[defaultKey];
			if(result == null)
			{
				Log.Error("BalanceManager.defaultKey not found: " + defaultKey);
				result = defaultValue;
			}
		}
		return result;
	}

	public string GetS(string key, string defaultValue = "")
	{
		return GetValue(key, string.Empty, defaultValue);
	}

	/// <summary>
	/// The default goes through GetValue as text and is parsed back, so a missing key yields
	/// defaultValue. A stored empty or non-numeric value yields 0 instead. For example, with
	/// default 5, no key gives 5 and a stored "abc" gives 0.
	/// </summary>
	public int GetIntValue(string key, string defaultKey, int defaultValue = 0)
	{
		int val = 0;
		string res = GetValue(key, defaultKey, defaultValue.ToString());
		if(res == string.Empty)
		{
			return 0;
		}
		if(int.TryParse(res, out val))
		{
			return val;
		}
		else
		{
			return 0;
		}
	}

	public int GetI(string key,  int defaultValue = 0)
	{
		int val = 0;
		string res = GetValue(key, string.Empty, defaultValue.ToString());
		if(res == string.Empty)
		{
			return 0;
		}
		if(int.TryParse(res, out val))
		{
			return val;
		}
		else
		{
			return 0;
		}
	}

	public float GetFloatValue(string key, string defaultKey, float defaultValue = 0)
	{
		float val = 0;
		string res = GetValue(key, defaultKey, defaultValue.ToString());
		if(res == string.Empty)
		{
			return 0;
		}
		if(float.TryParse(res, out val))
		{
			return val;
		}
		else
		{
			return 0;
		}
	}

	public float GetF(string key, float defaultValue = 0)
	{
		float val = 0;
		string res = GetValue(key, string.Empty, defaultValue.ToString());
		if(res == string.Empty)
		{
			return 0;
		}
		if(float.TryParse(res, out val))
		{
			return val;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Holds the single instance, built through the non-public constructor and exposed by Instance.
	/// </summary>
	private sealed class BalanceManagerCreator
	{
		private static readonly BalanceManager instance = new BalanceManager();
		
		public static BalanceManager Instance { get { return instance; } }
	}
}
