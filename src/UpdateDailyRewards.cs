/*
 * Runs the daily reward at most once per calendar day for the saved user. It compares the user's
 * stored date key with today's, works out the next reward day, and saves the new day and key. It
 * then shows a popup with a strip of nearby days and grants that day's reward when OK is pressed.
 * Days come from the DailyRewards JSON asset in Resources, each entry under Days matched by a
 * systemName of DailyReward_Day plus the day number. GetData parses one entry and
 * GenerateDailyItem turns one into a popup tile. Progress is saved before the popup, so closing it
 * without OK still uses up the day.
 */
using strange.extensions.command.impl;
using strange.extensions.dispatcher.api;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpdateDailyRewards : BaseCommand
{
	private const string KEY_NAME = "name";

	private const string KEY_SYSTEM_NAME = "systemName";

	private const string KEY_IRRIDIUM_REWARD = "irridium_reaward";

	private const string KEY_ECOINTS_REWARD = "ecoins_reward";

	private const string KEY_ITEMS_REWARD = "items_reward";

	private const string KEY_LOCALIZATION = "ui.dailyreward";

	private const string KEY_LOCALIZATION_DESCRIPTION = "ui.daily.description";

	private const string KEY_DAY = "ui.day";

	private const string KEY_IRIDIUM = "ui.iridium";

	private const string KEY_ECOINS = "ui.ecoins";

	private const string KEY_NODE = "Days";

	public const string IRRIDIY_ICON_PATH = "Textures/UI/ShopItems/money_pack_1";

	public const string ECOINS_ICON_PATH = "Textures/UI/ShopItems/money_pack_1";

	private const string DAILY_REWARD = "DailyReward_Day";

	private JSONNode json;

	[Inject]
	public I_ItemManager itemManager { get; private set; }

	[Inject]
	public CharacterBuildModel charModel { get; private set; }

	/// <summary>
	/// The key is the user name followed by a four-digit year, two-digit month and two-digit day in
	/// local time, so month 3 and day 5 give "0305" after the year.
	/// </summary>
	public static string GetKeyPlayerPrefsDateNow => SaveLoadDelete._user.name + DateTime.Now.Year.ToString("d4") + DateTime.Now.Month.ToString("d2") + DateTime.Now.Day.ToString("d2");

	public static string GetKeyPlayerPrefsDateYesterday
	{
		get
		{
			// AddDays handles month and year rollovers, so the first of a month yields the last
			// day of the previous month.
			DateTime dateTime = DateTime.Now.AddDays(-1.0);
			return SaveLoadDelete._user.name + dateTime.Year.ToString("d4") + dateTime.Month.ToString("d2") + dateTime.Day.ToString("d2");
		}
	}

	public override void Execute()
	{
		// Already claimed today, so nothing is loaded, saved or shown.
		if (SaveLoadDelete._user.dailyRewardKey == GetKeyPlayerPrefsDateNow)
			return;

		TextAsset textAsset = Resources.Load<TextAsset>("XML/DailyRewards");
		json = JSONNode.Parse(textAsset.text);
		int day = 0;
		string lastClaimKey = SaveLoadDelete._user.dailyRewardKey;
		// The streak restarts at day 1 when there is no earlier claim or the last claim was not
		// yesterday; otherwise it advances by one.
		if (lastClaimKey == string.Empty || GetKeyPlayerPrefsDateYesterday != lastClaimKey)
		{
			day = 1;
		}
		else if (json != null)
		{
			int lastDay = SaveLoadDelete._user.dailyRewardValue;
			int count = json["Days"].Count;
			// Wraps past the number of entries: with 28 entries, last day 28 gives day 1 and last
			// day 5 gives day 6.
			if (lastDay >= count)
			{
				day = 1;
			}
			else
			{
				day = lastDay + 1;
			}
		}
		// Day and key are saved before the popup appears, so the popup's outcome cannot undo the
		// claim.
		SaveLoadDelete._user.dailyRewardValue = day;
		SaveLoadDelete._user.dailyRewardKey = GetKeyPlayerPrefsDateNow;
		dispatcher.Dispatch(EventGlobal.E_SaveProgress);
		DailyRewardData thisDaily = GetData(day);
		if (thisDaily == null)
		{
			Log.Write("No dailyReward DailyReward_Day" + day + " in DailyRewards.json file!");
			return;
		}
		// Only the first item key, in the order the dictionary enumerates it, is granted on OK;
		// its count is how often that name appears in the day's JSON list.
		string[] itemKeys = new string[thisDaily.items_reward.Keys.Count];
		thisDaily.items_reward.Keys.CopyTo(itemKeys, 0);
		List<DailyItemInfo> dItems = new List<DailyItemInfo>();
		CharacterItemModel _gettingItem = null;
		// Stays 0 when the day lists no items, so the grant loop below adds nothing.
		int _gettingItemCount = 0;
		if (itemKeys.Length > 0)
		{
			_gettingItem = itemManager.GetItem(itemKeys[0]);
			_gettingItemCount = thisDaily.items_reward[itemKeys[0]];
		}

		// Builds the strip of tiles around today: day 1 shows days 1 to 3, day 2 shows 1 to 4,
		// days 27 and 28 wrap to 1 and 2, and any other day shows day-2 to day+2, so day 10 shows
		// 8 to 12.
		switch (day)
		{
			case 1:
				dItems.Add(GenerateDailyItem(1));
				dItems.Add(GenerateDailyItem(2));
				dItems.Add(GenerateDailyItem(3));
				break;
			case 2:
				dItems.Add(GenerateDailyItem(1));
				dItems.Add(GenerateDailyItem(2));
				dItems.Add(GenerateDailyItem(3));
				dItems.Add(GenerateDailyItem(4));
				break;
			case 27:
				dItems.Add(GenerateDailyItem(25));
				dItems.Add(GenerateDailyItem(26));
				dItems.Add(GenerateDailyItem(27));
				dItems.Add(GenerateDailyItem(28));
				dItems.Add(GenerateDailyItem(1));
				break;
			case 28:
				dItems.Add(GenerateDailyItem(26));
				dItems.Add(GenerateDailyItem(27));
				dItems.Add(GenerateDailyItem(28));
				dItems.Add(GenerateDailyItem(1));
				dItems.Add(GenerateDailyItem(2));
				break;
			default:
				dItems.Add(GenerateDailyItem(day - 2));
				dItems.Add(GenerateDailyItem(day - 1));
				dItems.Add(GenerateDailyItem(day));
				dItems.Add(GenerateDailyItem(day + 1));
				dItems.Add(GenerateDailyItem(day + 2));
				break;
		}
		// Captured by the popup callback, which runs later when a button is pressed.
		DailyRewardData nextReward = thisDaily;

		PopUpModel msg = new PopUpModel(PopUpModel.PopUpType.PopUpDailyReward, texts.GetLocalizationText(KEY_LOCALIZATION), texts.GetLocalizationText(KEY_LOCALIZATION_DESCRIPTION), delegate(PopUpReturnModel Result)
		{
			if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
			{
				// Currency takes precedence: a day with any iridium or ecoins grants no items,
				// even if it lists some.
				if (nextReward.irridium_reaward > 0 || nextReward.ecoins_reward > 0)
				{
					if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
					{
						charModel.iridium += nextReward.irridium_reaward;

	                    Dictionary<string, string> eventParameters = new Dictionary<string, string>();
	                    // Amount carries the new iridium total, not the amount just added.
	                    eventParameters.Add("Amount", charModel.iridium.ToString());
	                    eventParameters.Add("purchaseCurrency", "Irridiy");
	                    eventParameters.Add("AccrualType", "Earned");

	                    AnalyticManager.ReportEvent("currencyAccrual", eventParameters);

						// Iridium goes to the character model and ecoins to the user's money, then
						// the city's labels show both and the character record is refreshed from
						// the model before saving.
						SaveLoadDelete._user.money += nextReward.ecoins_reward;
						UICityScreenView uiCityScreen = UnityEngine.Object.FindObjectOfType<UICityScreenView>();
						if (uiCityScreen != null)
						{
							uiCityScreen.UpdateEcoins(SaveLoadDelete._user.money);
							uiCityScreen.irridiyCount.text = charModel.iridium.ToString();
						}
						SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModel);
						dispatcher.Dispatch(EventGlobal.E_SaveProgress);
					}
				}
				else
				{
					// The same item is added once per listed occurrence, so a count of 2 adds it
					// twice.
					for (int i = 0; i < _gettingItemCount; i++)
					{
						SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].AddItem(_gettingItem);
					}
					dispatcher.Dispatch(EventGlobal.E_SaveProgress);
				}
			}
			// The popup is hidden whichever button was pressed.
			dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
		}, dItems);
		dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, msg);
	}

	/// <summary>
	/// Picks one tile per day: iridium first, then ecoins, then the first listed item. A missing
	/// day or an item unknown to the item manager returns a DailyItemInfo with no fields set; only
	/// the missing day is logged.
	/// </summary>
	private DailyItemInfo GenerateDailyItem(int _day)
	{
		DailyItemInfo val = new DailyItemInfo();

		DailyRewardData nextreward = GetData(_day);
		if (nextreward != null)
		{
			string[] keys_item = new string[nextreward.items_reward.Keys.Count];
			nextreward.items_reward.Keys.CopyTo(keys_item, 0);

			if (nextreward.irridium_reaward != 0)
			{
				val = new DailyItemInfo();
				val.count = "x" + nextreward.irridium_reaward;
				Sprite sprite2 = Resources.Load<Sprite>("Textures/UI/ShopItems/money_pack_1");
				if (sprite2 != null)
				{
					val.spr = sprite2;
				}
				// The title is the localized day label, a space and the day number.
				val.title = texts.GetLocalizationText(KEY_DAY) + " " + _day;
				return val;
			}
			else if (nextreward.ecoins_reward != 0)
			{
				val = new DailyItemInfo();
				val.count = "x" + nextreward.ecoins_reward;

				Sprite sprite = Resources.Load<Sprite>("Textures/UI/ShopItems/money_pack_1");
				if (sprite != null)
				{
					val.spr = sprite;
				}
				val.title = texts.GetLocalizationText(KEY_DAY) + " " + _day;
				return val;
			}
			else
			{
				CharacterItemModel characterItemModel = itemManager.GetItem(keys_item[0]);
				if (characterItemModel != null)
				{
					val = new DailyItemInfo();
					val.count = "x" + nextreward.items_reward[keys_item[0]];
					Log.Write("_nextReward.items_reward.Count = " + nextreward.items_reward.Count);
					Sprite sprite2 = Resources.Load<Sprite>(characterItemModel.iconPath);
					if (sprite2 != null)
					{
						val.spr = sprite2;
					}
					val.title = texts.GetLocalizationText(KEY_DAY) + " " + _day;
					return val;
				}
			}
		}
		else
		{
			Log.Error("Cant access to reward with day#:" + _day);
		}
		return val;
	}

	/// <summary>
	/// Scans the Days children for the first entry whose systemName matches and returns null if
	/// none does.
	/// </summary>
	private DailyRewardData GetData(int day)
	{
		foreach (JSONNode item in json["Days"].Childs)
		{
			if (item["systemName"].Value == "DailyReward_Day" + day)
			{
				DailyRewardData dailyRewardData = new DailyRewardData();
				dailyRewardData.systemName = item["systemName"].Value;
				// Text that is not an int, or is too large for one, gives 0 instead of an
				// exception.
				try
				{
					dailyRewardData.irridium_reaward = int.Parse(item["irridium_reaward"].Value);
				}
				catch (ArgumentNullException)
				{
					dailyRewardData.irridium_reaward = 0;
				}
				catch (FormatException)
				{
					dailyRewardData.irridium_reaward = 0;
				}
				catch (OverflowException)
				{
					dailyRewardData.irridium_reaward = 0;
				}
				try
				{
					dailyRewardData.ecoins_reward = int.Parse(item["ecoins_reward"].Value);
				}
				catch (ArgumentNullException)
				{
					dailyRewardData.ecoins_reward = 0;
				}
				catch (FormatException)
				{
					dailyRewardData.ecoins_reward = 0;
				}
				catch (OverflowException)
				{
					dailyRewardData.ecoins_reward = 0;
				}
				dailyRewardData.items_reward = new Dictionary<string, int>();
				// Counts duplicate names, so ["a", "a", "b"] becomes a: 2, b: 1.
				for (int i = 0; i < item["items_reward"].AsArray.Count; i++)
				{
					if (!dailyRewardData.items_reward.ContainsKey(item["items_reward"].AsArray[i].Value))
					{
						dailyRewardData.items_reward.Add(item["items_reward"].AsArray[i].Value, 1);
					}
					else
					{
						dailyRewardData.items_reward[item["items_reward"].AsArray[i].Value]++;
					}
				}
				return dailyRewardData;
			}
		}
		return null;
	}

	private void ShowPopup(Dictionary<string, int> items, string[] key, int index, int day)
	{
		if (items == null || index < 0 || index >= items.Count || key == null)
			return;

		Log.Write("Show daily reward popup!");
		var itemModel = itemManager.GetItem(key[index]);
		if (itemModel != null)
		{
			PopUpModel popUpMsg = new PopUpModel(PopUpModel.PopUpType.PopUpIconOk, texts.GetLocalizationText(KEY_LOCALIZATION), itemModel.item_name + " -  X" + items[key[index]], delegate(PopUpReturnModel Result)
			{
				if (index + 1 < items.Count)
					ShowPopup(items, key, index + 1, day);

				if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
				{
					for (int i = 0; i < items[key[index]]; i++)
					{
						SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].AddItem(itemModel);
					}
				}
				dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
			}, Resources.Load<Sprite>(itemModel.iconPath));
			dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, popUpMsg);
		}
	}

	/// <summary>
	/// One parsed day entry; items_reward maps an item name to how many times it appears in the
	/// entry.
	/// </summary>
	private class DailyRewardData
	{
		public string systemName;

		public int irridium_reaward;

		public int ecoins_reward;

		public Dictionary<string, int> items_reward;
	}
}
