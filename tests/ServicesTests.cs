using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The game's jobs on the outside services: saved progress on Google Play (SaveGlobalProgressCommand,
/// LoadGlobalProgressCommand) and in-app purchases (PurchasesManager on Prime31 billing).
public class ServicesTests : CityTest
{
	public ServicesTests()
	{
		// Statics that outlive Engine.Reset: the start's product request fills the prices.
		PurchasesManager.itemsPrise.Clear();
	}

	[Fact]
	public void ProgressSavedWhileSignedInComesBackFromGooglePlayOnANewDevice()
	{
		StartInCity(money: 500, signedInAs: "Tester");
		SaveLoadDelete._user.money = 777;
		MainContextView.DispatchStrangeEvent(EventGlobal.E_SaveProgress);
		Engine.Run(1f);
		Assert.True(File.Exists(Path.Combine(data, "SavedGames", "Tester.bin")));

		// A new device: no local save, no PlayerPrefs; the same Google Play user signs in.
		File.Delete(Path.Combine(data, "User_Tester.gd"));
		PlayerPrefs.DeleteAll();
		SaveLoadDelete._user = new User();
		CharacterBuildModel.instance = null;
		Start("Tester");

		Assert.Equal("Rhea", TextAt("UICityScreen/characterName"));
		Assert.Equal("777", TextAt("UICityScreen/moneyCount"));
		Assert.Equal("Tester", SaveLoadDelete._user.name);
		Assert.True(File.Exists(Path.Combine(data, "User_Tester.gd")));
	}

	[Fact]
	public void PurchaseOfACoinPackIsRefusedUnpaid()
	{
		StartInCity();
		Assert.Equal("0.99", PurchasesManager.itemsPrise["com.sunbeam.cyberunity.400"]);
		bool paid = false, refused = false;

		PurchasesManager.PurchaseConsumable("com.sunbeam.cyberunity.400", () => paid = true, () => refused = true);

		Assert.True(refused);
		Assert.False(paid);
		Assert.False(PurchasesManager.RestoreProduct("com.sunbeam.cyberunity.400"));
		Assert.Equal(500, SaveLoadDelete._user.money);
	}

	[Fact]
	public void BoughtWeekSubscriptionIsRestoredAtTheCitysStartForSevenDays()
	{
		StartInCity();
		Image icon = Find("UICityScreen/pvpSubscription").transform.GetChild(0).GetComponent<Image>();
		Assert.Equal(0.3f, icon.color.a);
		Prime31.IAP.TestSetPurchaseSucceeds(true);
		PurchasesManager.PurchaseNonConsumable("com.sunbeam.cyberunity.subscriptionweek2", null);

		// The next start, with no end date stored.
		SaveLoadDelete._user = new User();
		CharacterBuildModel.instance = null;
		Start(null);

		TimeSpan left = DateTime.Parse(SaveLoadDelete._user.subscriptionBuyingDate) - DateTime.Now;
		Assert.InRange(left.TotalDays, 6.99, 7);
		Assert.Equal(1f, Find("UICityScreen/pvpSubscription").transform.GetChild(0).GetComponent<Image>().color.a);
	}
}
