/*
 * Walks the city's menu screens by clicking objects by path. It covers mission chapters, the way
 * into a level and back to mainEmpty, daily missions, shop tabs, the inventory's weapon groups and
 * equipping, the character list, and the pvp charge that a finished video gives. StartInCity's
 * prepare hook adds characters, weapons or pvp state to the user before the save. Checks read
 * active object names, texts and CharacterBuildModel.instance, and some read the captured output
 * for refused clicks, repeated start commands or exceptions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// The city's menu screens as the host drives them, on the scene and prefabs that Unity's would hold:
/// missions, daily missions, shop tabs, inventory, characters, the restore pop-ups, a video's reward and the
/// way into a level and back.
public class MenuTests : CityTest
{
	/// <summary>
	/// Mission buttons under this chapter are named missions0, missions1 and so on.
	/// </summary>
	const string Chapter1 = "UISelectMission/Scrollpanel/content/ChapterComponent(Clone)/";

	/// <summary>
	/// Returns the names of the direct children that are active themselves, in child order, so rows
	/// hidden by a tab are left out.
	/// </summary>
	static string[] Names(string path)
	{
		Transform list = Find(path).transform;
		return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i)).Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
	}

	[Fact]
	public void MissionsShowThreeChaptersOfSevenAndOnlyAnUnlockedOneGoesOnToItsLevel()
	{
		StartInCity();
		Click("UICityScreen/missions");

		ChapterView[] chapters = UnityEngine.Object.FindObjectsOfType<ChapterView>();
		// Chapters are sorted so the check does not depend on the order FindObjectsOfType returns.
		Assert.Equal(new[] { 1, 2, 3 }, chapters.Select(c => c.Chapter).OrderBy(c => c));
		Assert.All(chapters, c => Assert.Equal(7, c.missions.Length));
		// Rhea may play missions 1 to 3: the fourth is locked and its click is refused.
		Click(Chapter1 + "missions3");
		// The click command is still issued, but the refusal shows only in the output, and the
		// mission screen stays open.
		Assert.Contains("missions3 is not active, enabled and interactable", output.ToString());
		Assert.NotNull(GameObject.Find("UISelectMission"));

		// missions2 sets missionToLoad to 3: buttons count from 0 and missions from 1.
		Click(Chapter1 + "missions2");
		Assert.Null(GameObject.Find("UISelectMission"));
		Assert.Equal(3, CharacterBuildModel.instance.missionToLoad);
		Click("UIInventory/select");
		Engine.Run(1f);

		Assert.Equal("Chapter1Level3", SceneManager.GetActiveScene().name);
		// Root lives on in the level: its context still takes the game's events.
		Assert.NotNull(GameObject.Find("Root"));
	}

	[Fact]
	public void LeavingALevelThroughMainEmptyKeepsTheOneRootAndStartsNoSecondChain()
	{
		StartInCity();
		MainContextView.DispatchStrangeEvent(EventGlobal.E_LoadLevel);
		Engine.Run(1f);
		// Splitting on the start command gives one piece more than its count, and that figure must
		// be the same after the return to the city.
		int starts = output.ToString().Split("Command: AppStartCheckingCommand").Length;

		// The screen to show after the load is passed as an int.
		MainContextView.DispatchStrangeEvent(EventGlobal.E_LoadUISceneFromGame, (int)EventGlobal.E_UICityScreenShow);
		Engine.Run(2f);

		Assert.Equal("mainEmpty", SceneManager.GetActiveScene().name);
		Assert.Single(Engine.RootObjects.Where(g => g.name == "Root"));
		Assert.Equal(starts, output.ToString().Split("Command: AppStartCheckingCommand").Length);
		Assert.Equal("Rhea", TextAt("UICityScreen/characterName"));
	}

	[Fact]
	public void InfoShowsTheSevenDailyMissionsAndBackReturnsToTheCity()
	{
		StartInCity();
		Click("UICityScreen/info");

		Assert.Equal(7, Assert.Single(Find("UIDailyMission").GetComponents<UIDailyMissionView>()).missions.Length);
		Click("UIDailyMission/back");

		Assert.Null(GameObject.Find("UIDailyMission"));
		Assert.Equal("Rhea", TextAt("UICityScreen/characterName"));
	}

	[Fact]
	public void ShopTabsEachListTheirOwnItems()
	{
		StartInCity();
		Click("UICityScreen/shop");

		Click("UIShop/armor");
		Engine.Frame();
		// The armor tab holds exactly these active rows, and after the switch ShopItem5 must no
		// longer be active.
		Assert.Equal(new[] { "ShopItem4", "ShopItem5" }, Names("UIShop/Content"));
		Click("UIShop/activeItem");
		Engine.Frame();
		Assert.Contains("ShopItem8", Names("UIShop/Content"));
		Assert.DoesNotContain("ShopItem5", Names("UIShop/Content"));
		Assert.Equal("First aid kit", TextAt("UIShop/Content/ShopItem8/itemName"));
	}

	[Fact]
	public void InventoryListsRiflesAndPistolsApartAndEquipsARifleInItsSlot()
	{
		// Pistol in slot 1, slot 2 empty, and both weapons in the inventory.
		StartInCity(prepare: user =>
		{
			user.characters[0].weaponName_1 = "pistol_phys_01";
			user.characters[0].weaponName_2 = "";
			user.inventory[0].AddItem(new CharacterItemModel { systemName = "pistol_phys_01", item_type = CharacterItemModel.ItemType.weappons });
			user.inventory[0].AddItem(new CharacterItemModel { systemName = "sniper_energo_02", item_type = CharacterItemModel.ItemType.weappons });
		});
		Click("UICityScreen/missions");
		// Choosing a mission is the way into the inventory here.
		Click(Chapter1 + "missions0");

		Click("UIInventory/Pistols");
		Assert.Equal(new[] { "Pistol Mk 1" }, Items());
		Click("UIInventory/Rifles");
		Assert.Equal(new[] { "Sniper rifle Mk 1" }, Items());
		Click("UIInventory/contentForItems/inventoryItem(Clone)");
		Click("UIInventory/Equip");

		// The rifle goes to slot 2 while the pistol stays in slot 1.
		Assert.Equal("sniper_energo_02", CharacterBuildModel.instance.weaponName_2);
		Assert.Equal("pistol_phys_01", CharacterBuildModel.instance.weaponName_1);
		Assert.DoesNotContain("Exception", output.ToString());
	}

	/// <summary>
	/// Runs a frame first, then reads the Name text of each active item row in hierarchy order.
	/// </summary>
	static string[] Items()
	{
		Engine.Frame();
		return Find("UIInventory/contentForItems").GetComponentsInChildren<UIInventoryItemData>().Select(i => i.transform.Find("Name").GetComponent<Text>().text).ToArray();
	}

	[Fact]
	public void CharactersScreenListsTheSavedCharactersAndTheSelectedOneIsShownInTheCity()
	{
		StartInCity(prepare: user =>
		{
			// A second character with id 1 and a second slot to hold it.
			user.characters.Add(new CharacterBuildModel { characterName = "Bea", lvl = 1, maxLvlToPlay = 1, className = ClasesStateEnum.Stormtrooper, MaxHP = 100, HP = 100, characterid = 1 });
			user.inventory.Add(new CharacterInventoryModel());
			user.availibleCharSlots = 2;
		});
		Click("UICityScreen/characters");

		// CharItem1 is listed before CharItem0, with the add-slot row last.
		Assert.Equal(new[] { "CharItem1", "CharItem0", "AddnewSlot(Clone)" }, Names("UISelectCharacter/Content"));
		Assert.Equal("Bea", TextAt("UISelectCharacter/Content/CharItem1/characterName"));
		Click("UISelectCharacter/Content/CharItem1");
		Click("UISelectCharacter/select");
		Engine.Run(1f);

		Assert.Equal("Bea", TextAt("UICityScreen/characterName"));
	}

	[Fact]
	public void AFinishedVideoGivesThePvpChargeThatThePopUpOffers()
	{
		StartInCity(prepare: user =>
		{
			user.characters[0].pvpPoints = 1;
			user.characters[0].lastPvpChargeTime = DateTime.Now.ToString();
		});
		AdColony.TestVideoAvailable = true;
		// MenuTests has no Dispose that clears the static video flag, so the finally block clears
		// it even if a click fails.
		try
		{
			Click("UICityScreen/pvpPoints");
			Click("UICanvasPopUp/variant1");
			Engine.Run(0.5f);
		}
		finally
		{
			AdColony.TestVideoAvailable = false;
		}

		Assert.Equal(2, CharacterBuildModel.instance.pvpPoints);
		// Reloads the save written under User1, the saved user's name, so the extra point is on
		// disk as well as in memory.
		SaveLoadDelete._user = new User();
		SaveLoadDelete.Load("User1");
		Assert.Equal(2, SaveLoadDelete._user.characters[0].pvpPoints);
	}
}
