using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of the shop list. UIShopView sets id, the index of the entry in XML/ShopItems, and the
/// sold state; the card shows the entry and a tap makes it the shop's active item, the one Buy acts
/// on.
/// </summary>
public class ShopItemView : BaseView {

	/// <summary>
	/// Player level needed for each item grade, as UIShopView's buy shine reads it.
	/// </summary>
	private static readonly int[] gradeLevels = { 0, 0, 8, 15, 22 };

	public Text itemName;
	public Text price;
	public Image icon;
	public GameObject glow;
	public GameObject SoldPanel;

	public int id;
	public bool sold;
	/// <summary>
	/// True while the player's level is below the one the item's grade needs.
	/// </summary>
	public bool locked;
	public CharacterItemModel item;

	[Inject]
	public I_ItemManager itemManager { get; private set; }

	[Inject]
	public UIShopModel uiShopModel { get; private set; }

	[Inject]
	public CharacterBuildModel charModel { get; private set; }

	/// <summary>
	/// The price is in iridium when the item has one, otherwise in coins.
	/// </summary>
	public void LoadView () {
		item = itemManager.GetItem (id);
		itemName.text = item.item_name;
		icon.sprite = Resources.Load<Sprite> (item.iconPath);
		price.text = (item.irridiyCount != 0 ? item.irridiyCount : item.moneyCount).ToString ();
		locked = item.grade < gradeLevels.Length && charModel.lvl < gradeLevels[item.grade];

		GetComponent<Button> ().onClick.RemoveAllListeners ();
		GetComponent<Button> ().onClick.AddListener (() => {
			SFXManager.PlaySFX ("UIpressNeutral");
			uiShopModel.activeItem = item;
			// Child 1 of every card is its selection highlight; only this card's stays on.
			foreach (Image highlight in uiShopModel.itemsImages)
				highlight.enabled = false;
			transform.GetChild (1).GetComponent<Image> ().enabled = true;
			uiShopModel.buy.gameObject.SetActive (true);
		});
	}

	public void RemoveView () {
	}
}
