/*
 * Runs Program.Start on the test data folder and checks which of three routes it takes. With no
 * TutorialPlayGame flag it goes to the tutorial level. With the flag but no saved character it
 * shows character creation. With both it shows the city screen. Order is checked from the log's
 * "Command: " and "Scene: " lines, and saves are checked by loading them back with SaveLoadDelete.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// The start as the host runs it (Program.Start: scene 0, the intro, scene 1 with the context and the
/// START chain) and the three routes it takes: tutorial level, character creation, city screen.
public class StartTests : GameTest
{
	/// <summary>
	/// The nine START-chain commands in the order their log lines must first appear.
	/// </summary>
	static readonly string[] StartCommands =
	{
		"UIStartScrenShowCommand", "ReinitLocalizationCommand", "StartInit", "ChangeResolutionCommand", "InitPurchaseCommand",
		"AutorizationSimpleCommand", "CheckLocalSavesCommand", "CheckGlobalSavesCommand", "AppStartCheckingCommand",
	};

	static void TutorialDone()
	{
		// TutorialPlayGame set to 1 takes the start off the tutorial route. Save persists it
		// before Program.Start reads it.
		PlayerPrefs.SetInt("TutorialPlayGame", 1);
		PlayerPrefs.Save();
	}

	[Fact]
	public void FirstStartRunsTheStartCommandsInOrderThenLoadsTheTutorialLevel()
	{
		Program.Start(data, null);

		// The log is split on '\n' and each line has '\r' trimmed, so either line ending compares
		// the same.
		string[] lines = output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
		string[] started = lines.Where(l => l.StartsWith("Command: ")).Select(l => l.Substring("Command: ".Length)).ToArray();
		// Only the nine known names are kept and the first nine taken, so other commands logged in
		// between don't matter.
		Assert.Equal(StartCommands, started.Where(StartCommands.Contains).Take(StartCommands.Length));
		// The tutorial scene's line must come after the first AppStartCheckingCommand line. The
		// "(-1)" in it is matched as literal text.
		int lastStartCommand = Array.IndexOf(lines, "Command: AppStartCheckingCommand");
		Assert.True(Array.IndexOf(lines, "Scene: Chapter1Level1 (-1)") > lastStartCommand, "the tutorial level loads after the START chain");
		Assert.Equal("Chapter1Level1", SceneManager.GetActiveScene().name);
		Assert.True(CharacterBuildModel.instance.isTutorial);
		// The starter kit is 5 Aid, then 10 TeleportItem, then 5 GrenadeAssaultActiveItem: 20
		// entries in that order.
		string[] starterItems = Enumerable.Repeat("Aid", 5).Concat(Enumerable.Repeat("TeleportItem", 10))
			.Concat(Enumerable.Repeat("GrenadeAssaultActiveItem", 5)).ToArray();
		Assert.Equal(starterItems, CharacterBuildModel.instance.activeItems);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialIntro", 0));
	}

	[Fact]
	public void TutorialDoneWithoutASaveShowsCharacterCreation()
	{
		TutorialDone();

		Program.Start(data, null);

		Assert.Equal("main", SceneManager.GetActiveScene().name);
		Assert.Equal("Create character", TextAt("UICreateCharacter/screenTitle"));
		Assert.Equal("Corporation 2", TextAt("UICreateCharacter/corpName"));
		Assert.Equal("Sniper", TextAt("UICreateCharacter/className"));
		Assert.Equal("Combat Medic", TextAt("UICreateCharacter/class2Text"));
		Assert.Null(GameObject.Find("UICityScreen"));
	}

	[Fact]
	public void SavedCharacterShowsTheCityScreenWithItsNameLevelIridiumAndMoney()
	{
		SaveLoadDelete._user.characters.Add(new CharacterBuildModel
		{
			characterName = "Rhea", lvl = 3, maxLvlToPlay = 3, iridium = 42, className = ClasesStateEnum.Sniper, MaxHP = 100, HP = 100,
		});
		SaveLoadDelete._user.inventory.Add(new CharacterInventoryModel());
		SaveLoadDelete._user.money = 500;
		SaveLoadDelete.Save(SaveLoadDelete._user.name);
		// Swapping in an empty User means the city can only show what the start loads from disk.
		SaveLoadDelete._user = new User();
		TutorialDone();

		Program.Start(data, null);

		Assert.Equal("Rhea", TextAt("UICityScreen/characterName"));
		Assert.Equal("Level: 3", TextAt("UICityScreen/characterLevel"));
		Assert.Equal("42", TextAt("UICityScreen/irridiyCount"));
		Assert.Equal("500", TextAt("UICityScreen/moneyCount"));
		Assert.Null(GameObject.Find("UICreateCharacter"));
	}

	[Fact]
	public void CharacterMadeOnTheCreationScreenIsSavedAndShownInTheCity()
	{
		TutorialDone();
		Program.Start(data, null);

		Click("UICreateCharacter/next");
		// Next asks for the name in the edit-box pop-up, and onEndEdit is invoked because setting
		// text does not raise it.
		InputField nameBox = Assert.Single(GameObject.Find("UICanvasPopUp/editBox").GetComponents<InputField>());
		nameBox.text = "Alex";
		nameBox.onEndEdit.Invoke("Alex");
		Click("UICanvasPopUp/yes");
		Engine.Run(1f);

		Assert.Equal("Alex", TextAt("UICityScreen/characterName"));
		// The new save is made as User1 and recorded under the UserName key. Loading it back
		// checks the name, the class and level 1.
		Assert.Equal("User1", PlayerPrefs.GetString("UserName", ""));
		SaveLoadDelete._user = new User();
		SaveLoadDelete.Load("User1");
		CharacterBuildModel saved = Assert.Single(SaveLoadDelete._user.characters);
		Assert.Equal("Alex", saved.characterName);
		// No exception text may appear in the log during creation and saving.
		Assert.DoesNotContain("Exception", output.ToString());
		Assert.Equal(ClasesStateEnum.Sniper, saved.className);
		Assert.Equal(1, saved.lvl);
	}
}
