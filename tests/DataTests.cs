using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// The jobs that read the data files XML/Balance, XML/ShopItems and XML/Localization. The city's
/// character is the Sniper "Rhea" with 100 HP.
public class DataTests : CityTest
{
	public override void Dispose()
	{
		AdColony.TestVideoAvailable = false;
		base.Dispose();
	}

	/// Opens the shop screen, its list object named "Content" as in ShopTests.
	static UIShopView OpenShop()
	{
		Resources.Load<GameObject>("Prefabs/UI/UIShop").GetComponent<UIShopView>().content.name = "Content";
		MainContextView.DispatchStrangeEvent(EventGlobal.E_UIShopScreenShow);
		Engine.Frame();
		return Find("UIShop").GetComponent<UIShopView>();
	}

	static string[] ShopRows(UIShopView shop)
	{
		return shop.content.GetComponentsInChildren<ShopItemView>().Select(row => row.name + " " + row.itemName.text + " " + row.price.text).ToArray();
	}

	static bool Owned(string systemName)
	{
		return SaveLoadDelete._user.inventory[0].GetItems().Any(i => i.systemName == systemName);
	}

	/// Puts the item into the character's inventory, opens the inventory on the item's group and
	/// selects its row, the only one there.
	static void SelectOwnedItem(string systemName, string group)
	{
		SaveLoadDelete._user.inventory[0].AddItem(WeaponsManager.instance.GetItem(systemName));
		MainContextView.DispatchStrangeEvent(EventGlobal.E_UIInventoryShow);
		Engine.Frame();
		Click("UIInventory/" + group);
		Click("UIInventory/contentForItems/inventoryItem(Clone)");
	}

	[Fact]
	public void CharacterPutInASceneGetsTheDefaultBattleValues()
	{
		StartInCity();
		CharacterBuildModel hero = new CharacterBuildModel { characterName = "Rhea", className = ClasesStateEnum.Sniper, weaponName_1 = "pistol_phys_01", weaponName_2 = "", armorName = "sniper_suit_03" };

		MainContextView.DispatchStrangeEvent(EventGlobal.E_CreateHelperInScene, hero);

		Player player = hero.currentGO.GetComponent<Player>();
		Assert.Equal(10, player.actionPoints);
		Assert.Equal(15f, player.baseParams.visionRange);
		Assert.Equal(6.2f, player.baseParams.moveSpeed);
		Assert.Equal(1f, player.baseParams.damageMultiplier);
	}

	[Fact]
	public void HpLoweredInTheSaveCountsDownInTheCityAndTheRestorePopUpOffersItsPrice()
	{
		StartInCity();
		SaveLoadDelete._user.characters[0].HP = 40;
		SaveLoadDelete.LastSavedDate = DateTime.UtcNow;
		SaveLoadDelete.Save(SaveLoadDelete._user.name);
		SaveLoadDelete._user = new User();
		CharacterBuildModel.instance = null;
		Start(null);
		Engine.Run(0.5f);

		// 60 HP missing at 1 HP per 18 s (HPRecoveryPointsByMaxHP.150) is 18 minutes.
		Assert.StartsWith("00:17:5", TextAt("UICityScreen/timer"));
		TimeSpan left = CharacterBuildModel.instance.timer;
		Thread.Sleep(1100);
		Engine.Run(0.5f);
		Assert.True(CharacterBuildModel.instance.timer <= left - TimeSpan.FromSeconds(1), "the time left did not count down");

		Click("UICityScreen/TimePanel");
		Click("UIHealthRecoveryPopUp/restorebyPurchaseButton");
		Assert.Equal("Restore full health now for 60 eCoins?", TextAt("UICanvasPopUp/description"));

		Engine.SendToAll("OnApplicationFocus", false);
		Assert.Contains("Regeneration - Your health is restored.", output.ToString());
	}

