/*
 * Holds one player's saved profile and converts it to and from a JSON string. getData writes the
 * fields, the character and inventory models, the achievements and the achievement counters into
 * one JSON object, then passes the text through XOREncryptOrDecrypt. The string constructor
 * reverses this and reads each field only when it is present. A stored SaveVersion that differs
 * from this class's SaveVersion, or a missing one, goes through MergeVersions, which clears
 * PlayerPrefs and puts an empty node in place of the data.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// A key and value pair used to store each achives_counter entry as one element of a JSON array.
/// </summary>
[Serializable]
public class SaveObjectIntInt
{
	public int key = 0;
	public int value = 0;
	public SaveObjectIntInt(int _key, int _value)
	{
		key = _key;
		value = _value;
	}
}

public class User
{
	private int _money = 0;

	public int money
	{
		get 
		{
			return _money;
		}
		set 
		{
			if(value - _money < -1)
			{
			}
			_money = value;
		}
	}

		
	/// <summary>
	/// The version written into every save; loading compares it with the stored value.
	/// </summary>
	public int SaveVersion = 15;

	private string XorKey = string.Empty;
	
	public string name = "User1";
	public string language = string.Empty;


	public int lastPlayedCharacterId = 0;
	public int availibleCharSlots = 1;
	public List<CharacterBuildModel> characters = new List<CharacterBuildModel>();

	public List<CharacterInventoryModel> inventory = new List<CharacterInventoryModel>();
	
	public string subscriptionBuyingDate = string.Empty;
	
	public List<int> done_achives = new List<int>();
	public SerializableDictionary<int, int> achives_counter = new SerializableDictionary<int, int>();

	public SerializableDictionary<int, int> rating = new SerializableDictionary<int, int>(); 
	public SerializableDictionary<int, int> idealRating = new SerializableDictionary<int, int>(); 
	
	public string dailyRewardKey = string.Empty;
	public int dailyRewardValue = 0;

	
	public User()
	{ 

	}

	public User(string data)
	{
		JSONClass jClass = new JSONClass();

		if(data != null && data.Length > 0)
		{
			JSONNode node = JSONNode.Parse(XOREncryptOrDecrypt(data, XorKey));
			
			if(node != null)
			{
				// The name is read before the version check, so MergeVersions stamps the save date
				// under the loaded name.
				if(node["name"] != null)
				{
					name = (string)node["name"];
				}

				// For example, a save holding SaveVersion 14 is passed to MergeVersions(node, 14,
				// 15), which returns an empty node in place of the save. A save without
				// SaveVersion is treated as version 0.
				if(node["SaveVersion"] != null )
				{
					if(SaveVersion != int.Parse((string)node["SaveVersion"]))
					{
						node = MergeVersions(node, int.Parse((string)node["SaveVersion"]), SaveVersion);

						if(node["SaveVersion"] != null)
						{
							SaveVersion = int.Parse((string)node["SaveVersion"]);
						}
					}
				}
				else
				{
					node = MergeVersions(node, 0, SaveVersion);
				}

				if(node["language"] != null)
				{
					language = (string)node["language"];
				}


				if(node["dailyRewardKey"] != null)
				{
					dailyRewardKey = (string)node["dailyRewardKey"];
				}
				if(node["dailyRewardValue"] != null)
				{
					dailyRewardValue = (int)node["dailyRewardValue"];
				}
				
				if(node["money"] != null)
				{
					money = int.Parse((string)node["money"]);
				}
				
				if(node["lastPlayedCharacterId"] != null)
				{
					lastPlayedCharacterId = int.Parse((string)node["lastPlayedCharacterId"]);
				}
				
				if(node["subscriptionBuyingDate"] != null)
				{
					subscriptionBuyingDate = (string)node["subscriptionBuyingDate"];
				}
				
				if (node["availibleCharSlots"] != null)
				{
					availibleCharSlots = int.Parse((string)node["availibleCharSlots"]);
				}

				// The three lists are always replaced, so a save lacking one of these arrays loads
				// it empty. achives_counter, by contrast, keeps its current contents unless the
				// save has that key.
				characters = new List<CharacterBuildModel>();

				if(node["characters"] != null)
				{
					foreach(JSONNode jItem in (JSONArray)node["characters"])
					{
						object obj = JSONNode.DeserializeObjectFromJSONNode(jItem, typeof(CharacterBuildModel));
						characters.Add(obj as CharacterBuildModel);
					}
				}
				
				inventory = new List<CharacterInventoryModel>();
				
				if(node["inventory"] != null)
				{
					foreach(JSONNode jItem in (JSONArray)node["inventory"])
					{
						object obj = JSONNode.DeserializeObjectFromJSONNode(jItem, typeof(CharacterInventoryModel));
						inventory.Add(obj as CharacterInventoryModel);
					}
				}
				
				done_achives = new List<int>();
				
				if(node["done_achives"] != null)
				{
					foreach(JSONNode jItem in (JSONArray)node["done_achives"])
					{
						object obj = JSONNode.DeserializeObjectFromJSONNode(jItem, typeof(int));
						done_achives.Add((int)obj);
					}
				}

				if(node["achives_counter"] != null)
				{
					achives_counter = new SerializableDictionary<int, int>();
					foreach(JSONNode jItem in (JSONArray)node["achives_counter"])
					{
						object obj = JSONNode.DeserializeObjectFromJSONNode(jItem, typeof(SaveObjectIntInt));
						SaveObjectIntInt sOI = obj as SaveObjectIntInt;
						// Elements that don't deserialize to SaveObjectIntInt are skipped.
						if(sOI != null)
						{
							achives_counter.Add(sOI.key, sOI.value);
						}
					}
				}
			}
			else
			{
				Log.Error("Load gamesave ERROR");
			}
		}
	}
	
	public JSONNode MergeVersions(JSONNode jClass, int Version1, int Version2)
	{
		// Differing versions clear every PlayerPrefs entry, write a fresh save-date stamp in the
		// yyyyMMddHHmm form and return an empty node. Equal versions return the node unchanged.
		if(Version1 != Version2)
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetString(name + "SaveDate", DateTime.Now.Year.ToString("d4") + DateTime.Now.Month.ToString("d2") + DateTime.Now.Day.ToString("d2") + DateTime.Now.Hour.ToString("d2") + DateTime.Now.Minute.ToString("d2"));
			PlayerPrefs.Save();
			return new JSONNode();
		}
		return jClass;
	}

	public string getData()
	{
		JSONClass jClass = new JSONClass();

		jClass.Add("SaveVersion", new JSONData(SaveVersion));
		jClass.Add("name", new JSONData(name));
		jClass.Add("language", new JSONData(language));

		jClass.Add("money", new JSONData(money));

		jClass.Add("lastPlayedCharacterId", new JSONData(lastPlayedCharacterId));
		jClass.Add("availibleCharSlots", new JSONData(availibleCharSlots));
		jClass.Add("dailyRewardKey", new JSONData(dailyRewardKey));
		jClass.Add("dailyRewardValue", new JSONData(dailyRewardValue));

		JSONNode characterArray = new JSONArray();
		
		foreach(CharacterBuildModel characterBuild in characters)
		{
			characterArray.Add(JSONNode.SerializeObjectToJSONNode(characterBuild));
		}
		
		jClass.Add("characters", characterArray);
		
		JSONNode inventoryArray = new JSONArray();
		
		foreach(CharacterInventoryModel inv_item in inventory)
		{
			inventoryArray.Add(JSONNode.SerializeObjectToJSONNode(inv_item));
		}
		
		jClass.Add("inventory", inventoryArray);
		
		JSONNode achives = new JSONArray();
		
		foreach(Achive achiv_item in done_achives)
		{
			achives.Add(JSONNode.SerializeObjectToJSONNode(achiv_item));
		}
		
		jClass.Add("done_achives", achives);
		
		JSONNode achives_counter_node = new JSONArray();
		
		foreach(KeyValuePair<int, int> achiv_item in achives_counter)
		{
			achives_counter_node.Add(JSONNode.SerializeObjectToJSONNode(new SaveObjectIntInt(achiv_item.Key, achiv_item.Value)));
		}
		
		jClass.Add("achives_counter", achives_counter_node);

		jClass.Add("subscriptionBuyingDate", new JSONData(subscriptionBuyingDate));
		// The same function encodes here and decodes in the constructor, so both sides depend on
		// the same XorKey.
		string ecryptedData = XOREncryptOrDecrypt(jClass.ToString(), XorKey);
		return ecryptedData ;
	}

	public static string XOREncryptOrDecrypt(string text, string key)
	{
		if(key.Length <= 1 || key != string.Empty)
		{
			return text;
		}
		var result = new StringBuilder();
		// Each character is XORed with the key character at index c modulo the key length, so
		// applying the same key twice restores the text. For example, with a 3-character key,
		// character 4 uses key character 1.
		for (int c = 0; c < text.Length; c++)
		{
			uint A = text[c];
			int B = c % key.Length;
			uint C = key[B];
			var D = A ^ C;
			char E = (char)D;
			result.Append(E);
		}
		return result.ToString();
	}
}
