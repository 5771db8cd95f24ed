/*
 * Shows one weapon's shop entry: public fields hold its data and redrawItem copies them onto a
 * card whose parts are found by child name and index, under the first child for icon, corporation,
 * level, damage and fire rate, and directly under the card for name, stat requirements, action
 * points, range and the two buttons. The buttons' actions depend on itemStatus and go to the Shop
 * component on the object named ShopScreen, looked up on each click. Click hands PrefabName to the
 * showItem callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WeaponShopItem : MonoBehaviour {
    public Sprite one_shot;
    public Sprite tripple_shot;
    public Sprite corp_1_sprite;
    public Sprite corp_2_sprite;
    public Sprite corp_3_sprite;
    public Sprite STR_Sprite;
    public Sprite VIT_Sprite;
    public Sprite INT_Sprite;
    public Sprite HEALTH_Sprite;
    public Sprite DEX_Sprite;
    public Sprite INS_Sprite;
    public Sprite ACU_Sprite;
    public Sprite NOSTAT;

    /// <summary>
    /// Set by whoever builds the card; Click passes it PrefabName and does nothing while it is
    /// null.
    /// </summary>
    public Action<string> showItem;

    /// <summary>
    /// Identifies the item in every Shop call and becomes the slot's itemId for TakeOn and Buy.
    /// </summary>
    public int ItemId = 0;

    /// <summary>
    /// redrawItem matches Equiped, Bought, Available and Unavailable; any other value leaves both
    /// buttons with no listeners, since they are cleared before the switch.
    /// </summary>
    public string itemStatus;
    public string itemName;

    /// <summary>
    /// Passed unchanged to TakeOn and Buy alongside the slot.
    /// </summary>
    public string itemType;

    /// <summary>
    /// Shown as +price$ in green on sell buttons and -price$ in red on the buy button, and passed
    /// to Sell and Buy.
    /// </summary>
    public int price = 0;
    public int priceDon = 0;

    /// <summary>
    /// Stored in the slot as ItemPrefabName and handed to showItem on Click.
    /// </summary>
    public string PrefabName;

    /// <summary>
    /// Names a sprite under Prefabs/Weapons/Icons in Resources and is copied into the slot.
    /// </summary>
    public string IconName;

    /// <summary>
    /// Either NONE or one of STR, VIT, INT, HEALTH, DEX, INS, ACU; it must not be null, because
    /// redrawItem calls Equals on it.
    /// </summary>
    public string Stat_Need_1;
    public int Stat_Amount_1;

    public string Stat_Need_2;
    public int Stat_Amount_2;

    public int LvlNeed;

    public string Corporation;

    public int Damage_Min;
    public int Damage_Max;

    /// <summary>
    /// Only 1 and 3 pick a sprite in redrawItem; any other value leaves the fire-rate icon as it
    /// was.
    /// </summary>
    public int Fire_rate;

    /// <summary>
    /// Shown as plain numbers under ActionPoints and Range.
    /// </summary>
    public int OD_to_use;
    public int range;

    /// <summary>
    /// Rebuilds every visible part of the card from the current field values; each call replaces
    /// the listeners that earlier calls added to the buttons.
    /// </summary>
    public void redrawItem()
    {
        // When no sprite matches IconName, the no_icon sprite is used instead.
        Sprite image = Resources.Load<Sprite>("Prefabs/Weapons/Icons/" + IconName);

        if (image == null)
        {
            image = Resources.Load<Sprite>("Prefabs/Weapons/Icons/no_icon");
        }

        transform.GetChild(0).FindChild("WeaponIcon").GetComponent<Image>().sprite = image;

        // An unknown corporation logs a warning and leaves the badge showing whatever sprite it
        // had before.
        switch (Corporation)
        {
            case "corp_1":
                transform.GetChild(0).FindChild("WeaponCorp").GetChild(0).GetComponent<Image>().sprite = corp_1_sprite; ;
                break;
            case "corp_2":
                transform.GetChild(0).FindChild("WeaponCorp").GetChild(0).GetComponent<Image>().sprite = corp_2_sprite; ;
                break;
            case "corp_3":
                transform.GetChild(0).FindChild("WeaponCorp").GetChild(0).GetComponent<Image>().sprite = corp_3_sprite; ;
                break;
            default:
                Log.Warning("Wrong corporation index!");
                break;
        }

        // The required level goes into the WeaponLvl badge's first child as text.
        transform.GetChild(0).FindChild("WeaponLvl").GetChild(0).GetComponent<Text>().text = LvlNeed.ToString();

        // The card turns red while GlobalData.lvl is below LvlNeed, e.g. level 4 against a need of
        // 5; at level 5 or above it is white.
        if (GlobalData.lvl < LvlNeed)
        {
            GetComponent<Image>().color = Color.red;
        }
        else
        {
            GetComponent<Image>().color = Color.white;
        }

        // Damage shows as a range, e.g. Damage_Min 12 and Damage_Max 18 give 12 - 18.
        transform.GetChild(0).FindChild("WeaponDamage").GetChild(0).GetComponent<Text>().text = Damage_Min.ToString() + " - " + Damage_Max.ToString();
        if (Fire_rate == 1)
        {
            transform.GetChild(0).FindChild("WeaponFireRate").GetChild(0).GetComponent<Image>().sprite = one_shot;
        }
        if (Fire_rate == 3)
        {
            transform.GetChild(0).FindChild("WeaponFireRate").GetChild(0).GetComponent<Image>().sprite = tripple_shot; ;
        }

        transform.FindChild("ItemName").GetComponent<Text>().text = itemName;

        // A stat slot's first child gets the stat icon and its second the required amount; NONE
        // shows the NOSTAT icon with empty text, while an unrecognised name leaves the slot as it
        // was.
        if (!Stat_Need_1.Equals("NONE"))
        {
            switch (Stat_Need_1)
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

        // Same mapping for the second requirement, driven by Stat_Need_2 and Stat_Amount_2.
        if (!Stat_Need_2.Equals("NONE"))
        {
            switch (Stat_Need_2)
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

        transform.FindChild("ActionPoints").GetChild(1).GetComponent<Text>().text = OD_to_use.ToString();
        transform.FindChild("Range").GetChild(1).GetComponent<Text>().text = range.ToString();


        // Clearing first matters because redrawItem can run many times on one card; otherwise each
        // redraw would add another Sell or TakeOn call to the same click.
        transform.FindChild("TopButton").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.FindChild("BottomButton").GetComponent<Button>().onClick.RemoveAllListeners();
        switch (itemStatus)
        {
            case "Equiped":
                transform.FindChild("TopButton").GetChild(0).GetComponent<Text>().text = "Take off";
                // The lambdas capture this component, so ItemId, price and the other fields are
                // read when the button is clicked, not when the listener is added.
                transform.FindChild("TopButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameObject.Find("ShopScreen").GetComponent<Shop>().TakeOff(ItemId);
                });

                // Equipped and bought cards both sell through the bottom button, shown as a green
                // gain, e.g. +150$ for a price of 150.
                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().text = "+" + price.ToString() + "$";
                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().color = Color.green;
                transform.FindChild("BottomButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameObject.Find("ShopScreen").GetComponent<Shop>().Sell(ItemId, price);
                });


                break;
            case "Bought":
                // Bought items can be equipped; TakeOn gets the item id, a slot and itemType.
                transform.FindChild("TopButton").GetChild(0).GetComponent<Text>().text = "Take on";
                transform.FindChild("TopButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    // A new slot with a count of 1 is built on every click from the card's current
                    // fields.
                    GlobalData.ItemSlot iSlot = new GlobalData.ItemSlot();
                    iSlot.itemId = ItemId;
                    iSlot.IconName = IconName;
                    iSlot.ItemPrefabName = PrefabName;
                    iSlot.itemName = itemName;
                    iSlot.itemCount = 1;

                    GameObject.Find("ShopScreen").GetComponent<Shop>().TakeOn(ItemId, iSlot, itemType);
                });

                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().text = "+" + price.ToString() + "$";
                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().color = Color.green;
                transform.FindChild("BottomButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameObject.Find("ShopScreen").GetComponent<Shop>().Sell(ItemId, price);
                });
                break;
            case "Available":
                // Available cards hide the top button; the bottom one shows the cost in red and
                // buys.
                transform.FindChild("TopButton").gameObject.SetActive(false);

                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().text = "-" + price.ToString() + "$";
                transform.FindChild("BottomButton").GetChild(0).GetComponent<Text>().color = Color.red;
                transform.FindChild("BottomButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GlobalData.ItemSlot iSlot = new GlobalData.ItemSlot();
                    iSlot.itemId = ItemId;
                    iSlot.IconName = IconName;
                    iSlot.ItemPrefabName = PrefabName;
                    iSlot.itemName = itemName;
                    iSlot.itemCount = 1;

                    GameObject.Find("ShopScreen").GetComponent<Shop>().Buy(ItemId, price, iSlot, itemType);
                });

                
                break;
            case "Unavailable":
                // Unavailable cards hide both buttons, so the card offers no shop action.
                transform.FindChild("TopButton").gameObject.SetActive(false);
                transform.FindChild("BottomButton").gameObject.SetActive(false);
                break;

        }
    }

    public void Click()
    {
        // Without a subscriber the click does nothing.
        if(showItem != null)
        {
            showItem(PrefabName);
        }
    }
}
