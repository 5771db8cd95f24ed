/*
 * Grants achievements from definitions in the Resources text asset XML/Achivements, which
 * SimpleJSON parses on first use. IncrementCounter and ResetCounter keep per-achievement progress
 * in SaveLoadDelete._user.achives_counter. IncrementCounter calls SetAchivement once that progress
 * reaches the definition's required_counter. SetAchivement records the achievement in
 * done_achives, pays iridium, money and items, requests a save and shows a localized popup. Each
 * public method does nothing while charModel.isTutorial is set, and each rebuilds its definition
 * from the parsed JSON through GetAchiveData on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public interface I_AchiveManager{
	[Inject]
	I_ItemManager itemManager{get;set;}
	[Inject]
	CharacterBuildModel charModel{get;set;}
	void IncrementCounter(Achive counterForAchive, int count);
	void ResetCounter(Achive counterForAchive);
	void SetAchivement(Achive passedAchive);

}

public class AchiveManager : I_AchiveManager{
	#region DI
	[Inject]
	public I_ItemManager itemManager{get;set;}
	[Inject]
	public CharacterBuildModel charModel{get;set;}
	#endregion DI

	/// <summary>
	/// Exclusive upper bound on Achive values, so only values 1 through 24 pass the range checks
	/// below.
	/// </summary>
	private const int AchiveCountLimit = 25;

	/// <summary>
	/// One achievement definition as GetAchiveData builds it; it is built only when the JSON entry
	/// has all six reward, counter and name fields.
	/// </summary>
	private class AchiveData{
		public int rating_award;
		public int irridium_reaward;
		public int ecoins_reward;
		public List<string> items_reward = new List<string>();
		public int required_counter;
		public string systemName = string.Empty;
		public string name = string.Empty;
	}
	
	#region Json
	private SimpleJSON.JSONClass nodeJson;
	/// <summary>
	/// Loads and parses the asset on first read. A failed load or parse leaves nodeJson null, so
	/// the next read tries again and logs again. The result is cast to JSONClass, so a top-level
	/// array also counts as a failure.
	/// </summary>
	private SimpleJSON.JSONClass node{
		set
		{
			nodeJson = value;
		}
		get
		{
			if(nodeJson == null)
			{
				TextAsset textXml = (TextAsset)Resources.Load<TextAsset>("XML/Achivements");
				
				if (textXml!=null)
				{
					string resXml = textXml.text;
					if (resXml.Length>0) {
						nodeJson = SimpleJSON.JSONNode.Parse(resXml) as SimpleJSON.JSONClass;
					}
					if(nodeJson == null)
					{
						Log.Error("Achivements NOT PARSE");
					}
				}
				else
				{
					Log.Error("Resources.Load<TextAsset>(XML / Achivements)");
				}
			}
			return nodeJson;
		}
	}
	#endregion Json



/// <summary>
/// Adds count to the stored progress, creating the entry on first use. Example: with
/// required_counter 10 and a stored 8, count 3 gives 11 and SetAchivement runs. Later calls keep
/// raising the counter, but SetAchivement returns early once the achievement is in done_achives, so
/// rewards are paid only once.
/// </summary>
public void IncrementCounter(Achive counterForAchive, int count)
	{
		if(charModel.isTutorial)
			return;

		if(node == null)
		{
			Log.Error("Achivements NOT PARSE");
			return;
		}
		if((int)counterForAchive <= 0 || (int)counterForAchive >= AchiveCountLimit)
		{
			Log.Write("Achivements NOT find:" + counterForAchive.ToString());
			return;
		}
		AchiveData achiveData = GetAchiveData(counterForAchive);
		if(achiveData == null)
		{
			Log.Error("No achive " + counterForAchive.ToString() + " in Achivements.json file!");
			return;
		}


		if(SaveLoadDelete._user.achives_counter.ContainsKey((int)counterForAchive))
		{
			SaveLoadDelete._user.achives_counter[(int)counterForAchive] += count;
		}
		else
		{
			SaveLoadDelete._user.achives_counter.Add((int)counterForAchive, count);
		}
		if(SaveLoadDelete._user.achives_counter[(int)counterForAchive] >= achiveData.required_counter)
		{
			SetAchivement(counterForAchive);
		}
	}

    /// <summary>
    /// Sets stored progress back to 0. An achievement with no stored counter gets no entry.
    /// done_achives is not touched, so an achievement already granted stays granted.
    /// </summary>
    public void ResetCounter(Achive counterForAchive)
    {
        if (charModel.isTutorial)
            return;

        if (node == null)
        {
            Log.Error("Achivements NOT PARSE");
            return;
        }
        if ((int)counterForAchive <= 0 || (int)counterForAchive >= AchiveCountLimit)
        {
            Log.Write("Achivements NOT find:" + counterForAchive.ToString());
            return;
        }
        AchiveData achiveData = GetAchiveData(counterForAchive);
        if (achiveData == null)
        {
            Log.Error("No achive " + counterForAchive.ToString() + " in Achivements.json file!");
            return;
        }


        if (SaveLoadDelete._user.achives_counter.ContainsKey((int)counterForAchive))
        {
            SaveLoadDelete._user.achives_counter[(int)counterForAchive] = 0;
        }
    }

    public void SetAchivement(Achive passedAchive)
	{
		if(charModel.isTutorial)
			return;

		if(node == null)
		{
			Log.Error("Achivements NOT PARSE");
			return;
		}
		if((int)passedAchive <= 0 || (int)passedAchive >= AchiveCountLimit)
		{
			Log.Write("Achivements NOT find:" + passedAchive.ToString());
			return;
		}
		AchiveData achiveData = GetAchiveData(passedAchive);
		if(achiveData == null)
		{
			Log.Error("No achive " + passedAchive.ToString() + " in Achivements.json file!");
			return;
		}
		// The achievement is marked done before any reward is paid, so a repeated call returns
		// here and does not pay twice.
		if(SaveLoadDelete._user.done_achives.Contains((int)passedAchive))
		{
			return;
		}
		SaveLoadDelete._user.done_achives.Add((int)passedAchive);

		// Iridium goes to the character model only when lastPlayedCharacterId indexes a saved
		// character. It goes to the static instance, which a level changes, and to the injected
		// model, which the city shows; the save entry is then refreshed from the instance.
		if(SaveLoadDelete._user.characters != null && SaveLoadDelete._user.characters.Count > SaveLoadDelete._user.lastPlayedCharacterId)
		{
			CharacterBuildModel charInstance = CharacterBuildModel.instance;
			charInstance.iridium += achiveData.irridium_reaward;
			if (charInstance != charModel)
				charModel.iridium += achiveData.irridium_reaward;

			Dictionary<string,string> eventData = new Dictionary<string, string>();
			// Amount carries the instance's iridium total after the award, not the size of the
			// award.
			eventData.Add ("Amount", charInstance.iridium.ToString ());
			eventData.Add ("purchaseCurrency", "Irridiy");
			eventData.Add ("AccrualType", "Earned");

			AnalyticManager.ReportEvent ("currencyAccrual", eventData);

			SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charInstance);
		}
		// Money is credited to the user whether or not the iridium branch ran.
		SaveLoadDelete._user.money += achiveData.ecoins_reward;
		// Each item name is resolved through itemManager and added to the inventory entry at
		// lastPlayedCharacterId. When the inventory list is null or too short, the items are
		// skipped.
		foreach(string item in achiveData.items_reward)
		{
			if(SaveLoadDelete._user.inventory != null && SaveLoadDelete._user.inventory.Count > SaveLoadDelete._user.lastPlayedCharacterId)
			{
				SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].AddItem(itemManager.GetItem(item));
			}
		}
		// The save is requested only after all rewards are applied, so the saved data includes
		// them.
		MainContextView.DispatchStrangeEvent(EventGlobal.E_SaveProgress);

		WarningPopUpModel model = new WarningPopUpModel(LocalizationManager.instance.GetLocalizationText(achiveData.name));
		MainContextView.DispatchStrangeEvent(EventGlobal.E_ShowWarning, model);
	}
	/// <summary>
	/// Scans the root's children for the entry whose systemName equals the enum value's ToString
	/// name. A missing field logs an error and returns null, never a partial definition. int.Parse
	/// throws on a numeric field that is not a whole number. Returns null when no entry matches.
	/// </summary>
	private AchiveData GetAchiveData(Achive achive)
	{
		if(node == null || (int)achive <= 0 || (int)achive >= AchiveCountLimit)
			return null;
		foreach(JSONNode achiveNode in node.Childs)
		{
			if(achiveNode["systemName"]!=null && achiveNode["systemName"].Value == achive.ToString())
			{
				AchiveData achiveData = new AchiveData();
				achiveData.systemName = achiveNode["systemName"].Value;


				if(achiveNode["rating_award"] != null)
				{
					achiveData.rating_award = int.Parse(achiveNode["rating_award"].Value);
				}
				else
				{
					Log.Error("achiveNode[rating_award] == NULL  ; achive:" + achive.ToString());
					return null;
				}

				if(achiveNode["irridium_reaward"] != null)
				{
					achiveData.irridium_reaward = int.Parse(achiveNode["irridium_reaward"].Value);
				}
				else
				{
					Log.Error("achiveNode[irridium_reaward] == NULL  ; achive:" + achive.ToString());
					return null;
				}

				if(achiveNode["ecoins_reward"] != null)
				{
					achiveData.ecoins_reward = int.Parse(achiveNode["ecoins_reward"].Value);
				}
				else
				{
					Log.Error("achiveNode[ecoins_reward] == NULL  ; achive:" + achive.ToString());
					return null;
				}

				if(achiveNode["items_reward"] != null)
				{
					achiveData.items_reward = new List<string>();
					for(int i=0;i<achiveNode["items_reward"].AsArray.Count;++i)
					{
						achiveData.items_reward.Add(achiveNode["items_reward"].AsArray[i].Value);
					}
				}
				else
				{
					Log.Error("achiveNode[items_reward] == NULL  ; achive:" + achive.ToString());
					return null;
				}

				if(achiveNode["required_counter"] != null)
				{
					achiveData.required_counter = int.Parse(achiveNode["required_counter"].Value);
				}
				else
				{
					Log.Error("achiveNode[required_counter] == NULL  ; achive:" + achive.ToString());
					return null;
				}

				if(achiveNode["name"] != null)
				{
					// The stored name becomes a localization key under the ui.achivement. prefix,
					// which SetAchivement then looks up for the popup text.
					achiveData.name = "ui.achivement." + achiveNode["name"].Value;
				}
				else
				{
					Log.Error("achiveNode[name] == NULL  ; achive:" + achive.ToString());
					return null;
				}
				return achiveData;
			}
		}
		return null;

	}
}
