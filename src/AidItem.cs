/*
 * Fills one aid shop row from its public fields and wires its buy and sell buttons against the
 * single shared aid slot in GlobalData. redrawItem loads the icon, corporation badge, required
 * level, heal amount, name and owned count, and tints the row red when the player's level is below
 * LvlNeed. The top button adds one unit while the slot holds fewer than three, and the bottom
 * button removes one while it holds any; both go through the Shop component on the ShopScreen
 * object. Which buttons appear is decided when redrawItem runs, so they show the slot as it was at
 * that moment.
 */
#region Using Directives

using System.Net.NetworkInformation;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;
#endregion

public class AidItem : MonoBehaviour
{
    /// <summary>
    /// Badge sprites set in the inspector; redrawItem picks one by matching Corporation against
    /// corp_1, corp_2 and corp_3.
    /// </summary>
    public Sprite corp_1_sprite;
    public Sprite corp_2_sprite;
    public Sprite corp_3_sprite;

    public int ItemId;
    public string itemName;
    public string itemType;
    /// <summary>
    /// Only shown in the Current label; the buy and sell rules read GlobalData.aidSlot.itemCount
    /// rather than this field.
    /// </summary>
    public int itemCount;
    public int price;
    public int priceDon;
    public string PrefabName;
    public string IconName;

    public int LvlNeed;
    public string Corporation;

    public int HealAmount;

    public void redrawItem()
    {
        Sprite icon = Resources.Load<Sprite>("Prefabs/Aids/Icons/" + IconName);

        Log.Write("Trying to load: Prefabs/Aids/Icons/" + IconName);

        // A missing aid icon falls back to the no_icon sprite from the weapon icon folder, so the
        // row still shows a placeholder.
        if (icon == null)
        {
            icon = Resources.Load<Sprite>("Prefabs/Weapons/Icons/no_icon");
        }

        // GetChild(0) is the row's info panel holding Icon, Corp, Lvl and HealAmount; ItemName,
        // Current and both buttons are direct children of the row.
        transform.GetChild(0).FindChild("Icon").GetComponent<Image>().sprite = icon;

        switch (Corporation)
        {
            case "corp_1":
                transform.GetChild(0).FindChild("Corp").GetChild(0).GetComponent<Image>().sprite = corp_1_sprite;
                break;
            case "corp_2":
                transform.GetChild(0).FindChild("Corp").GetChild(0).GetComponent<Image>().sprite = corp_2_sprite;
                break;
            case "corp_3":
                transform.GetChild(0).FindChild("Corp").GetChild(0).GetComponent<Image>().sprite = corp_3_sprite;
                break;
            // Any other value keeps whatever badge sprite the row already had and only logs a
            // warning.
            default:
                Log.Warning("Wrong corporation index!");
                break;
        }

        transform.GetChild(0).FindChild("Lvl").GetChild(0).GetComponent<Text>().text = LvlNeed.ToString();

        // The red tint only marks the level requirement; neither button checks GlobalData.lvl.
        if (GlobalData.lvl < LvlNeed)
        {
            GetComponent<Image>().color = Color.red;
        }
        else
        {
            GetComponent<Image>().color = Color.white;
        }

        transform.GetChild(0).FindChild("HealAmount").GetChild(0).GetComponent<Text>().text = HealAmount.ToString();

        transform.FindChild("ItemName").GetComponent<Text>().text = itemName;

        transform.FindChild("Current").GetChild(0).GetComponent<Text>().text = itemCount.ToString();

        // Clearing first matters because redrawItem can run many times on the same row, and each
        // run adds a new listener.
        transform.FindChild("TopButton").GetComponent<Button>().onClick.RemoveAllListeners();

        // The slot holds at most three units: at 2 the buy button is shown, at 3 it is hidden and
        // gets no listener.
        if (GlobalData.aidSlot.itemCount < 3)
        {
            Log.Write("AidItem TopButton GlobalData.aidSlot.itemCount < 3");
            transform.FindChild("TopButton").GetChild(0).GetComponent<Text>().text = "-" + price.ToString() + "$";
            transform.FindChild("TopButton").GetChild(0).GetComponent<Text>().color = Color.red;

            transform.FindChild("TopButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                // An empty slot, itemId 0, starts a new stack of one unit of this aid.
                if (GlobalData.aidSlot.itemId == 0)
                {
                    Log.Write("AidItem TopButton GlobalData.aidSlot.itemCount < 3 GlobalData.aidSlot.itemId == 0");
                    GlobalData.ItemSlot item = new GlobalData.ItemSlot();
                    item.itemId = ItemId;
                    item.IconName = IconName;
                    item.ItemPrefabName = PrefabName;
                    item.itemName = itemName;
                    item.itemCount = 1;
                    GameObject.Find("ShopScreen").GetComponent<Shop>().Buy(ItemId, price, item, itemType);
                }

                // If the slot already holds this aid the stack grows by one, e.g. 2 becomes 3. A
                // slot holding a different aid matches neither branch, so the click does nothing.
                if (GlobalData.aidSlot.itemId == ItemId)
                {
                    Log.Write("AidItem TopButton GlobalData.aidSlot.itemCount < 3 GlobalData.aidSlot.itemId == ItemId");
                    GlobalData.ItemSlot item = new GlobalData.ItemSlot();
                    item.itemId = ItemId;
                    item.IconName = IconName;
                    item.ItemPrefabName = PrefabName;
                    item.itemName = itemName;
                    item.itemCount = GlobalData.aidSlot.itemCount + 1;
                    GameObject.Find("ShopScreen").GetComponent<Shop>().Buy(ItemId, price, item, itemType);
                }

            });

            transform.FindChild("TopButton").GetComponent<Image>().enabled = true;
        }
        else
        {
            transform.FindChild("TopButton").GetChild(0).GetComponent<Text>().text = string.Empty;
            transform.FindChild("TopButton").GetComponent<Image>().enabled = false;
        }

