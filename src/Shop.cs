/*
 * Drives a shop screen that talks to a server through numbered packet objects. Switching tabs with
 * ChangeShopType or LoadShop highlights the tab, clears the list, sends a list request and starts
 * a coroutine. That coroutine polls a static buffer until a reply arrives, then builds one
 * 300-unit row per item. TakeOn, TakeOff, Buy and Sell send an action packet and wait the same way
 * in WaitForOperation. An OK result reloads the current tab, and that reload runs the equip or
 * unequip callback the action stored. The static WaitingForOperation flag blocks new requests
 * while any of this is in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;


public class Shop : MonoBehaviour 
{
    /// <summary>
    /// Set by every request path and cleared only when a list coroutine finishes or MoneyBlank
    /// ends. ChangeShopType, TakeOn, TakeOff, Buy and Sell return at once while it is true, so only
    /// one request is outstanding.
    /// </summary>
    public static bool WaitingForOperation; 
    /// <summary>
    /// Reply buffers that nothing in this class fills with a non-empty value. Each waiting
    /// coroutine treats the empty string as "no reply yet" and polls twice a second. After parsing
    /// it resets its buffer to empty, so the next request waits for a fresh reply.
    /// </summary>
    public static string shopActionResult = string.Empty;
    public static string weaponBuffer = string.Empty;
    public static string armorBuffer = string.Empty;
    public static string miscWarBuffer = string.Empty;

    private ShopActionPacket_07 shopActionPacket;
    private ShopWeaponPacket_06 weaponPacket;
    private ShopGetArmors_09 armorPacket;
    private ShopGetMiscWar_14 miscWarPacket;
    public GameObject content; // вендинг тип обертка
    public GameObject weaponItem; // оружие префаб 
    public GameObject armorItem; // броня префаб 
    public GameObject miscWarItem; // боевые расходники префаб 
    public GameObject miscNotWarItem; // небоевые расходники префаб 
    public Sprite button_on; // Картинка кнопке
    public Sprite button_off; // Картинка кнопке
    public Color color_on; // Цвет кнопки
    public Color color_off; // Цвет кнопки
    
    /// <summary>
    /// Pending equip callbacks. ClearSlots stores an unequip action, and TakeOn or Buy store an
    /// equip action with the prefab name in currentItemSlot. LoadShop runs one of them after the
    /// next reload and clears it; unequip takes precedence.
    /// </summary>
    private System.Action currentTakeOff;
    private System.Action<string> currentTakeOn;
    private string currentItemSlot;
    
    /// <summary>
    /// Maps a tab button's string to a ShopType and reloads. An unknown string, or a call while a
    /// request is pending, changes nothing.
    /// </summary>
    public void ChangeShopType(string type)
    {
        if (WaitingForOperation)
        {
            return;
        }

        switch (type)
        {
            case "Weapon":
                ShopUIManager.type = ShopUIManager.ShopType.Weapon;
                LoadShop(ShopUIManager.type);
                break;

            case "Armor":
                ShopUIManager.type = ShopUIManager.ShopType.Armor;
                LoadShop(ShopUIManager.type);
                break;

            case "MiscWar":
                ShopUIManager.type = ShopUIManager.ShopType.MiscBattle; 
                LoadShop(ShopUIManager.type);
                break;
        }
    }

    /// <summary>
    /// Does not check WaitingForOperation itself, because WaitForOperation calls it after a
    /// successful action while the flag is still set.
    /// </summary>
    public void LoadShop(ShopUIManager.ShopType type)
    {
        WaitingForOperation = true;

        switch (type)
        {
            case (ShopUIManager.ShopType.Weapon):
                // Only the selected tab's inner image gets color_on; the other tabs only have
                // their sprite switched to button_off.
                this.transform.FindChild("ShopPanel").FindChild("Armor").GetComponent<Image>().sprite = button_off;
                this.transform.FindChild("ShopPanel").FindChild("MiscWar").GetComponent<Image>().sprite = button_off;
                this.transform.FindChild("ShopPanel").FindChild("Weapon").GetComponent<Image>().sprite = button_on;
                this.transform.FindChild("ShopPanel").FindChild("Weapon").GetChild(0).GetComponent<Image>().color = color_on;
                break;
            case (ShopUIManager.ShopType.Armor):
                this.transform.FindChild("ShopPanel").FindChild("Armor").GetComponent<Image>().sprite = button_on;
                this.transform.FindChild("ShopPanel").FindChild("Armor").GetChild(0).GetComponent<Image>().color = color_on;
                this.transform.FindChild("ShopPanel").FindChild("MiscWar").GetComponent<Image>().sprite = button_off;
                this.transform.FindChild("ShopPanel").FindChild("Weapon").GetComponent<Image>().sprite = button_off;
                break;
            case (ShopUIManager.ShopType.MiscBattle):
                this.transform.FindChild("ShopPanel").FindChild("Armor").GetComponent<Image>().sprite = button_off;
                this.transform.FindChild("ShopPanel").FindChild("MiscWar").GetComponent<Image>().sprite = button_on;
                this.transform.FindChild("ShopPanel").FindChild("MiscWar").GetChild(0).GetComponent<Image>().color = color_on;
                this.transform.FindChild("ShopPanel").FindChild("Weapon").GetComponent<Image>().sprite = button_off;
                break;
        }

        Log.Write(GlobalData.money.ToString());
        // The money label is refreshed here, so the local changes made by Buy and Sell appear on
        // the reload that follows an OK reply.
        this.transform.FindChild("GameMoney").FindChild("Amount").GetComponent<Text>().text = GlobalData.money.ToString();

        // чистка вендинга
        for (int i = 0; i < content.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same during
            // this loop and every old row is visited.
            Destroy(content.transform.GetChild(i).gameObject);
        }

        // Height restarts at zero; each row added by the coroutines grows it by 300, so the scroll
        // area fits all rows.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(1336, 0);

        // Each tab keeps its own packet field and buffer, so each coroutine parses the reply into
        // the packet it sent.
        switch (type)
        {
            case (ShopUIManager.ShopType.Weapon):
                Log.Write("Sending weapons packet");
                this.weaponPacket = new ShopWeaponPacket_06();
                this.weaponPacket.SendPacket();
                StartCoroutine(WeaponShop());
                break;
            case (ShopUIManager.ShopType.Armor):
                Log.Write("Sending armors packet");
                this.armorPacket = new ShopGetArmors_09();
                this.armorPacket.SendPacket();
                StartCoroutine(ArmorShop());
                break;
            case (ShopUIManager.ShopType.MiscBattle):
                Log.Write("Sending MiscWar packet");
                this.miscWarPacket = new ShopGetMiscWar_14();
                this.miscWarPacket.SendPacket();
                StartCoroutine(MiscWarShop());
                break;

        }

        // post actions
        if (currentTakeOff != null)
        {
            currentTakeOff();
            currentTakeOff = null;
        }
        else if (currentTakeOn != null && !string.IsNullOrEmpty(currentItemSlot))
        {
            currentTakeOn(currentItemSlot);
            currentTakeOn = null;
            currentItemSlot = null;
            currentItemSlot = null;
        }

    }

    IEnumerator MiscWarShop()
    {
        while (miscWarBuffer == string.Empty)
        {
            yield return new WaitForSeconds(0.5f);
        }

        this.miscWarPacket.reciveBuffer = miscWarBuffer;
        this.miscWarPacket.RecivePacket();

        // Reads every parsed array by index up to itemsCount, so each array is assumed to hold at
        // least that many entries.
        for (int i = 0; i < miscWarPacket.itemsCount; i++)
        {
            content.GetComponent<RectTransform>().sizeDelta += new Vector2(0, 300);
            GameObject item = Instantiate(miscWarItem);
            item.transform.SetParent(content.transform, false);
            // Rows stack downward 300 units apart, with the first centred 150 down. Row 0 sits at
            // -150, row 1 at -450 and row 2 at -750, and three rows give a height of 900.
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -150 - i * 300);


            AidItem lot = item.GetComponent<AidItem>();
            lot.ItemId = miscWarPacket.itemID[i];
            lot.itemName = miscWarPacket.itemName[i];
            lot.itemType = miscWarPacket.itemType[i];
            lot.itemCount = miscWarPacket.itemCount[i];
            lot.price = miscWarPacket.price[i];
            lot.priceDon = miscWarPacket.priceDon[i];
            lot.PrefabName = miscWarPacket.PrefabName[i];
            lot.IconName = miscWarPacket.IconName[i];
            lot.LvlNeed = miscWarPacket.LvlNeed[i];
            lot.Corporation = miscWarPacket.Corporation[i];
            lot.HealAmount = miscWarPacket.HpHealed[i];
            lot.redrawItem();
        }
        // The buffer is emptied only after all rows are built, and then the flag is released for
        // the next request.
        miscWarBuffer = string.Empty;
        WaitingForOperation = false;
    }

    /// <summary>
    /// Same flow as MiscWarShop, for armor rows. It also passes showArmor and the two stat
    /// add/amount pairs to each row.
    /// </summary>
    IEnumerator ArmorShop()
    {
        while (armorBuffer == string.Empty)
        {
            yield return new WaitForSeconds(0.5f);
        }

        this.armorPacket.reciveBuffer = armorBuffer;
        this.armorPacket.RecivePacket();

        for (int i = 0; i < armorPacket.itemsCount; i++)
        {
            content.GetComponent<RectTransform>().sizeDelta += new Vector2(0, 300);
            GameObject item = Instantiate(armorItem);
            item.transform.SetParent(content.transform, false);
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -150 - i * 300);


            ArmorShopItem lot = item.GetComponent<ArmorShopItem>();
            lot.showItem = ShopUIManager.showArmor;
            lot.ItemId = armorPacket.itemID[i];

            lot.itemStatus = armorPacket.itemStatus[i];
            lot.itemName = armorPacket.itemName[i];
            lot.itemType = armorPacket.itemType[i];
            lot.price = armorPacket.price[i];
            lot.priceDon = armorPacket.priceDon[i];
            lot.PrefabName = armorPacket.PrefabName[i];
            lot.IconName = armorPacket.IconName[i];

            lot.Stat_Add_1 = armorPacket.Stat_Add_1[i];
            lot.Stat_Amount_1 = armorPacket.Stat_Amount_1[i];
            lot.Stat_Add_2 = armorPacket.Stat_Add_2[i];
            lot.Stat_Amount_2 = armorPacket.Stat_Amount_2[i];
            lot.LvlNeed = armorPacket.LvlNeed[i];
            lot.Corporation = armorPacket.Corporation[i];
            lot.Armor = armorPacket.Armor[i];
            lot.redrawItem();
        }

        armorBuffer = string.Empty;
        WaitingForOperation = false;
    }

    /// <summary>
    /// Same flow as MiscWarShop, for weapon rows. It also passes showWeapon and the stat needs,
    /// damage range, fire rate, OD cost and range.
    /// </summary>
    IEnumerator WeaponShop()
    {
        while (weaponBuffer == string.Empty)
        {
            yield return new WaitForSeconds(0.5f);
        }

        this.weaponPacket.reciveBuffer = weaponBuffer;
        this.weaponPacket.RecivePacket();

        for (int i = 0; i < weaponPacket.itemsCount; i++)
        {
            content.GetComponent<RectTransform>().sizeDelta += new Vector2(0, 300);
            GameObject item = Instantiate(weaponItem);
            item.transform.SetParent(content.transform, false);
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -150 - i * 300);


            WeaponShopItem lot = item.GetComponent<WeaponShopItem>();
            lot.showItem = ShopUIManager.showWeapon;
            lot.ItemId = weaponPacket.itemID[i];
            lot.itemStatus = weaponPacket.itemStatus[i];
            lot.itemName = weaponPacket.itemName[i];
            lot.itemType = weaponPacket.itemType[i];
            lot.price = weaponPacket.price[i];
            lot.priceDon = weaponPacket.priceDon[i];
            lot.PrefabName = weaponPacket.PrefabName[i];
            lot.IconName = weaponPacket.IconName[i];
            lot.Stat_Need_1 = weaponPacket.Stat_Need_1[i];
            lot.Stat_Amount_1 = weaponPacket.Stat_Amount_1[i];
            lot.Stat_Need_2 = weaponPacket.Stat_Need_2[i];
            lot.Stat_Amount_2 = weaponPacket.Stat_Amount_2[i];
            lot.LvlNeed = weaponPacket.LvlNeed[i];
            lot.Corporation = weaponPacket.Corporation[i];
            lot.Damage_Min = weaponPacket.Damage_Min[i];
            lot.Damage_Max = weaponPacket.Damage_Max[i];
            lot.Fire_rate = weaponPacket.Fire_rate[i];
            lot.OD_to_use = weaponPacket.OD_to_use[i];
            lot.range = weaponPacket.range[i];
            lot.redrawItem();
        }
        weaponBuffer = string.Empty;
        WaitingForOperation = false;
    }
    
    /// <summary>
    /// Slots are cleared before the packet is sent. The unequip callback chosen there runs only
    /// when an OK reply reloads the tab.
    /// </summary>
    public void TakeOff(int itemID)
    {
        if (WaitingForOperation)
        {
            return;
        }

        WaitingForOperation = true;

        ClearSlots(itemID);

        this.shopActionPacket = new ShopActionPacket_07();
        this.shopActionPacket.itemID = itemID;
        this.shopActionPacket.action = "TakeOff";
        this.shopActionPacket.SendPacket();
        StartCoroutine(WaitForOperation());
    }

    /// <summary>
    /// Clears every equipped slot holding this id (for TakeOff and Sell).
    /// </summary>
    private void ClearSlots(int itemID)
    {
        // The checks are independent, so an id found in several slots clears all of them.
        // currentTakeOff keeps the last match: weapon slot 2 wins over slot 1, and slot 1 over
        // armor.
        if (GlobalData.armorSlot.itemId == itemID)
        {
            GlobalData.armorSlot.Clear();
            this.currentTakeOff = ShopUIManager.ArrmorTakeOff;
        }
        if (GlobalData.weaponSlot_1.itemId == itemID)
        {
            GlobalData.weaponSlot_1.Clear();
            this.currentTakeOff = ShopUIManager.WeaponSlot1TakeOff;
        }
        if (GlobalData.weaponSlot_2.itemId == itemID)
        {
            GlobalData.weaponSlot_2.Clear();
            this.currentTakeOff = ShopUIManager.WeaponSlot2TakeOff ;
        }
    }

    /// <summary>
    /// Stores the new slot in GlobalData before sending and queues its equip callback with the
    /// prefab name. Armor goes to armorSlot, Help_Weapon to weaponSlot_1 and Main_Weapon to
    /// weaponSlot_2. Any other type still sends the request, but assigns no slot and leaves
    /// currentTakeOn as it was.
    /// </summary>
    public void TakeOn(int itemID, GlobalData.ItemSlot itemSlot, string type)
    {
        if (WaitingForOperation)
        {
            return;
        }

        WaitingForOperation = true;
        this.currentItemSlot = itemSlot.ItemPrefabName;
        this.shopActionPacket = new ShopActionPacket_07();
        this.shopActionPacket.itemID = itemID;
        this.shopActionPacket.action = "TakeOn";

        switch (type)
        {
            case "Armor":
                GlobalData.armorSlot = itemSlot;
                this.currentTakeOn = ShopUIManager.ArrmorTakeOn;
                break;
            case "Help_Weapon":
                GlobalData.weaponSlot_1 = itemSlot;
                this.currentTakeOn = ShopUIManager.WeaponSlot1TakeOn;
                break;
            case "Main_Weapon":
                GlobalData.weaponSlot_2 = itemSlot;
                this.currentTakeOn = ShopUIManager.WeaponSlot2TakeOn;
                break;
        }
        this.shopActionPacket.SendPacket();
        StartCoroutine(WaitForOperation());
    }

    /// <summary>
    /// Sets WaitingForOperation before the money check. When money is short, MoneyBlank flashes the
    /// counter and releases the flag itself. Example: with money 100 and price 150, input is
    /// blocked for about 0.6 s and no packet is sent.
    /// </summary>
    public void Buy(int itemID, int price, GlobalData.ItemSlot itemSlot, string type)
    {
        if (WaitingForOperation)
        {
            return;
        }

        WaitingForOperation = true;

        if (GlobalData.money < price)
        {

            StartCoroutine(MoneyBlank());
            return;
        }

        this.currentItemSlot = itemSlot.ItemPrefabName;
        this.shopActionPacket = new ShopActionPacket_07();
        this.shopActionPacket.itemID = itemID;
        this.shopActionPacket.action = "Buy";

        switch (type)
        {
            case "Armor":
                GlobalData.armorSlot = itemSlot;
                this.currentTakeOn = ShopUIManager.ArrmorTakeOn;
                break;
            case "Help_Weapon":
                GlobalData.weaponSlot_1 = itemSlot;
                this.currentTakeOn = ShopUIManager.WeaponSlot1TakeOn;
                break;
            case "Main_Weapon":
                GlobalData.weaponSlot_2 = itemSlot;
                this.currentTakeOn = ShopUIManager.WeaponSlot2TakeOn;
                break;
            // MiscWar items fill aidSlot but queue no equip callback, so the reload only redraws
            // the list.
            case "MiscWar":
                GlobalData.aidSlot = itemSlot;
                break;
        }
        this.shopActionPacket.SendPacket();

        // Money is deducted as soon as the request is sent, before any reply. With money 500 and
        // price 200, the label shows 300 after the OK reload.
        GlobalData.money -= price;
        StartCoroutine(WaitForOperation());
    }

    /// <summary>
    /// Sells the item back: equipped slots holding this id are cleared as in TakeOff, and the
    /// price is credited locally right after sending, as Buy deducts it.
    /// </summary>
    public void Sell(int itemID, int price)
    {
        if (WaitingForOperation)
        {
            return;
        }

        WaitingForOperation = true;

        ClearSlots(itemID);

        this.shopActionPacket = new ShopActionPacket_07();
        this.shopActionPacket.itemID = itemID;
        this.shopActionPacket.action = "Sell";
        this.shopActionPacket.SendPacket();

        GlobalData.money += price;
        StartCoroutine(WaitForOperation());
    }

    /// <summary>
    /// Polls shopActionResult like the list coroutines and parses it into the last action packet.
    /// On OK it reloads the current tab, which also runs the pending callback. Any other result is
    /// only logged, and shopActionResult is emptied in both cases.
    /// </summary>
    IEnumerator WaitForOperation()
    {
        while (shopActionResult == string.Empty)
        {
            yield return new WaitForSeconds(0.5f);
        }
        this.shopActionPacket.reciveBuffer = shopActionResult;
        this.shopActionPacket.RecivePacket();
        if (this.shopActionPacket.result.Equals("OK"))
        {
            Log.Write("Asking for another shopList");
            LoadShop(ShopUIManager.type);
        }
        else
        {
            Log.Error("Shop operation failed. Result: " + this.shopActionPacket.result);
        }
        shopActionResult = string.Empty;

    }

    /// <summary>
    /// Toggles the money panel between its own color and red on each of three 0.2 s steps (red,
    /// normal, red). It then forces the original color back and releases the WaitingForOperation
    /// flag set by Buy.
    /// </summary>
    IEnumerator MoneyBlank()
    {
        Color baseColor = this.transform.FindChild("GameMoney").GetComponent<Image>().color;
        Color blankColor = new Color(255, 0, 0);

        for (int i = 0; i < 3; i++)
        {
            Color currColor = this.transform.FindChild("GameMoney").GetComponent<Image>().color;
            if (currColor == baseColor)
            {
                this.transform.FindChild("GameMoney").GetComponent<Image>().color = blankColor;
            }
            else
            {
                this.transform.FindChild("GameMoney").GetComponent<Image>().color = baseColor;
            }

            yield return new WaitForSeconds(0.2f);
        }
        this.transform.FindChild("GameMoney").GetComponent<Image>().color = baseColor;
        WaitingForOperation = false;

    }
}