	[Fact]
	public void BoostersPopUpBeforeAMissionListsTheThreeBoosters()
	{
		StartInCity();
		CharacterBuildModel.instance.missionToLoad = 3;
		AdColony.TestVideoAvailable = true;
		MainContextView.DispatchStrangeEvent(EventGlobal.E_UIInventoryShow);
		Engine.Frame();

		Click("UIInventory/select");

		Assert.Equal("Health booster", TextAt("UIBoostersPopUp/boosterText1"));
		Assert.Equal("Accuracy booster", TextAt("UIBoostersPopUp/boosterText2"));
		Assert.Equal("Damage booster", TextAt("UIBoostersPopUp/boosterText3"));
	}

	[Fact]
	public void SniperSeesPistolsAndRiflesButNoOtherClassWeapons()
	{
		StartInCity();
		UIShopView shop = OpenShop();

		Assert.Equal(new[] { "ShopItem0 Pistol Mk 1 100", "ShopItem1 Sniper rifle Mk 1 300" }, ShopRows(shop));
	}

	[Fact]
	public void EcoinsTabListsThePacksAndSubscriptionsAndAnUnpaidPurchaseGrantsNothing()
	{
		StartInCity(money: 500);
		UIShopView shop = OpenShop();
		Click("UIShop/ecoins");

		Assert.Equal(new[] { "ShopItem19 Ecoins 400", "ShopItem20 Ecoins 1250", "ShopItem21 Ecoins 3200", "ShopItem22 Ecoins 6500",
			"ShopItem23 Ecoins 15000", "ShopItem24 Ecoins 50000", "ShopItem25 Week subscription 0", "ShopItem26 Month subscription 0" }, ShopRows(shop));
		foreach (string row in new[] { "ShopItem19", "ShopItem25" })
		{
			Click("UIShop/Content/" + row);
			Click("UIShop/buy");
		}

		Assert.Equal(500, SaveLoadDelete._user.money);
		Assert.Equal(string.Empty, SaveLoadDelete._user.subscriptionBuyingDate);
		Assert.False(shop.loading.activeSelf);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("LastPurcase"));
	}

	[Fact]
	public void BoosterIsBoughtWithIridiumAndWithCoinsForTheIridiumItLacks()
	{
		StartInCity(money: 500);
		CharacterBuildModel.instance.iridium = 25;
		OpenShop();
		Click("UIShop/bosters");
		Assert.Equal("20", TextAt("UIShop/Content/ShopItem16/price"));

		Click("UIShop/Content/ShopItem16");
		Click("UIShop/buy");
		Assert.Equal(5, CharacterBuildModel.instance.iridium);
		Assert.True(Owned("buster_hp"));
		Assert.Equal(20, SaveLoadDelete._user.achives_counter[(int)Achive.buyer]);

		// 15 iridium short at 50 iridium a coin: one coin.
		Click("UIShop/Content/ShopItem17");
		Click("UIShop/buy");
		Assert.Equal("Buy it for 1 eCoins?", TextAt("UICanvasPopUp/description"));
		Click("UICanvasPopUp/yes");
		Assert.Equal(0, CharacterBuildModel.instance.iridium);
		Assert.Equal(499, SaveLoadDelete._user.money);
		Assert.True(Owned("buster_accuracy"));
		Assert.Equal(25, SaveLoadDelete._user.achives_counter[(int)Achive.buyer]);
	}

	[Fact]
	public void OwnedBoosterIsListedInTheInventoryAndActivatedForTheNextMission()
	{
		StartInCity();
		SelectOwnedItem("buster_hp", "boosters");
		Assert.Equal("Health booster", TextAt("UIInventory/contentForItems/inventoryItem(Clone)/Name"));

		Click("UIInventory/Equip");

		Assert.Equal(new[] { "buster_hp" }, CharacterBuildModel.instance.activeBoosters);
	}

	[Fact]
	public void UpgradeOfAnArmorShowsItsIridiumPriceAndTime()
	{
		StartInCity();
		SelectOwnedItem("sniper_suit_03", "Armor");

		Click("UIInventory/Upgrade");

		Assert.Equal("50", TextAt("UIItenUpgradePopUp/iridium"));
		Assert.Equal("00:10:00", TextAt("UIItenUpgradePopUp/time"));
	}
}