        // Clears old sell handlers so repeated redraws do not stack extra Sell calls on one click.
        transform.FindChild("BottomButton").GetComponent<Button>().onClick.RemoveAllListeners();

        // Selling is offered whenever the slot holds anything, but the click only acts when the
        // slot holds this aid.
        if (GlobalData.aidSlot.itemCount > 0)
        {
            Log.Write("AidItem BottomButton GlobalData.aidSlot.itemCount > 0");
            transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().text = "+" + price.ToString() + "$";
            transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().color = Color.green;

            transform.FindChild("BottomButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Selling the last unit replaces the slot with a fresh ItemSlot before Sell is
                // called.
                if ((GlobalData.aidSlot.itemId == ItemId) && (GlobalData.aidSlot.itemCount == 1))
                {
                    Log.Write("AidItem BottomButton GlobalData.aidSlot.itemCount < 3 GlobalData.aidSlot.itemId == ItemId && GlobalData.aidSlot.itemCount == 1");
                    GlobalData.aidSlot = new GlobalData.ItemSlot();
                    GameObject.Find("ShopScreen").GetComponent<Shop>().Sell(ItemId, price);
                }

                // With more than one unit, a copy with itemCount one lower, e.g. 3 to 2, is stored
                // straight into GlobalData.aidSlot, since Sell receives only the id and price.
                if ((GlobalData.aidSlot.itemId == ItemId) && (GlobalData.aidSlot.itemCount > 1))
                {
                    Log.Write("AidItem BottomButton GlobalData.aidSlot.itemCount < 3 GlobalData.aidSlot.itemId == ItemId && GlobalData.aidSlot.itemCount > 1");
                    GlobalData.ItemSlot item = new GlobalData.ItemSlot();
                    item.itemId = ItemId;
                    item.IconName = IconName;
                    item.ItemPrefabName = PrefabName;
                    item.itemName = itemName;
                    item.itemCount = GlobalData.aidSlot.itemCount - 1;
                    GlobalData.aidSlot = item;
                    GameObject.Find("ShopScreen").GetComponent<Shop>().Sell(ItemId, price);
                }

            });

            transform.FindChild("BottomButton").GetComponent<Image>().enabled = true;
        }
        else
        {
            transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().text = string.Empty;
            transform.FindChild("BottomButton").GetComponent<Image>().enabled = false;
        }
    }
}
