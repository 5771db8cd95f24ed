using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// A game started as the host starts it, with a saved character, so that it opens on the city screen (shared by
/// the pop-up, achievement, localization, shop and services tests).
public abstract class CityTest : GameTest
{
	readonly Dictionary<string, string> settings = new Dictionary<string, string>();

	/// Saves a user with one character (and today's daily reward taken, so no reward pop-up comes up)
	/// and starts the game; signedInAs names the Google Play user, whose name the save then bears;
	/// prepare changes the user before it is saved.
	protected void StartInCity(int money = 500, string signedInAs = null, Action<User> prepare = null)
	{
		User user = new User();
		if (signedInAs != null) user.name = signedInAs;
		user.characters.Add(new CharacterBuildModel { characterName = "Rhea", lvl = 3, maxLvlToPlay = 3, className = ClasesStateEnum.Sniper, MaxHP = 100, HP = 100 });
		user.inventory.Add(new CharacterInventoryModel());
		user.money = money;
		SaveLoadDelete._user = user;
		user.dailyRewardKey = UpdateDailyRewards.GetKeyPlayerPrefsDateNow;
		prepare?.Invoke(user);
		SaveLoadDelete.Save(user.name);
		SaveLoadDelete._user = new User();
		PlayerPrefs.SetInt("TutorialPlayGame", 1);
		PlayerPrefs.Save();
		Start(signedInAs);
		Assert.Equal("Rhea", TextAt("UICityScreen/characterName"));
	}

	/// A serialized value for the settings file of the next start.
	protected void Setting(string key, string value)
	{
		settings[key] = value;
	}

	/// Program.Start, with a settings file holding the values set and the signed-in user, if any.
	protected void Start(string signedInAs)
	{
		if (signedInAs != null) Setting("Social.localUserName", signedInAs);
		string file = null;
		if (settings.Count > 0)
		{
			file = Path.Combine(data, "settings.json");
			File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(settings));
		}
		Program.Start(data, file);
	}

}
