/*
 * Each test starts the city with a set number of coins and opens the shop through its show event.
 * Clicking a row sets uiShopModel.activeItem, Buy then opens a pop-up, and answering that pop-up
 * settles the coins and the inventory.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The shop screen (E_UIShopScreenShow): its rows (ShopItemView), the selected item (UIShopModel.activeItem)
/// and Buy. The Sniper's weapons list holds the pistol "pistol_phys_01" for 100 coins as ShopItem0.
public class ShopTests : CityTest
{
	const string Pistol = "pistol_phys_01";

	/// Opens the shop screen through its show event.
	static UIShopView OpenShop()
	{
		MainContextView.DispatchStrangeEvent(EventGlobal.E_UIShopScreenShow);
		Engine.Frame();
		return Assert.Single(Find("UIShop").GetComponents<UIShopView>());
	}

	static bool Owned(User user, string systemName)
	{
		// Searches only inventory[0], matching items by systemName.
		return user.inventory[0].GetItems().Any(i => i.systemName == systemName);
	}

	[Fact]
	public void SelectedRowIsTheItemBuyPaysForWithCoinsAndPutsInTheInventory()
	{
		StartInCity(money: 500);
		UIShopView shop = OpenShop();
		// Nothing is selected at first, and the buy button is absent until a row is chosen.
		Assert.Null(shop.uiShopModel.activeItem);
		Assert.Null(GameObject.Find("UIShop/buy"));
		Assert.Equal("100", TextAt("UIShop/Content/ShopItem0/price"));

		Click("UIShop/Content/ShopItem0");
		Assert.Equal(Pistol, shop.uiShopModel.activeItem.systemName);
		Click("UIShop/buy");
		Click("UICanvasPopUp/yes");

		// 500 − 100 = 400. The label, the sold marker and a fresh load of User1 must all agree,
		// which shows the purchase was saved.
		Assert.Equal(400, SaveLoadDelete._user.money);
		Assert.True(Owned(SaveLoadDelete._user, Pistol));
		Assert.Equal("400", TextAt("UIShop/ecoinsCount"));
		Assert.NotNull(GameObject.Find("UIShop/Content/ShopItem0/SoldPanel"));
		Assert.Null(GameObject.Find("UICanvasPopUp"));
		SaveLoadDelete._user = new User();
		SaveLoadDelete.Load("User1");
		Assert.Equal(400, SaveLoadDelete._user.money);
		Assert.True(Owned(SaveLoadDelete._user, Pistol));
	}

	[Fact]
	public void TooFewCoinsRefusesThePurchaseAndOffersTheCoinPacks()
	{
		StartInCity(money: 50);
		UIShopView shop = OpenShop();

		Click("UIShop/Content/ShopItem0");
		Click("UIShop/buy");
		// With 50 coins against a price of 100, Buy shows the localized not-enough-money title
		// with an ok button and no yes button.
		Assert.Equal(LocalizationManager.instance.GetLocalizationText("ui.shop.NoMoreMoney"), TextAt("UICanvasPopUp/title"));
		Assert.Null(GameObject.Find("UICanvasPopUp/yes"));
		Click("UICanvasPopUp/ok");

		Assert.Equal(50, SaveLoadDelete._user.money);
		Assert.False(Owned(SaveLoadDelete._user, Pistol));
		// Dismissing the pop-up clears the selection and leaves the coins image on the view's
		// enableSprite.
		Assert.Null(shop.uiShopModel.activeItem);
		Assert.Same(shop.enableSprite, Assert.Single(Find("UIShop/ecoins").GetComponents<Image>()).sprite);
		Assert.Null(GameObject.Find("UICanvasPopUp"));
	}
}
