/*
 * Fills one armour shop row from its public fields and binds its two buttons according to
 * itemStatus. redrawItem loads the icon with a placeholder fallback, sets the corporation badge,
 * the required level with a red tint when the player is below it, the armour value, the name and
 * up to two stat bonuses, each shown as an icon plus an amount. Depending on itemStatus the
 * buttons call the Shop component on the ShopScreen object to take the item off, put it on, sell
 * it or buy it. Click forwards PrefabName to the showItem callback when one is set.
 */
#region Using Directives

using System;
using System.Net.NetworkInformation;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;
#endregion

public class ArmorShopItem : MonoBehaviour
{
    /// <summary>
    /// Badge sprites chosen by matching Corporation against the strings corp_1, corp_2 and corp_3.
    /// </summary>
    public Sprite corp_1_sprite;
    public Sprite corp_2_sprite;
    public Sprite corp_3_sprite;
    /// <summary>
    /// Stat icons chosen by the Stat_Add_1 and Stat_Add_2 codes; NOSTAT is shown when a code is
    /// NONE.
    /// </summary>
    public Sprite STR_Sprite;
    public Sprite VIT_Sprite;
    public Sprite INT_Sprite;
    public Sprite HEALTH_Sprite;
    public Sprite DEX_Sprite;
    public Sprite INS_Sprite;
    public Sprite ACU_Sprite;
    public Sprite NOSTAT;

    public int ItemId;
    /// <summary>
    /// Read by redrawItem's last switch, which handles Equiped, Bought, Available and Unavailable;
    /// any other value leaves both buttons with no listeners and their previous text.
    /// </summary>
    public string itemStatus;
    public string itemName;
    public string itemType;
    public int price;
    public int priceDon;
    public string PrefabName;
    public string IconName;

    /// <summary>
    /// Stat code such as STR or VIT, or NONE for no bonus; it must not be null, because redrawItem
    /// calls Equals on it.
    /// </summary>
    public string Stat_Add_1;
    public int Stat_Amount_1;

    public string Stat_Add_2;
    public int Stat_Amount_2;

    public int LvlNeed;
    public string Corporation;

    public int Armor;

    /// <summary>
    /// Invoked by Click with this item's PrefabName; while it is null, Click does nothing.
    /// </summary>
    public Action<string> showItem; 

    public void redrawItem()
    {
        Sprite icon = Resources.Load<Sprite>("Prefabs/Armors/Icons/" + IconName);

        // A missing armour icon falls back to the no_icon sprite from the weapon icon folder.
        if (icon == null)
        {
            icon = Resources.Load<Sprite>("Prefabs/Weapons/Icons/no_icon");
        }
         
        // Icon, Corp, Lvl and ArmorAmount sit under the first child; ItemName, Stat_1, Stat_2 and
        // both buttons are direct children of the row.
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
            // An unknown corporation keeps the previous badge and only logs a warning.
            default:
                Log.Warning("Wrong corporation index!");
                break;
        }

        transform.GetChild(0).FindChild("Lvl").GetChild(0).GetComponent<Text>().text = LvlNeed.ToString();

        // The red tint only flags the level requirement; none of the button handlers below checks
        // GlobalData.lvl.
        if (GlobalData.lvl < LvlNeed)
        {
            GetComponent<Image>().color = Color.red;
        }
        else
        {
            GetComponent<Image>().color = Color.white;
        }

        transform.GetChild(0).FindChild("ArmorAmount").GetChild(0).GetComponent<Text>().text = Armor.ToString();

        transform.FindChild("ItemName").GetComponent<Text>().text = itemName;

        // NONE sets the NOSTAT icon and empty text; a known code sets its icon and the amount,
        // e.g. STR with Stat_Amount_1 of 5 shows the STR sprite and 5. A code outside the seven
        // cases leaves Stat_1 as an earlier redraw left it.
        if (!Stat_Add_1.Equals("NONE"))
        {
            switch (Stat_Add_1)
            {
                case "STR":
                    transform.FindChild("Stat_1").GetChild(0).GetComponent<Image>().sprite = STR_Sprite;
                    transform.FindChild("Stat_1").GetChild(1).GetComponent<Text>().text = Stat_Amount_1.ToString();
                    break;
                case "VIT":
                    transform.FindChild("Stat_1").GetChild(0).GetComponent<Image>().sprite = VIT_Sprite;
                    transform.FindChild("Stat_1").GetChild(1).GetComponent<Text>().text = Stat_Amount_1.ToString();
                    break;
                case "INT":
                    transform.FindChild("Stat_1").GetChild(0).GetComponent<Image>().sprite = INT_Sprite;
                    transform.FindChild("Stat_1").GetChild(1).GetComponent<Text>().text = Stat_Amount_1.ToString();
                    break;
                case "HEALTH":
                    transform.FindChild("Stat_1").GetChild(0).GetComponent<Image>().sprite = HEALTH_Sprite;
                    transform.FindChild("Stat_1").GetChild(1).GetComponent<Text>().text = Stat_Amount_1.ToString();
                    break;
                case "DEX":
                    transform.FindChild("Stat_1").GetChild(0).GetComponent<Image>().sprite = DEX_Sprite;
                    transform.FindChild("Stat_1").GetChild(1).GetComponent<Text>().text = Stat_Amount_1.ToString();
                    break;
                case "INS":
                    transform.FindChild("Stat_1").GetChild(0).GetComponent<Image>().sprite = INS_Sprite;
                    transform.FindChild("Stat_1").GetChild(1).GetComponent<Text>().text = Stat_Amount_1.ToString();
                    break;
                case "ACU":
                    transform.FindChild("Stat_1").GetChild(0).GetComponent<Image>().sprite = ACU_Sprite;
                    transform.FindChild("Stat_1").GetChild(1).GetComponent<Text>().text = Stat_Amount_1.ToString();
                    break;
            }
        }
        else
        {
            transform.FindChild("Stat_1").GetChild(0).GetComponent<Image>().sprite = NOSTAT;
            transform.FindChild("Stat_1").GetChild(1).GetComponent<Text>().text = string.Empty;
        }

