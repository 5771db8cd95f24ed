using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// Slips on the jobs' paths: the save date, the character slot price, the daily reward's labels, a
/// victory's iridium, the defeat event, the Credits screen and the fetched localization table.
public class SlipTests : CityTest
{
	[Fact]
	public void SaveIsStampedToTheMinuteAsTheStartComparesLocalAndCloudSaves()
	{
		string before = DateTime.Now.ToString("yyyyMMddHHmm");
		StartInCity();

		string stamp = PlayerPrefs.GetString(SaveLoadDelete._user.name + "SaveDate");
		Assert.InRange(stamp, before, DateTime.Now.ToString("yyyyMMddHHmm"));
	}

	[Fact]
	public void NewSlotBesideTwoCharactersCostsWhatItsPopUpAsks()
	{
		StartInCity(money: 250);
		SaveLoadDelete._user.characters.Add(new CharacterBuildModel { characterName = "Bea", className = ClasesStateEnum.Sniper });
		SaveLoadDelete._user.inventory.Add(new CharacterInventoryModel());
		SaveLoadDelete._user.availibleCharSlots = 2;
		Click("UICityScreen/characters");

		Click("UISelectCharacter/addNewCharacter");
		Click("UICanvasPopUp/yes");

		Assert.Equal(150, SaveLoadDelete._user.money);
		Assert.Equal(3, SaveLoadDelete._user.availibleCharSlots);
		Assert.NotNull(GameObject.Find("UICreateCharacter"));
	}

	[Fact]
	public void DailyRewardShowsTheNewECoinsAndTheIridiumInTheCityAtOnce()
	{
		StartInCity();
		SaveLoadDelete._user.dailyRewardKey = string.Empty;
		SaveLoadDelete._user.characters[0].iridium = 30;
		SaveLoadDelete.Save(SaveLoadDelete._user.name);
		SaveLoadDelete._user = new User();
		CharacterBuildModel.instance = null;
		Start(null);
		Assert.Equal("Daily reward", TextAt("UICanvasPopUp/title"));

		Click("UICanvasPopUp/ok");

		Assert.Equal("600", TextAt("UICityScreen/moneyCount"));
		Assert.Equal("30", TextAt("UICityScreen/irridiyCount"));
	}

	[Fact]
	public void VictoryIridiumThatGrantsAnAchievementIsSaved()
	{
		StartInCity();
		SceneManager.LoadScene("Pvp4Level1");
		Engine.Frame();
		NetworkingDataCacheModel.instance.isNetworking = true;

		// Level 3: 1000 * 1.095^2 * 0.75 * 2 / 5 = 359 iridium, past the 100 of the getIrridium achievement.
		MainContextView.DispatchStrangeEvent(EventGlobal.E_UIVictoryShow);
		Engine.Run(1f);

		Assert.Contains((int)Achive.getIrridium, SaveLoadDelete._user.done_achives);
		Assert.Equal(359, CharacterBuildModel.instance.iridium);
		Assert.Contains("\"_irridium\":359,", File.ReadAllText(SaveLoadDelete.GetPatch() + "/User_" + SaveLoadDelete._user.name + ".gd"));
	}

	[Fact]
	public void DeathOfTheMainPlayerReportsTheDefeatEvent()
	{
		StartInCity();
		GameObject hero = new GameObject("Hero", typeof(Animator)) { tag = "Player" };
		hero.AddComponent<UserPlayer>();
		TurnManager.instance.SetMainPlayer(hero);

		hero.GetComponent<UserPlayer>().DeadeRPC("Hero");

		Assert.Contains("Analytics event: defeat_mission {", output.ToString());
	}

	[Fact]
	public void CreditsShowTheirTextsAndBackClosesThem()
	{
		StartInCity();
		Click("UICityScreen/option");
		Click("UIOptionScreen/credits");

		Assert.Equal("Back", TextAt("UICredits/backText"));
		Click("UICredits/back");

		Assert.Null(GameObject.Find("UICredits"));
		Assert.NotNull(GameObject.Find("UIOptionScreen"));
	}
}

/// The PvP slips, on the server stand-in of PvpTests.
public partial class PvpTests
{
	/// A player waits in a room, then its game ends there.
	Player FirstPlayerWhoseGameEnded()
	{
		StartInCity();
		Player first = FirstPlayerWaitsInARoom();
		Dispatch(EventGlobal.E_LoadWWWGameEnd);
		WaitFor(() => ServerSaid("/game/end user " + first.userId + ": {\"data\":{\"room_id\":" + first.room + "}}"));
		return first;
	}

	[Fact]
	public void FailedReadyStateFetchShowsOnlyTheSearchScreen()
	{
		FirstPlayerWhoseGameEnded();

		// The room is gone: the server answers the ready-state fetch with an error.
		Dispatch(EventGlobal.E_WWWGetAllCharBuildModelFromServer);
		WaitFor(() => GameObject.Find("UISearchPlayers") != null);
		Engine.Run(1f);

		string disconnect = LocalizationManager.instance.GetLocalizationText("pvp.error.disconnect");
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<UIPopUpView>(), p => p.description.text == disconnect);
		Assert.False(Cache.isNetworking);
	}

	[Fact]
	public void WinReportedAfterTheGameEndIsCounted()
	{
		Player first = FirstPlayerWhoseGameEnded();

		// The game sends its result and game/end at once; here the end arrives first.
		Dispatch(EventGlobal.E_WWWPlayerVictory);

		WaitFor(() => ServerSaid("/game/player-victory user " + first.userId + ": {\"data\":{\"win\":true,\"wins\":1,\"losses\":0}}"));
	}
}