        // Same rules as for Stat_1, applied to the second bonus and the Stat_2 child.
        if (!Stat_Add_2.Equals("NONE"))
        {
            switch (Stat_Add_2)
            {
                case "STR":
                    transform.FindChild("Stat_2").GetChild(0).GetComponent<Image>().sprite = STR_Sprite;
                    transform.FindChild("Stat_2").GetChild(1).GetComponent<Text>().text = Stat_Amount_2.ToString();
                    break;
                case "VIT":
                    transform.FindChild("Stat_2").GetChild(0).GetComponent<Image>().sprite = VIT_Sprite;
                    transform.FindChild("Stat_2").GetChild(1).GetComponent<Text>().text = Stat_Amount_2.ToString();
                    break;
                case "INT":
                    transform.FindChild("Stat_2").GetChild(0).GetComponent<Image>().sprite = INT_Sprite;
                    transform.FindChild("Stat_2").GetChild(1).GetComponent<Text>().text = Stat_Amount_2.ToString();
                    break;
                case "HEALTH":
                    transform.FindChild("Stat_2").GetChild(0).GetComponent<Image>().sprite = HEALTH_Sprite;
                    transform.FindChild("Stat_2").GetChild(1).GetComponent<Text>().text = Stat_Amount_2.ToString();
                    break;
                case "DEX":
                    transform.FindChild("Stat_2").GetChild(0).GetComponent<Image>().sprite = DEX_Sprite;
                    transform.FindChild("Stat_2").GetChild(1).GetComponent<Text>().text = Stat_Amount_2.ToString();
                    break;
                case "INS":
                    transform.FindChild("Stat_2").GetChild(0).GetComponent<Image>().sprite = INS_Sprite;
                    transform.FindChild("Stat_2").GetChild(1).GetComponent<Text>().text = Stat_Amount_2.ToString();
                    break;
                case "ACU":
                    transform.FindChild("Stat_2").GetChild(0).GetComponent<Image>().sprite = ACU_Sprite;
                    transform.FindChild("Stat_2").GetChild(1).GetComponent<Text>().text = Stat_Amount_2.ToString();
                    break;
            }
        }
        else
        {
            transform.FindChild("Stat_2").GetChild(0).GetComponent<Image>().sprite = NOSTAT;
            transform.FindChild("Stat_2").GetChild(1).GetComponent<Text>().text = string.Empty;
        }

        // Both buttons are cleared before the switch, so a row redrawn after a status change keeps
        // only the handlers for its new status.
        transform.FindChild("TopButton").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.FindChild("BottomButton").GetComponent<Button>().onClick.RemoveAllListeners();
        switch (itemStatus)
        {
            // A worn item can be taken off with the top button or sold with the bottom one; both
            // calls pass only ItemId, plus price for Sell, and leave the slot bookkeeping to Shop.
            case "Equiped":
                transform.FindChild("TopButton").GetChild(0).GetComponent<Text>().text = "Take off";
                transform.FindChild("TopButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameObject.Find("ShopScreen").GetComponent<Shop>().TakeOff(ItemId);
                });

                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().text = "+" + price.ToString() + "$";
                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().color = Color.green;

                transform.FindChild("BottomButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameObject.Find("ShopScreen").GetComponent<Shop>().Sell(ItemId, price);
                });

                break;
            case "Bought":
                // Owned but not worn: the top button builds a one-unit ItemSlot describing this
                // armour and passes it to TakeOn along with itemType.
                transform.FindChild("TopButton").GetChild(0).GetComponent<Text>().text = "Take on";
                transform.FindChild("TopButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GlobalData.ItemSlot item = new GlobalData.ItemSlot();
                    item.itemId = ItemId;
                    item.IconName = IconName;
                    item.ItemPrefabName = PrefabName;
                    item.itemName = itemName;
                    item.itemCount = 1;
                    GameObject.Find("ShopScreen").GetComponent<Shop>().TakeOn(ItemId, item, itemType);
                });

                // Selling pays back the same price field that buying charges, shown here as a
                // green gain.
                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().text = "+" + price.ToString() + "$";
                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().color = Color.green;

                transform.FindChild("BottomButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameObject.Find("ShopScreen").GetComponent<Shop>().Sell(ItemId, price);
                });
                break;
            // Not yet owned: the top button is hidden, and the bottom button shows the cost in red
            // and buys one unit.
            case "Available":

                transform.FindChild("TopButton").gameObject.SetActive(false);

                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().text = "-" + price.ToString() + "$";
                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().color = Color.red;

                transform.FindChild("BottomButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GlobalData.ItemSlot item = new GlobalData.ItemSlot();
                    item.itemId = ItemId;
                    item.IconName = IconName;
                    item.ItemPrefabName = PrefabName;
                    item.itemName = itemName;
                    item.itemCount = 1;
                    GameObject.Find("ShopScreen").GetComponent<Shop>().Buy(ItemId, price, item, itemType);
                });
                break;

            // Both buttons are deactivated, so the row shows the item without offering any action.
            case "Unavailable":

                transform.FindChild("TopButton").gameObject.SetActive(false);

                transform.FindChild("BottomButton").gameObject.SetActive(false);

                break;
        }
    }

    public void Click()
    {
        // The null check keeps a row with no showItem handler from throwing when it is clicked.
        if (showItem!=null)
        {
            showItem(this.PrefabName);
        }
    }
}
