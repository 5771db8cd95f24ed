/*
 * Drives the inventory screen: it fills a scrolling list with the last played character's saved
 * items for the chosen group, shows each item's stats read from the balance tables, and handles
 * equip, upgrade and downgrade. It also starts either a story mission or a timed online PVP
 * search. LoadView must run first, because it binds every button handler and then opens the Info
 * group. After that, the group buttons and the equip and upgrade handlers rebuild the list through
 * LoadInventoryList, whose row click handler sets selectedItemModel for the other handlers. Once
 * the PVP search starts, Update keeps asking for players until SearchPlayersResult gets a usable
 * room and the view destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Linq;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using System;

/// <summary>
/// dispatcher, texts and networkCache are used here but not declared in this class, so they are
/// members inherited from BaseView.
/// </summary>
public class UIInventoryView : BaseView
{
    /// <summary>
    /// currentServer holds one of these values. none keeps Update idle, and the PVP branch of the
    /// select handler switches it to ServerGold, which starts the search loop.
    /// </summary>
    public enum Servers
    {
        none,
        ServerGold,
        ServerTest,
        end
    }



    // Публичные поля
    [Header("PVP")]
    [Space]

    public string testURL = "http://203.0.113.10/";
    /// <summary>
    /// goldURL is copied into WWWCommand.url at the moment the PVP search starts.
    /// </summary>
    public string goldURL = "http://203.0.113.20/";


    /// <summary>
    /// Caps how many different active item names can be equipped. Copies of the same name count
    /// once, as GetUniqueActiveItemsCount shows.
    /// </summary>
    public int MaxActiveItemsCount = 3;

    /// <summary>
    /// These models and services are filled by injection before LoadView runs; every handler below
    /// reads or writes them.
    /// </summary>
    [Inject]
    public CharacterBuildModel characterBuildModel { get; private set; }

    [Inject]
    public I_ItemManager itemManager { get; private set; }

    [Inject]
    public UIShopModel uiShopModel { get; private set; }

    [Inject]
    public ScreenMapModel screenMapModel { get; private set; }

    /// <summary>
    /// Runs only SettingScreen. The other coroutines run on this component through StartCoroutine
    /// or on CoroutineExecutor.instance.
    /// </summary>
    [Inject]
    public IExecutor courutineExexutor { get; private set; }

    /// <summary>
    /// LoadInventoryList overwrites this for every row it builds, so after a rebuild it points at
    /// the last row created. The upgrade paths use it to play the enchant end effect.
    /// </summary>
    private UIInventoryItemData selectedItemData;

    /// <summary>
    /// Adds a new EventTrigger component on every call, then puts the entry on the first
    /// EventTrigger that GetComponent returns. Repeated calls on one object therefore gather all
    /// their entries on that first component.
    /// </summary>
    private void AddEventTrigger(GameObject go, EventTriggerType triggerType, UnityAction action)
    {
        go.AddComponent<EventTrigger>();
        EventTrigger trigger = go.GetComponent<EventTrigger>();

        //create an event trigger
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = triggerType;

        // The pointer event data is dropped; the action runs with no arguments.
        entry.callback.AddListener((data) => { action(); });

        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Localization keys; each is resolved through texts or LocalizationManager at the point where
    /// a label is set.
    /// </summary>
    private const string UI_INVENTORY_KEY = "ui.inventory";
    private const string UI_BACK_KEY = "ui.back";
    private const string UI_SELECT_KEY = "ui.battle";
    private const string UI_SHOP_KEY = "ui.shop";
    private const string UI_DESCRIPTION_KEY = "ui.description";
    private const string UI_UPGRADE_KEY = "ui.upgrade";
    private const string UI_EQUIP_KEY = "ui.equip";
    private const string UI_BRIEFFING_KEY = "ui.briefing";

    private const string UI_UPGRADE_ITEM_NOW_KEY = "ui.updateitemnow";
    private const string UI_DEEQUIP_KEY = "ui.deequip";
    private const string UI_ACTIVATE_KEY = "ui.activate";
    private const string UI_DEACTIVATE_KEY = "ui.deactivate";

    // Добавлено для мобильной версии
    private const string UI_NO_ITEMS_KEY = "ui.noItems";

    /// <summary>
    /// Keys for the group titles that the matching group button writes into groupName.
    /// </summary>
    private const string UI_MAIN_WEAPPON_KEY = "ui.mainWeapon";
    private const string UI_PISTOLS_KEY = "ui.seconWeapon";
    private const string UI_ARMOR_KEY = "ui.armor";
    private const string UI_ACTIVE_ITEMS_KEY = "ui.activeItems";
    private const string UI_BOOSTERS_KEY = "ui.boosters";
    private const string UI_INFO_KEY = "ui.info";


    private const string CANT_FIND_PLAYERS_TITLE = "ui.pvp.cantfind.title";
    private const string CANT_FIND_PLAYERS_DESCRIPTION = "ui.pvp.cantfind.description";

    // Public/private полей с атрибутом [SerializeField]
    [SerializeField]
    public Text screenTitle;

    [SerializeField]
    public Text groupName;

    [SerializeField]
    public Text BackText;

    [SerializeField]
    public Text SelectText;

    // Добавлено для мобильной версии
    [SerializeField]
    public Text SelectSniningText;

    [SerializeField]
    public Text ShopText;

    [SerializeField]
    public Text InventoryName;

    [SerializeField]
    public Text damageCount;

    [SerializeField]
    public Text masterCount;

    [SerializeField]
    public Text armorCount;

    [SerializeField]
    public Text evasionCount;

    [SerializeField]
    public Text absorbationCount;

    [SerializeField]
    public Text descriptionTitle;

    [SerializeField]
    public Text inventoryDescription;

    [SerializeField]
    public Text upgrade;

    [SerializeField]
    public Text equip;

    [SerializeField]
    public Text iridiumCount;

    [SerializeField]
    public Text ecoinsCount;

    [SerializeField]
    public Text noItemsText;

    [SerializeField]
    public Text name;

    [SerializeField]
    public Text level;

    [SerializeField]
    public Image itemIcon;

    [SerializeField]
    public Image activeItemsGlow;

    [SerializeField]
    public Button Rifles;

    [SerializeField]
    public Button Pistols;

    [SerializeField]
    public Button Armor;

    // Добавлено для мобильной версии
    [SerializeField]
    public Button ActiveItems;

    [SerializeField]
    public Button boosters;

    [SerializeField]
    public Button info;

    [SerializeField]
    public Button back;

    [SerializeField]
    public Button select;

    // Добавлено для мобильной версии
    [SerializeField]
    public Image selectShining;

    [SerializeField]
    public Button Upgrade;

    [SerializeField]
    public Button Equip;

    [SerializeField]
    public Button Shop;

    [SerializeField]
    public Button plus;

    /// <summary>
    /// Tab sprites: DisableAllGroupButtons puts the disabled sprite on every tab, then the clicked
    /// tab gets the enabled one.
    /// </summary>
    [SerializeField]
    public Sprite disableGroupsSprite;

    [SerializeField]
    public Sprite enableGrooupSprite;

    /// <summary>
    /// Row sprites: DisableAllButtons gives every row notActiveButton, then the clicked row gets
    /// ActiveButton.
    /// </summary>
    [SerializeField]
    public Sprite notActiveButton;

    [SerializeField]
    public Sprite ActiveButton;

    /// <summary>
    /// BlinkStartButton sets StartnotActiveSprite on the select button once blinking stops.
    /// </summary>
    [SerializeField]
    public Sprite StartActievSprite;

    [SerializeField]
    public Sprite StartnotActiveSprite;

    /// <summary>
    /// Each inventory row or tile is a direct child here, and a child's index is what
    /// lastEquipedIndex refers to. LoadInventoryList recomputes its height after each rebuild.
    /// </summary>
    [SerializeField]
    public GameObject contentForItems;

    /// <summary>
    /// inventoryItem is the full-width row prefab used for weapons, armor and boosters;
    /// inventoryItemActive is the square tile used for active items.
    /// </summary>
    [SerializeField]
    public GameObject inventoryItem;

    [SerializeField]
    public GameObject inventoryItemActive;

    [SerializeField]
    public GameObject descriptionPanel;

    [SerializeField]
    public GameObject briefingPanel;

    [SerializeField]
    public GameObject activeItemsCount;

    [SerializeField]
    public GameObject prevMissionDescription;

    [SerializeField]
    public GameObject damagePanel;

    [SerializeField]
    public GameObject masteryPanel;

    [SerializeField]
    public GameObject armorPanel;

    [SerializeField]
    public GameObject evasionPanel;

    [SerializeField]
    public GameObject absorbationPanel;

    [SerializeField]
    public GameObject IteminfoPanel;

    [SerializeField]
    public GameObject weaponAttention;

    [SerializeField]
    public GameObject armorAttention;

    /// <summary>
    /// Toggled between the normal and big layouts below, depending on whether the Upgrade button
    /// stays visible for the selected item.
    /// </summary>
    [SerializeField]
    public RectTransform itemDescriptionPanel;

    /// <summary>
    /// The icon frame is moved to the first position for boosters and active items and to the
    /// second for weapons, pistols and armor.
    /// </summary>
    [SerializeField]
    public Vector2 boosters_and_activeItem_icon_localPosition;

    [SerializeField]
    public Vector2 weappon_pistol_armor_icon_localPosition;

    // Private-поля
    private Vector2 startPos = new Vector2(0, -55);
    private int offset = 20;
    private int offsetAnimation = 20;
    /// <summary>
    /// New rows spawn this many units below their final place, and AnimateItems slides them up.
    /// </summary>
    private int startOffsetAnimation = 600;

    // Умолчательные значения AnchorPosition и SizeDelta для описания предмета
    private Vector2 item_description_normal_AnchorPosition = new Vector2(4, -203);
    private Vector2 item_description_normal_Delta_Size = new Vector2(-32, 231);
    private Vector2 item_description_big_AnchorPosition = new Vector2(4, -257);
    private Vector2 item_description_big_Delta_Size = new Vector2(-32, 340);

    /// <summary>
    /// Rifles and Pistols both filter weappons items and are told apart by the prefab's
    /// WeaponSlotType. Info shows the mission briefing instead of items.
    /// </summary>
    public enum InventoryGroup
    {
        Rifles,
        Pistols,
        Armor,
        ActiveItems,
        Boosters,
        Info
    }

    /// <summary>
    /// Defaults to Rifles, the first member. Each group handler returns early when its group is
    /// already current, so a second click does not rebuild the list.
    /// </summary>
    private InventoryGroup currentGroup;
    /// <summary>
    /// Set only by a row's click handler. The Equip, Upgrade and DownGrade handlers read it and
    /// expect some row to have been clicked first.
    /// </summary>
    private CharacterItemModel selectedItemModel;
    /// <summary>
    /// Index of the child that LoadInventoryList reselects after a rebuild. Group buttons reset it
    /// to 0, and SelectSlotByName sets it to the matching row.
    /// </summary>
    private int lastEquipedIndex = 0;
    /// <summary>
    /// The Equip handler clears this so the next rebuild snaps rows into place; AnimateItems sets
    /// it back to true after that single use.
    /// </summary>
    private bool needAnimation = true;
    /// <summary>
    /// True while AnimateItems is running; StopItemsAnimation clears it before the list is
    /// destroyed.
    /// </summary>
    private bool itemsAnimation = false;
    /// <summary>
    /// Set after an equip change so that RemoveView dispatches one save when the screen closes.
    /// </summary>
    private bool needSave;
    /// <summary>
    /// Mirrors the "ActiveItemFadeInventory" PlayerPrefs flag that controls the glow on the active
    /// items tab.
    /// </summary>
    private bool needActiveItemsGroupFading = false;

    // Добавлено для мобильной версии
    private bool dontBlinkg = false;


    public Button DeleteSave;
    public GameObject search;
    /// <summary>
    /// Stays none until a PVP search starts. While it is none, Update returns at once.
    /// </summary>
    public Servers currentServer = Servers.none;


    /// <summary>
    /// wait is true while a search request is outstanding, and SearchPlayersResult clears it.
    /// timetowaitPlayer counts seconds since the search started or since the last switch to bot
    /// mode.
    /// </summary>
    private bool wait = false;
    private float timetowaitPlayer = 0;

    [Space]
    [SerializeField]
    public GameObject DebugPanel;

    // Публичные Unity-поля
    public Button DownGradeWeappon;

    /// <summary>
    /// When it is not null and not empty, its text is parsed as the character level before leaving
    /// the screen or loading a mission.
    /// </summary>
    public InputField CharLevel;

    // Методы

    // Публичные методы

    public void LoadView()
    {
        Log.Write("UICreateCharacter loaded view");


        // Pushes this screen's show event so the back handler can pop it and return to whatever
        // lies below it.
        screenMapModel.screenMapStack.Push(EventGlobal.E_UIInventoryShow);

        // The border screen is shown at once; the background changes wait one frame inside
        // SettingScreen.
        DebugPanel.SetActive(false);

        dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);

        courutineExexutor.Execute(SettingScreen());

        weaponAttention.SetActive(false);
        armorAttention.SetActive(false);

        // Labels are localized at every load, so a language change takes effect the next time the
        // screen opens.
        screenTitle.text = texts.GetLocalizationText(UI_INVENTORY_KEY);
        BackText.text = texts.GetLocalizationText(UI_BACK_KEY);
        SelectText.text = texts.GetLocalizationText(UI_SELECT_KEY);

        // Добавлено для мобильной версии
        SelectSniningText.text = SelectText.text;

        ShopText.text = texts.GetLocalizationText(UI_SHOP_KEY);
        descriptionTitle.text = texts.GetLocalizationText(UI_DESCRIPTION_KEY);
        upgrade.text = texts.GetLocalizationText(UI_UPGRADE_KEY);
        equip.text = texts.GetLocalizationText(UI_EQUIP_KEY);

        iridiumCount.text = characterBuildModel.iridium.ToString();
        // iridium comes from the character model, while ecoins come from the saved user record,
        // because that currency belongs to the user rather than the character.
        ecoinsCount.text = SaveLoadDelete._user.money.ToString();

        name.text = characterBuildModel.characterName;
        level.text = texts.GetLocalizationText("ui.level") + ": " + characterBuildModel.lvl;

        // Places and turns the 3D character preview that E_CreateCharacterInUI creates at the end
        // of this method.
        characterBuildModel.characterPosition = new Vector3(0.0f, -2.7f, -7.71f);
        characterBuildModel.rotation = new Vector3(0, 180f, 0);

        // Две строки добавлены для мобильной версии
        GetComponent<Canvas>().worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
        GetComponent<Canvas>().planeDistance = 0.5f;

        // Clearing every button's listeners before adding new ones keeps a second LoadView from
        // stacking duplicate handlers. DeleteSave is not cleared.
        Rifles.onClick.RemoveAllListeners();
        Pistols.onClick.RemoveAllListeners();
        Armor.onClick.RemoveAllListeners();

        // Добавлено для мобильной версии
        ActiveItems.onClick.RemoveAllListeners();

        boosters.onClick.RemoveAllListeners();
        info.onClick.RemoveAllListeners();
        back.onClick.RemoveAllListeners();
        select.onClick.RemoveAllListeners();
        Upgrade.onClick.RemoveAllListeners();
        Equip.onClick.RemoveAllListeners();
        Shop.onClick.RemoveAllListeners();
        plus.onClick.RemoveAllListeners();
        DownGradeWeappon.onClick.RemoveAllListeners();

        // The plus button leaves for the shop, removes the preview character, and opens the ecoins
        // tab one frame later.
        plus.onClick.AddListener(delegate ()
         {
             dispatcher.Dispatch(EventGlobal.E_UIInventoryHide);
             dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
             dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, characterBuildModel);

             CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
         }
        );
        // Resets the selected item's enchant level to zero. The list is rebuilt so the row's
        // enchant pips redraw, then the same item is reselected by name and progress is saved.
        DownGradeWeappon.onClick.AddListener(delegate ()
        {
            SFXManager.PlaySFX("UIpressNeutral");

            selectedItemModel.EnchantLvl = 0;
            LoadInventoryList();
            SelectSlotByName(selectedItemModel.systemName);
            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
        });


        // Each group handler follows the same order: reset the tabs, highlight its own tab, set
        // currentGroup, choose which stat panels show, then rebuild the list. currentGroup must be
        // set before LoadInventoryList, because that method filters by it.
        Rifles.onClick.AddListener(delegate ()
        {
            if (currentGroup == InventoryGroup.Rifles)
            {
                return;
            }

            SFXManager.PlaySFX("UIpressNeutral");

            // Resetting to 0 makes the rebuild select the first row of the new group.
            lastEquipedIndex = 0;
            DisableAllGroupButtons();
            Rifles.GetComponent<Image>().sprite = enableGrooupSprite;
            Rifles.transform.GetChild(0).GetComponent<Image>().color = Color.black;
            currentGroup = InventoryGroup.Rifles;
            descriptionPanel.SetActive(true);

            // Moves the icon frame to the weapon, pistol and armor position.
            if (itemIcon.transform.parent.GetComponent<RectTransform>() != null)
            {
                itemIcon.transform.parent.GetComponent<RectTransform>().anchoredPosition = weappon_pistol_armor_icon_localPosition;
            }

            // Rifles show damage and mastery; the armor stat panels are hidden.
            activeItemsCount.SetActive(false);
            damagePanel.SetActive(true);
            masteryPanel.SetActive(true);
            armorPanel.SetActive(false);
            evasionPanel.SetActive(false);
            absorbationPanel.SetActive(false);
            groupName.text = texts.GetLocalizationText(UI_MAIN_WEAPPON_KEY);
            LoadInventoryList();
            // Tells the tutorial system the inventory step was reached; the Pistols tab sends the
            // same event.
            MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialInventory, new UITutorialModel("TutorialInventory", 14));

            weaponAttention.SetActive(false);
            // Opening rifles clears the weapons-upgraded markers, and the 0.5 second poll then
            // stops lighting the weapon attention icon for them.
            RemoveAllUpgradeddItemFromUpgradedlist(CharacterItemModel.ItemType.weappons);

        });
        Pistols.onClick.AddListener(delegate ()
        {
            if (currentGroup == InventoryGroup.Pistols)
            {
                return;
            }

            SFXManager.PlaySFX("UIpressNeutral");

            lastEquipedIndex = 0;
            DisableAllGroupButtons();
            Pistols.GetComponent<Image>().sprite = enableGrooupSprite;
            Pistols.transform.GetChild(0).GetComponent<Image>().color = Color.black;
            currentGroup = InventoryGroup.Pistols;
            descriptionPanel.SetActive(true);

            if (itemIcon.transform.parent.GetComponent<RectTransform>() != null)
            {
                itemIcon.transform.parent.GetComponent<RectTransform>().anchoredPosition = weappon_pistol_armor_icon_localPosition;
            }

            activeItemsCount.SetActive(false);
            // Pistols show damage only.
            damagePanel.SetActive(true);
            masteryPanel.SetActive(false);
            armorPanel.SetActive(false);
            evasionPanel.SetActive(false);
            absorbationPanel.SetActive(false);

            groupName.text = texts.GetLocalizationText(UI_PISTOLS_KEY);
            LoadInventoryList();
            MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialInventory, new UITutorialModel("TutorialInventory", 14));
        });
        Armor.onClick.AddListener(delegate ()
        {
            if (currentGroup == InventoryGroup.Armor)
            {
                return;
            }

            SFXManager.PlaySFX("UIpressNeutral");

            lastEquipedIndex = 0;
            DisableAllGroupButtons();
            Armor.GetComponent<Image>().sprite = enableGrooupSprite;
            Armor.transform.GetChild(0).GetComponent<Image>().color = Color.black;
            currentGroup = InventoryGroup.Armor;
            descriptionPanel.SetActive(true);

            if (itemIcon.transform.parent.GetComponent<RectTransform>() != null)
            {
                itemIcon.transform.parent.GetComponent<RectTransform>().anchoredPosition = weappon_pistol_armor_icon_localPosition;
            }

            activeItemsCount.SetActive(false);
            // Armor shows mastery, armor, evasion and absorbation. The row click handler may hide
            // any of them whose value is 0.
            damagePanel.SetActive(false);
            masteryPanel.SetActive(true);
            armorPanel.SetActive(true);
            evasionPanel.SetActive(true);
            absorbationPanel.SetActive(true);
            groupName.text = texts.GetLocalizationText(UI_ARMOR_KEY);
            LoadInventoryList();

            armorAttention.SetActive(false);
            RemoveAllUpgradeddItemFromUpgradedlist(CharacterItemModel.ItemType.armor);


        });

        // Добавлено для мобильной версии
        ActiveItems.onClick.AddListener(delegate ()
        {
            // Besides the usual tab switch, opening active items turns off the tab glow for good
            // by writing 0 to its PlayerPrefs flag.
            if (currentGroup == InventoryGroup.ActiveItems)
            {
                return;
            }

            //Гасим свечение на группе активок
            needActiveItemsGroupFading = false;
            activeItemsGlow.gameObject.SetActive(false);
            PlayerPrefs.SetInt("ActiveItemFadeInventory", 0);
            PlayerPrefs.Save();


            SFXManager.PlaySFX("UIpressNeutral");

            lastEquipedIndex = 0;
            DisableAllGroupButtons();
            ActiveItems.GetComponent<Image>().sprite = enableGrooupSprite;
            ActiveItems.transform.GetChild(0).GetComponent<Image>().color = Color.black;
            currentGroup = InventoryGroup.ActiveItems;
            descriptionPanel.SetActive(true);

            if (itemIcon.transform.parent.GetComponent<RectTransform>() != null)
            {
                itemIcon.transform.parent.GetComponent<RectTransform>().anchoredPosition = boosters_and_activeItem_icon_localPosition;
            }

            activeItemsCount.SetActive(true);
            // Shows distinct equipped names against the cap. For example, activeItems [grenade,
            // grenade, medkit] with a cap of 3 shows "2/3".
            activeItemsCount.GetComponent<Text>().text = GetUniqueActiveItemsCount().ToString() + "/" + MaxActiveItemsCount.ToString();
            damagePanel.SetActive(false);
            masteryPanel.SetActive(false);
            armorPanel.SetActive(false);
            evasionPanel.SetActive(false);
            absorbationPanel.SetActive(false);
            groupName.text = texts.GetLocalizationText(UI_ACTIVE_ITEMS_KEY);
            LoadInventoryList();
        });

        boosters.onClick.AddListener(delegate ()
        {
            if (currentGroup == InventoryGroup.Boosters)
            {
                return;
            }

            SFXManager.PlaySFX("UIpressNeutral");

            lastEquipedIndex = 0;
            DisableAllGroupButtons();
            boosters.GetComponent<Image>().sprite = enableGrooupSprite;
            boosters.transform.GetChild(0).GetComponent<Image>().color = Color.black;
            currentGroup = InventoryGroup.Boosters;
            descriptionPanel.SetActive(true);

            if (itemIcon.transform.parent.GetComponent<RectTransform>() != null)
            {
                itemIcon.transform.parent.GetComponent<RectTransform>().anchoredPosition = boosters_and_activeItem_icon_localPosition;
            }

            activeItemsCount.SetActive(false);
            damagePanel.SetActive(false);
            masteryPanel.SetActive(false);
            armorPanel.SetActive(false);
            evasionPanel.SetActive(false);
            absorbationPanel.SetActive(false);
            groupName.text = texts.GetLocalizationText(UI_BOOSTERS_KEY);
            LoadInventoryList();
        });
        // Info empties the item list and, outside PVP, puts a single briefing text into the same
        // content panel. descriptionPanel stays hidden because DisableAllGroupButtons turned it
        // off.
        info.onClick.AddListener(delegate ()
        {
            if (currentGroup == InventoryGroup.Info)
            {
                return;
            }

            SFXManager.PlaySFX("UIpressNeutral");

            lastEquipedIndex = 0;
            DisableAllGroupButtons();
            info.GetComponent<Image>().sprite = enableGrooupSprite;
            info.transform.GetChild(0).GetComponent<Image>().color = Color.black;
            currentGroup = InventoryGroup.Info;
            ClearInventoryList();
            groupName.text = texts.GetLocalizationText(UI_INFO_KEY);


            // Добавлено для мобильной версии
            activeItemsCount.SetActive(false);



            if (characterBuildModel.isPVP == false)
            {
                GameObject mbriefin = Instantiate(prevMissionDescription);
                mbriefin.GetComponent<RectTransform>().SetParent(contentForItems.transform, false);

                // The briefing key is built from the mission to load; chapter 2, mission 3 gives
                // "ui.briefing.Chapter2.Mission3.inf".
                mbriefin.GetComponent<Text>().text = texts.GetLocalizationText("ui.briefing.Chapter" + characterBuildModel.chapterToLoad + ".Mission" + characterBuildModel.missionToLoad + ".inf");
                briefingPanel.SetActive(true);
                briefingPanel.transform.GetChild(0).GetComponent<Text>().text = texts.GetLocalizationText(UI_BRIEFFING_KEY);
            }
            else
            {
                // In PVP there is no briefing, so the panel is hidden and its title cleared.
                briefingPanel.SetActive(false);
                briefingPanel.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            }
        });
        // Leaves the screen by going back one entry in the screen stack.
        back.onClick.AddListener(delegate ()
        {
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_UIInventoryHide);
            // The first Pop removes this screen's own entry. The second Pop removes the screen
            // below, whose show event is dispatched to open it again. A stack ending [..., E_X,
            // E_UIInventoryShow] dispatches E_X.
            screenMapModel.screenMapStack.Pop();
            dispatcher.Dispatch(screenMapModel.screenMapStack.Pop());
            dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, characterBuildModel);

            // Drops its own listener so a second tap during the hide cannot pop the stack again.
            back.onClick.RemoveAllListeners();

            if (CharLevel != null && CharLevel.text != string.Empty)
            {
                characterBuildModel.lvl = int.Parse(CharLevel.text);
            }
        }
        );
        // PVP starts the online search; otherwise a mission loads, sometimes after a boosters
        // popup.
        select.onClick.AddListener(delegate ()
        {
            if (characterBuildModel.isPVP == true)
            {
                // With no network reachability, PVP only shows a warning popup, and that popup's
                // button hides it.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    PopUpModel popupModel = new PopUpModel(PopUpModel.PopUpType.PopUpWarning,
                                                           texts.GetLocalizationText("ui.nointernet.title"),
                                                           texts.GetLocalizationText("ui.pvp.noinetnet.description"), delegate (PopUpReturnModel Result)
                                                           {

                                                               dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                                                           });

                    dispatcher.Dispatch((EventGlobal.E_UIPopUpShow), popupModel);
                }
                else
                {
                    // Loops over an array copy so that Remove on activeBoosters does not change
                    // the sequence being looped. These two booster names are taken off before a
                    // PVP match.
                    string[] temp = characterBuildModel.activeBoosters.ToArray();
                    for (int i = 0; i < temp.Length; i++)
                    {
                        Log.Write(temp[i] + " is boosT");

                        if (temp[i] == "buster_action_points" || temp[i] == "buster_rating")
                        {
                            characterBuildModel.activeBoosters.Remove(temp[i]);
                            Log.Write("REMOVED :" + temp[i], "color=red", "size=20");

                        }
                    }
                    // Writes the character model back into the saved user record before saving, so
                    // the booster removal is persisted.
                    SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(characterBuildModel);

                    dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                    currentServer = Servers.ServerGold;
                    WWWCommand.url = goldURL;

                    // Resets the per-session network fields for the chosen server; see
                    // ChengeServer.
                    ChengeServer();
                    // Disables select and shows the search indicator. From the next frame, Update
                    // sees currentServer set and starts sending search requests.
                    select.interactable = false;
                    search.SetActive(true);
                }
            }
            else
            {
                // The boosters offer appears from chapter 2 onward, for chapter 1 missions after
                // 2, or for any daily mission, and only when a video is reported available.
                // Otherwise the mission loads straight away.
                if (characterBuildModel.chapterToLoad > 1)
                {
                    if (AdColonyTest.GetIsVideoAwailable())
                    {
                        AnalyticManager.ReportEvent("ad_button_click", "ads_character");

                        // Stops the start button blinking while the popup is open.
                        dontBlinkg = true;//Гасим блик
                        // LoadMission runs from the popup's callback, so the mission loads only
                        // after the popup finishes.
                        UIBoostersPopupModel uiboostersPopupModel = new UIBoostersPopupModel(() =>
                        {
                            LoadMission();
                        });
                        dispatcher.Dispatch(EventGlobal.E_UIShowBoosters, uiboostersPopupModel);
                    }
                    else
                    {
                        LoadMission();
                    }
                }
                else if (characterBuildModel.missionToLoad > 2)
                {
                    if (AdColonyTest.GetIsVideoAwailable())
                    {
                        AnalyticManager.ReportEvent("ad_button_click", "ads_character");

                        dontBlinkg = true;//Гасим блик
                        UIBoostersPopupModel uiboostersPopupModel = new UIBoostersPopupModel(() =>
                        {
                            LoadMission();
                        });
                        dispatcher.Dispatch(EventGlobal.E_UIShowBoosters, uiboostersPopupModel);
                    }
                    else
                    {
                        LoadMission();
                    }
                }
                else if (characterBuildModel.dailyToLoad != string.Empty)
                {
                    if (AdColonyTest.GetIsVideoAwailable())
                    {
                        AnalyticManager.ReportEvent("ad_button_click", "ads_character");

                        dontBlinkg = true;//Гасим блик
                        UIBoostersPopupModel uiboostersPopupModel = new UIBoostersPopupModel(() =>
                        {
                            LoadMission();
                        });
                        dispatcher.Dispatch(EventGlobal.E_UIShowBoosters, uiboostersPopupModel);
                    }
                    else
                    {
                        LoadMission();
                    }
                }

                else
                {
                    // Chapter 1, missions 1 and 2, with no daily set, load directly with no popup.
                    LoadMission();
                }
            }
        }
        );
        // An item already in the timed upgrade list can be finished at once for ecoins; any other
        // item starts a new upgrade that costs iridium.
        Upgrade.onClick.AddListener(delegate ()
        {
            SFXManager.PlaySFX("UIpressNeutral");

            // Matches by systemName against the keys of item_in_upgrade.
            bool someItemInUpgrade = false;
            foreach (SaveObjectStringString updateItem in characterBuildModel.item_in_upgrade)
            {
                if (updateItem.key == selectedItemModel.systemName)
                {
                    someItemInUpgrade = true;
                    break;
                }
            }

            // The ecoin price depends on the remaining seconds. If seconds is 0 or less, the price
            // stays 0.
            if (someItemInUpgrade) // грейдим за еКоины
            {
                selectedItemModel.inUpgrade = someItemInUpgrade;
                int someEcoins = 100;
                int seconds = selectedItemModel.secondsToUpdate;
                int priceEcoins = 0;

                // The price rises in tiers with the remaining time: up to a minute costs 1, then
                // three linear bands up to an hour, up to a day, and beyond. The result is then
                // multiplied by 10.
                if (seconds > 0)
                {


                    if (seconds == 0)
                    {
                        priceEcoins = 0;
                    }
                    else if (seconds <= 60)
                    {
                        priceEcoins = 1;
                    }
                    else if (seconds <= (1 * 60 * 60))
                    {
                        // Example: 1800 seconds left gives (int)(0.0053672316 * 1200) + 1 = 6 + 1
                        // = 7, so 70 ecoins after the multiply.
                        priceEcoins = (int)(0.0053672316f * (seconds - 10 * 60)) + 1;
                    }
                    else if (seconds <= (1 * 24 * 60 * 60))
                    {
                        // Example: 7200 seconds left gives (int)(0.0028985508 * 3600) + 20 = 10 +
                        // 20 = 30, so 300 ecoins.
                        priceEcoins = (int)(0.0028985508f * (seconds - 60 * 60)) + 20;
                    }
                    else
                    {
                        // Example: 172800 seconds (two days) gives (int)(0.0014274692 * 86400) +
                        // 260 = 123 + 260 = 383, so 3830 ecoins.
                        priceEcoins = (int)(0.0014274692f * (seconds - 24 * 60 * 60)) + 260;
                    }

                    Log.Write("Clear eCoins price to restore " + seconds + " seconds is :" + priceEcoins + " and x10 " + (priceEcoins * 10));
                    priceEcoins *= 10;
                }
                // Replaces the starting value of 100, so the popup shows the computed price, 0
                // when no time remains.
                someEcoins = priceEcoins;

                // The localized text is a format string: argument 0 is the price with " Ecoins"
                // appended, argument 1 is the bare number.
                PopUpModel deletePopUp = new PopUpModel(PopUpModel.PopUpType.PopUpYesNo,
                                                       LocalizationManager.instance.GetLocalizationText(UI_UPGRADE_KEY),
                                                       string.Format(LocalizationManager.instance.GetLocalizationText(UI_UPGRADE_ITEM_NOW_KEY), someEcoins + " Ecoins", someEcoins), delegate (PopUpReturnModel Result)
                                                       {
                                                           if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                                                           {
                                                               // Yes with enough money pays and zeroes the timer.
                                                               // Yes without enough money sends the player to the
                                                               // shop's ecoins tab. In both cases, and on No, the
                                                               // popup is hidden afterwards.
                                                               if (SaveLoadDelete._user.money >= someEcoins)
                                                               {
                                                                   SaveLoadDelete._user.money -= someEcoins;
                                                                   ecoinsCount.text = SaveLoadDelete._user.money.ToString();

                                                                   // A zero timer also ends the
                                                                   // CheckIsItemFinishUpgraded loop started below.
                                                                   selectedItemModel.secondsToUpdate = 0;


                                                                   this.StartCoroutine(WaitForEnchantEndVFX());
                                                               }
                                                               else
                                                               {
                                                                   // Not enough ecoins: the preview is removed and the
                                                                   // shop opens on its ecoins tab one frame later.
                                                                   dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, characterBuildModel);
                                                                   dispatcher.Dispatch(EventGlobal.E_UIInventoryHide);
                                                                   dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);

                                                                   CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
                                                               }

                                                           }
                                                           // else PopUpReturn.PopUpPressNo - nothing to do
                                                           dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                                                       });

                dispatcher.Dispatch((EventGlobal.E_UIPopUpShow), deletePopUp);


                // Closes the popup by itself if the timer reaches zero while it is still open. The
                // check runs every 0.1 seconds.
                this.StartCoroutine(CheckIsItemFinishUpgraded(selectedItemModel, EventGlobal.E_UIPopUpHide));
            }
            else //грейдим за иридий
            {
                // The cost key uses grade plus current enchant level; grade 2 at enchant 1 reads
                // "EnchnatGrade_3.Iridium". A missing key gives 1 for both iridium and seconds.
                selectedItemModel.iridiumToUpdate = BalanceManager.Instance.GetI("EnchnatGrade_" + (selectedItemModel.grade + selectedItemModel.EnchantLvl) + ".Iridium", 1);
                selectedItemModel.secondsToUpdate = BalanceManager.Instance.GetI("EnchnatGrade_" + (selectedItemModel.grade + selectedItemModel.EnchantLvl) + ".Seconds", 1);

                Log.Write("iridiumToUpdate" + selectedItemModel.iridiumToUpdate);
                Log.Write("secondsToUpdate" + selectedItemModel.secondsToUpdate);

                // The upgrade popup gets two callbacks. The first refreshes the currency labels
                // and saves. The second also raises the enchant level, reselects and rebuilds the
                // list, and plays the end effect.
                ItemTransferModel itemTransferModel = new ItemTransferModel(selectedItemModel, (() =>
                {
                    iridiumCount.text = characterBuildModel.iridium.ToString();
                    ecoinsCount.text = SaveLoadDelete._user.money.ToString();

                    SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(characterBuildModel);
                    dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                }), () =>
                     {
                         selectedItemModel.EnchantLvl++;

                         // SelectSlotByName runs before the rebuild so that lastEquipedIndex
                         // points at this item's row, and the rebuilt list reselects it.
                         SelectSlotByName(selectedItemModel.systemName);
                         LoadInventoryList();
                         iridiumCount.text = characterBuildModel.iridium.ToString();
                         ecoinsCount.text = SaveLoadDelete._user.money.ToString();

                         SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(characterBuildModel);
                         dispatcher.Dispatch(EventGlobal.E_SaveProgress);

                         // selectedItemData is the last row built by the rebuild, not necessarily
                         // the upgraded item's row.
                         if (selectedItemData != null)
                         {
                             selectedItemData.ShowEnchantEndFX();
                         }
                     });

                dispatcher.Dispatch(EventGlobal.E_UIShowItemUpgradePopup, itemTransferModel);
            }
        });
        // Equips or toggles the selected item by its type, then refreshes the preview and the
        // list. The save itself is deferred to RemoveView.
        Equip.onClick.AddListener(delegate ()
        {
            // equip is the button's Text label, disabled while the handler runs and enabled again
            // at its end.
            equip.enabled = false;
            SFXManager.PlaySFX("UIpressNeutral");

            // A Primary weapon prefab goes into weaponName_2 and any other slot type into
            // weaponName_1.
            if (selectedItemModel.item_type == CharacterItemModel.ItemType.weappons)
            {
                if (itemManager.getWeaponPrefab(selectedItemModel.itemPrefabName).GetComponent<Weapons>().WeaponSlotType == Weapons.WeaponType.Primary)
                {
                    characterBuildModel.weaponName_2 = selectedItemModel.systemName;
                }
                else
                {
                    characterBuildModel.weaponName_1 = selectedItemModel.systemName;
                }
            }
            if (selectedItemModel.item_type == CharacterItemModel.ItemType.armor)
            {
                characterBuildModel.armorName = selectedItemModel.systemName;
            }
            if (selectedItemModel.item_type == CharacterItemModel.ItemType.activeItem)
            {
                Log.Write("Selected to equip:" + selectedItemModel.itemPrefabName);
                // Active items toggle. Equipping adds one name entry per owned copy; unequipping
                // removes every entry with that name.
                if (characterBuildModel.activeItems.Contains(selectedItemModel.itemPrefabName))
                {
                    while (characterBuildModel.activeItems.Contains(selectedItemModel.itemPrefabName))
                    {
                        characterBuildModel.activeItems.Remove(selectedItemModel.itemPrefabName);
                    }
                    activeItemsCount.GetComponent<Text>().text = GetUniqueActiveItemsCount().ToString() + "/" + MaxActiveItemsCount.ToString();
                }
                else if (GetUniqueActiveItemsCount() < MaxActiveItemsCount)
                {
                    // Example: items_count 3 adds three identical entries, which raises the
                    // distinct count by one. Once the distinct count reaches MaxActiveItemsCount,
                    // a new name is not added.
                    for (int i = 0; i < selectedItemModel.items_count; i++)
                    {
                        characterBuildModel.activeItems.Add(selectedItemModel.itemPrefabName);
                    }
                    activeItemsCount.GetComponent<Text>().text = GetUniqueActiveItemsCount().ToString() + "/" + MaxActiveItemsCount.ToString();
                }
            }
            // Boosters toggle by systemName, one entry each.
            if (selectedItemModel.item_type == CharacterItemModel.ItemType.boosters)
            {
                if (characterBuildModel.activeBoosters.Contains(selectedItemModel.systemName))
                {
                    characterBuildModel.activeBoosters.Remove(selectedItemModel.systemName);
                }
                else
                {
                    characterBuildModel.activeBoosters.Add(selectedItemModel.systemName);
                }
            }

            // Rebuilds the 3D preview so it shows the new weapon or armor.
            dispatcher.Dispatch(EventGlobal.E_UpdateCharacterInUI, characterBuildModel);
            // Runs before the rebuild only to record lastEquipedIndex, so the rebuilt list
            // reselects the same item and its Equip label and state refresh.
            SelectSlotByName(selectedItemModel.systemName);
            // The rebuild after an equip snaps rows into place instead of sliding them in again.
            needAnimation = false;
            LoadInventoryList();
            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(characterBuildModel);
            // Only the in-memory user record is updated here; the disk save waits for RemoveView.
            needSave = true;

            equip.enabled = true;
        }
        );
        // Opens the shop and records the inventory as the screen to return to.
        Shop.onClick.AddListener(delegate ()
        {
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_UIInventoryHide);
            dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
            dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, characterBuildModel);
            Shop.onClick.RemoveAllListeners();

            uiShopModel._lastScreenState = UIShopModel.LastScreenState.Inventory;
        }
        );


        // Not cleared at the top of LoadView, unlike the other buttons.
        DeleteSave.onClick.AddListener(delegate ()
        {
            onDeleteSave();
        });

        // Вешаем кнопкам все эфекты
        // Кнопка выбора

        // При наведении курсора кнопка выбора делает цвет текста черным
        this.AddEventTrigger(select.gameObject, EventTriggerType.PointerEnter, delegate { select.transform.GetChild(0).GetComponent<Text>().color = Color.black; });
        // При убирании курсора кнопка выбора делает цвет текста голубым
        this.AddEventTrigger(select.gameObject, EventTriggerType.PointerExit, delegate { select.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });


        // Кнопка ок
        this.AddEventTrigger(back.gameObject, EventTriggerType.PointerEnter, delegate { back.transform.GetChild(0).GetComponent<Text>().color = Color.black; });
        // Hover and release triggers tint the button's first child text black on enter and cyan on
        // exit or pointer up; the select button gets only enter and exit.
        this.AddEventTrigger(back.gameObject, EventTriggerType.PointerExit, delegate { back.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });

        this.AddEventTrigger(back.gameObject, EventTriggerType.PointerUp, delegate { back.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });


        // Кнопка магазина
        this.AddEventTrigger(Shop.gameObject, EventTriggerType.PointerEnter, delegate
        {
            // The shop button tints both its text (child 0) and its icon (child 1).
            Shop.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            Shop.transform.GetChild(1).GetComponent<Image>().color = Color.black;
        });
        this.AddEventTrigger(Shop.gameObject, EventTriggerType.PointerExit, delegate
        {
            Shop.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
            Shop.transform.GetChild(1).GetComponent<Image>().color = Color.cyan;
        });

        this.AddEventTrigger(Shop.gameObject, EventTriggerType.PointerUp, delegate
        {
            Shop.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
            Shop.transform.GetChild(1).GetComponent<Image>().color = Color.cyan;
        });



        // Кнопка снаряжения
        this.AddEventTrigger(Equip.gameObject, EventTriggerType.PointerEnter, delegate
        {
            // Equip and Upgrade change colour on hover only while interactable, so the grey tint
            // set for a disabled button stays in place.
            if (Equip.interactable)
            {
                Equip.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            }
        });
        this.AddEventTrigger(Equip.gameObject, EventTriggerType.PointerExit, delegate
        {
            if (Equip.interactable)
            {
                Equip.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
            }
        });

        this.AddEventTrigger(Equip.gameObject, EventTriggerType.PointerUp, delegate
        {
            if (Equip.interactable)
            {
                Equip.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
            }
        });


        // Кнопка апгрейда
        this.AddEventTrigger(Upgrade.gameObject, EventTriggerType.PointerEnter, delegate
        {
            if (Upgrade.interactable)
            {
                Upgrade.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            }
        });
        this.AddEventTrigger(Upgrade.gameObject, EventTriggerType.PointerExit, delegate
        {
            if (Upgrade.interactable)
            {
                Upgrade.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
            }

        });

        this.AddEventTrigger(Upgrade.gameObject, EventTriggerType.PointerUp, delegate
        {
            if (Upgrade.interactable)
            {
                Upgrade.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
            }

        });

        // Creates the preview character with the position and rotation set above.
        dispatcher.Dispatch(EventGlobal.E_CreateCharacterInUI, characterBuildModel);
        // Opening Info here makes it the starting group. Since currentGroup starts as Rifles, a
        // later tap on Rifles does not hit its early return.
        info.onClick.Invoke();

        // Blinks the start button until dontBlinkg becomes true.
        this.StartCoroutine(BlinkStartButton());

        weaponAttention.SetActive(false);
        armorAttention.SetActive(false);
        // Starts the endless 0.5 second poll that lights the weapon and armor attention icons.
        this.StartCoroutine(CheckFinishedGradeinSomeItem());

        CheckForActiveItemFading();


        Log.Warning("WE ALL LOAD VIEW3!");
    }


    /// <summary>
    /// The glow stays on only while the PlayerPrefs flag equals 1; any other value, including a
    /// missing key, hides it.
    /// </summary>
    private void CheckForActiveItemFading()
    {
        int fadingNeed = PlayerPrefs.GetInt("ActiveItemFadeInventory", 0);

        if (fadingNeed == 1)
        {
            needActiveItemsGroupFading = true;
        }
        else
        {
            needActiveItemsGroupFading = false;
            activeItemsGlow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies the level override, hides the screen, removes the preview, and dispatches the level
    /// load.
    /// </summary>
    public void LoadMission()
    {

        // An empty field leaves the level as it is.
        if (CharLevel != null && CharLevel.text != string.Empty)
        {
            characterBuildModel.lvl = int.Parse(CharLevel.text);
        }
        SFXManager.PlaySFX("UIpressNeutral");
        dispatcher.Dispatch(EventGlobal.E_UIInventoryHide);
        dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, characterBuildModel);
        LoadLevel();

        // Убиваем подписку
        select.onClick.RemoveAllListeners();
    }

    // Получить количество различных активных предметов в активном бустере
    private int GetUniqueActiveItemsCount()
    {
        // Counts names without duplicates; [a, a, b] gives 2.
        return characterBuildModel.activeItems.Distinct().Count();
    }

    /// <summary>
    /// Saves only when an equip change happened since the last RemoveView, then clears the flag.
    /// </summary>
    public void RemoveView()
    {
        if (needSave)
        {
            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
        }
        needSave = false;
    }

    /// <summary>
    /// Invokes the click handler of every child whose item systemName matches; the last match
    /// decides lastEquipedIndex. No match leaves the index unchanged.
    /// </summary>
    public void SelectSlotByName(string systemName)
    {
        for (int i = 0; i < contentForItems.transform.childCount; i++)
        {
            if (contentForItems.transform.GetChild(i).GetComponent<UIInventoryItemData>().itemModel.systemName == systemName)
            {
                lastEquipedIndex = i;
                contentForItems.transform.GetChild(i).GetComponent<Button>().onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// Resets every row to the unselected sprite and cyan name. In the active items group it also
    /// resets the tile's count and icon tint, so the clicked row can then be highlighted alone.
    /// </summary>
    private void DisableAllButtons()
    {
        for (int i = 0; i < contentForItems.transform.childCount; i++)
        {
            if (currentGroup == InventoryGroup.ActiveItems)
            {
                UIInventoryItemData itemData = contentForItems.transform.GetChild(i).GetComponent<UIInventoryItemData>();
                if (itemData != null)
                {
                    itemData.countText.color = Color.cyan;
                    itemData.icon.color = Color.cyan;
                }
            }
            contentForItems.transform.GetChild(i).GetComponent<Image>().sprite = notActiveButton;
            contentForItems.transform.GetChild(i).transform.FindChild("Name").GetComponent<Text>().color = Color.cyan;
        }
    }

    /// <summary>
    /// Removes all rows at once. The animation flag is cleared first so the old slide-in stops
    /// waiting on rows that no longer exist.
    /// </summary>
    private void ClearInventoryList()
    {
        // Останавливаем анимирование предметов инвентаря,
        // т.к. в случае, если до завершения корутины "ClearInventory",
        // удалится вызванная анимация - появится краш
        StopItemsAnimation();

        // Children are copied to a list first, because destroying them while indexing the
        // transform's children would shift the indices.
        List<GameObject> forRemove = new List<GameObject>();
        for (int i = 0; i < contentForItems.transform.childCount; i++)
        {
            forRemove.Add(contentForItems.transform.GetChild(i).gameObject);
        }

        foreach (GameObject obj in forRemove.ToArray())
        {
            // DestroyImmediate empties childCount at once, which LoadInventoryList relies on when
            // it counts and indexes the new children in the same frame.
            GameObject.DestroyImmediate(obj);
        }
    }

    /// <summary>
    /// Hides the "Equiped" marker on every current row without destroying any.
    /// </summary>
    private void DeactivateAllItems()
    {
        List<GameObject> forRemove = new List<GameObject>();
        for (int i = 0; i < contentForItems.transform.childCount; i++)
        {
            forRemove.Add(contentForItems.transform.GetChild(i).gameObject);
        }

        foreach (GameObject obj in forRemove.ToArray())
        {
            obj.transform.FindChild("Equiped").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the content panel, filters the saved inventory by the current group, and builds a row
    /// or tile for each match with its click handler. It then resizes the panel, clicks the
    /// remembered row, and starts the slide-in.
    /// </summary>
    public void LoadInventoryList()
    {
        ClearInventoryList();
        // Groups not listed in the switch keep these defaults: weapons, Primary.
        CharacterItemModel.ItemType testItemType = CharacterItemModel.ItemType.weappons;
        Weapons.WeaponType testWeaponType = Weapons.WeaponType.Primary;

        switch (currentGroup)
        {
            case InventoryGroup.Rifles:
                testItemType = CharacterItemModel.ItemType.weappons;
                testWeaponType = Weapons.WeaponType.Primary;
                break;
            case InventoryGroup.Pistols:
                testItemType = CharacterItemModel.ItemType.weappons;
                testWeaponType = Weapons.WeaponType.Secondary;
                break;
            case InventoryGroup.Armor:
                testItemType = CharacterItemModel.ItemType.armor;
                break;
            case InventoryGroup.ActiveItems:
                testItemType = CharacterItemModel.ItemType.activeItem;
                break;
            case InventoryGroup.Boosters:
                testItemType = CharacterItemModel.ItemType.boosters;
                break;
        }

        // itemCounter counts only rows actually built and sets each row's place in the list or
        // grid.
        int itemCounter = 0;
        GameObject startElement = null;

        // Items come from the last played character's inventory in the saved user record.
        foreach (CharacterItemModel itemModel in SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItems())
        {
            if (itemModel.item_type == testItemType)
            {
                if (itemModel.item_type == CharacterItemModel.ItemType.weappons)
                {
                    // Rifles and Pistols share one item type, so the weapon prefab's slot type
                    // decides which tab lists the item.
                    if (itemManager.getWeaponPrefab(itemModel.itemPrefabName).GetComponent<Weapons>().WeaponSlotType != testWeaponType)
                    {
                        continue;
                    }
                }
                GameObject tmpInvItem = null;

                if (itemModel.item_type != CharacterItemModel.ItemType.activeItem)
                {
                    // Rows for weapons, armor and boosters.
                    tmpInvItem = Instantiate(inventoryItem);
                    tmpInvItem.GetComponent<UIInventoryItemData>().itemModel = itemModel;

                    selectedItemData = tmpInvItem.GetComponent<UIInventoryItemData>();

                    tmpInvItem.transform.SetParent(contentForItems.transform, false);
                    tmpInvItem.transform.localScale = new Vector3(1f, 1f, 1f);
                    // Spawn position: the row with itemCounter 2 and height 100 starts at (0, -55)
                    // + (0, -2 * (100 + 20) - 600) = (0, -895). AnimateItems then slides it up.
                    tmpInvItem.GetComponent<RectTransform>().anchoredPosition = startPos + new Vector2(0, -itemCounter * (tmpInvItem.GetComponent<RectTransform>().sizeDelta.y + offsetAnimation) - startOffsetAnimation);

                    tmpInvItem.transform.FindChild("Name").GetComponent<Text>().text = itemModel.item_name;

                    // Booster names are centered in the row, and a booster with more than one copy
                    // shows as "Name x 3".
                    if (currentGroup == InventoryGroup.Boosters)
                    {
                        tmpInvItem.transform.FindChild("Name").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;

                        RectTransform nameRect = tmpInvItem.transform.FindChild("Name").GetComponent<Text>().rectTransform;
                        RectTransform parentRect = tmpInvItem.GetComponent<RectTransform>();
                        nameRect.anchoredPosition = new Vector2(parentRect.rect.width * 0.5f, -parentRect.sizeDelta.y * 0.5f);
                        nameRect.sizeDelta = new Vector2(parentRect.rect.width * 0.88f, parentRect.sizeDelta.y * 0.88f);

                        if (itemModel.items_count > 1)
                        {
                            tmpInvItem.transform.FindChild("Name").GetComponent<Text>().text = itemModel.item_name + " x " + itemModel.items_count;
                        }
                    }

                    // Уязвимость к Null-ссылкам при чтении из баланса
                    // Временное решение - вывод предварительной информации в Log
                    Log.Write("EnchnatGrade_" + (itemModel.grade + itemModel.EnchantLvl) + ".Iridium");
                    Log.Write(itemModel.item_name);

                    if (itemModel.item_type == CharacterItemModel.ItemType.weappons || itemModel.item_type == CharacterItemModel.ItemType.armor)
                    {
                        // Builds the enchant pips for armor and non-Primary weapons; EnchantUpdate
                        // itself returns early for Primary weapons.
                        EnchantUpdate(tmpInvItem);
                    }

                    // A row shows the equipped marker if its systemName matches either weapon slot
                    // or the armor.
                    if (itemModel.systemName == characterBuildModel.weaponName_2)
                    {
                        tmpInvItem.transform.FindChild("Equiped").gameObject.SetActive(true);
                    }

                    if (itemModel.systemName == characterBuildModel.weaponName_1)
                    {
                        tmpInvItem.transform.FindChild("Equiped").gameObject.SetActive(true);
                    }

                    if (itemModel.systemName == characterBuildModel.armorName)
                    {
                        tmpInvItem.transform.FindChild("Equiped").gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Active items become square tiles in a two-column grid.
                    tmpInvItem = Instantiate(inventoryItemActive);
                    tmpInvItem.GetComponent<UIInventoryItemData>().itemModel = itemModel;

                    selectedItemData = tmpInvItem.GetComponent<UIInventoryItemData>();

                    tmpInvItem.transform.SetParent(contentForItems.transform, false);

                    RectTransform invItemRect = tmpInvItem.GetComponent<RectTransform>();
                    RectTransform panelRect = contentForItems.GetComponent<RectTransform>();
                    float _offset = 0.05f;

                    // Each tile is half the panel width minus half the gap; a 400-wide panel with
                    // offset 20 gives 190 x 190.
                    invItemRect.sizeDelta = new Vector2(panelRect.rect.width * 0.5f - offset * 0.5f, panelRect.rect.width * 0.5f - offset * 0.5f);


                    // The count text and the icon are sized and placed as fixed fractions of the
                    // tile width, so they scale with the panel.
                    RectTransform countTextTransform = selectedItemData.countText.rectTransform;
                    countTextTransform.anchoredPosition = new Vector2(
                        countTextTransform.anchoredPosition.x,
                        invItemRect.sizeDelta.x * 0.18f);

                    countTextTransform.sizeDelta = new Vector2(
                        countTextTransform.sizeDelta.x,
                        invItemRect.sizeDelta.x * 0.345f);

                    RectTransform itemIconTransform = selectedItemData.icon.rectTransform;
                    itemIconTransform.anchoredPosition = new Vector2(
                        -invItemRect.sizeDelta.x * 0.04f,
                        invItemRect.sizeDelta.x * 0.09f);

                    itemIconTransform.sizeDelta = new Vector2(
                        invItemRect.sizeDelta.x * 0.78f,
                        invItemRect.sizeDelta.x * 0.78f);

                    int lineNumber = itemCounter / 2;

                    tmpInvItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                        itemCounter % 2 * (invItemRect.sizeDelta.x + offset) + 0.5f * invItemRect.sizeDelta.x,
                        -lineNumber * (invItemRect.sizeDelta.y + offsetAnimation) - startOffsetAnimation
                        );

                    // A missing sprite leaves the prefab's icon in place.
                    Sprite itemSprite = Resources.Load<Sprite>(itemModel.iconVectorPath);
                    if (itemSprite != null)
                    {
                        selectedItemData.icon.sprite = itemSprite;
                    }
                    selectedItemData.countText.text = "x" + itemModel.items_count;
                }



                // tmpInvItem is declared inside the loop body, so each closure captures its own
                // row.
                tmpInvItem.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    // Clicking a row fills the description panel, recomputes the item's stats from
                    // balance data, highlights the row, and sets the Upgrade and Equip states and
                    // labels for that item and group.
                    SFXManager.PlaySFX("UIchoiceThingsIntventare");

                    CharacterItemModel selectedCharacterItemModel = tmpInvItem.GetComponent<UIInventoryItemData>().itemModel;
                    InventoryName.text = selectedCharacterItemModel.item_name;
                    // descriptionKey is written into the text as it is, with no localization
                    // lookup.
                    inventoryDescription.text = selectedCharacterItemModel.descriptionKey;

                    // Uses iconPath for the large icon; tiles use iconVectorPath. A missing sprite
                    // clears the large icon.
                    Sprite spr = Resources.Load<Sprite>(selectedCharacterItemModel.iconPath);
                    if (spr != null)
                    {
                        itemIcon.sprite = spr;
                    }
                    else
                    {
                        itemIcon.sprite = null;

                        Log.Write("sprite is Null");
                    }

                    // From here on, the Equip, Upgrade and DownGrade handlers act on this item.
                    selectedItemModel = selectedCharacterItemModel;


                    // Weapon damage is the basic maximum damage for its weaponType scaled by a
                    // grade and enchant multiplier; both keys default to 0.
                    if (selectedCharacterItemModel.item_type == CharacterItemModel.ItemType.weappons)
                    {
                        int baseDamage = BalanceManager.Instance.GetI("Weapon." + selectedCharacterItemModel.weaponType + ".weaponDamageMaxBasic", 0);
                        float multiplyer = BalanceManager.Instance.GetF("Weapon.Enchant."
                              + "Grade_" + selectedCharacterItemModel.grade
                              + ".Enchant_" + selectedCharacterItemModel.EnchantLvl, 0f);

                        // Example: base 40 with multiplier 1.25 gives RoundToInt(50.0) = 50.
                        selectedCharacterItemModel.damage = Mathf.RoundToInt(baseDamage * multiplyer);
                        selectedCharacterItemModel.mastery = BalanceManager.Instance.GetI("Weapon.MasteryBonus."
                              + "Grade_" + selectedCharacterItemModel.grade
                              + ".Enchant_" + selectedCharacterItemModel.EnchantLvl);

                        damageCount.text = selectedCharacterItemModel.damage.ToString();
                        masterCount.text = selectedCharacterItemModel.mastery.ToString();

                        Log.Write("Update damage");
                    }
                    // Each armor stat tries the class, grade and enchant key first, then a
                    // Default.Armor key, then the literal default. The results are stored on the
                    // item model.
                    if (selectedCharacterItemModel.item_type == CharacterItemModel.ItemType.armor)
                    {
                        selectedCharacterItemModel.armorAmount = BalanceManager.Instance.GetIntValue("Armor." + selectedCharacterItemModel.ForClass + ".Grade_" + selectedCharacterItemModel.grade + ".EnchantLvl_" + selectedCharacterItemModel.EnchantLvl + ".ArmorAmount", "Default.Armor.ArmorAmount", 5);
                        selectedCharacterItemModel.evasionValue = BalanceManager.Instance.GetIntValue("Armor." + selectedCharacterItemModel.ForClass + ".Grade_" + selectedCharacterItemModel.grade + ".EnchantLvl_" + selectedCharacterItemModel.EnchantLvl + ".EvasionValue", "Default.Armor.EvasionValue", 0);
                        selectedCharacterItemModel.absorbation = BalanceManager.Instance.GetIntValue("Armor." + selectedCharacterItemModel.ForClass + ".Grade_" + selectedCharacterItemModel.grade + ".EnchantLvl_" + selectedCharacterItemModel.EnchantLvl + ".Absorbation", "Default.Armor.Absorbation", 0);
                        selectedCharacterItemModel.mastery = BalanceManager.Instance.GetI("Armor.MasteryBonus."
                              + "Grade_" + selectedCharacterItemModel.grade
                              + ".Enchant_" + selectedCharacterItemModel.EnchantLvl);
                        Log.Write("itemModel.armorAmount =" + selectedCharacterItemModel.armorAmount);
                        Log.Write("itemModel.evasionValue =" + selectedCharacterItemModel.evasionValue);
                        Log.Write(" itemModel.absorbation =" + selectedCharacterItemModel.absorbation);
                        Log.Write("itemModel.mastery =" + selectedCharacterItemModel.mastery);

                        // A zero stat hides its panel. Only the group buttons turn the panels back
                        // on, so a hidden panel stays hidden for later rows until the tab changes.
                        if (selectedCharacterItemModel.armorAmount == 0)
                        {
                            armorPanel.SetActive(false);
                        }
                        else
                        {
                            armorCount.text = selectedCharacterItemModel.armorAmount.ToString();
                        }
                        if (selectedCharacterItemModel.evasionValue == 0)
                        {
                            evasionPanel.SetActive(false);
                        }
                        else
                        {
                            evasionCount.text = selectedCharacterItemModel.evasionValue.ToString();
                        }
                        if (selectedCharacterItemModel.absorbation == 0)
                        {
                            absorbationPanel.SetActive(false);
                        }
                        else
                        {
                            absorbationCount.text = selectedCharacterItemModel.absorbation.ToString();
                        }
                        if (selectedCharacterItemModel.mastery == 0)
                        {
                            masteryPanel.SetActive(false);
                        }
                        else
                        {
                            masterCount.text = selectedCharacterItemModel.mastery.ToString();
                        }
                    }

                    // Обнуляем данные всех кнопок (делаем их не активными)
                    DisableAllButtons();

                    // Добавлено для мобильной версии
                    if (selectedCharacterItemModel.item_type == CharacterItemModel.ItemType.activeItem)
                    {
                        // The selected active item tile turns its count and icon black, after
                        // DisableAllButtons reset them all to cyan.
                        UIInventoryItemData itemData = tmpInvItem.GetComponent<UIInventoryItemData>();
                        if (itemData != null)
                        {
                            itemData.countText.color = Color.black;
                            itemData.icon.color = Color.black;
                        }
                    }

                    // Добавлено для мобильной версии
                    tmpInvItem.GetComponent<Image>().sprite = ActiveButton;
                    // Highlights the clicked row after DisableAllButtons reset all rows.
                    tmpInvItem.transform.FindChild("Name").GetComponent<Text>().color = Color.black;

                    //Кнопка апгрейда будет видна для всех типов
                    Upgrade.gameObject.SetActive(true);
                    //Изменяем позицию и размеры поля с описанием предмета
                    itemDescriptionPanel.anchoredPosition = item_description_normal_AnchorPosition;
                    // Defaults for the normal case where Upgrade is visible; the later branches
                    // switch to the big layout when they hide Upgrade.
                    itemDescriptionPanel.sizeDelta = item_description_normal_Delta_Size;


                    // Upgrade is allowed only when the balance data defines the next enchant
                    // level. Grade 2 at enchant 3 looks up "Enchant.Grade_2.EnchantLvl_4.donOnly",
                    // and an empty result disables the button.
                    if (BalanceManager.Instance.GetS("Enchant.Grade_" + selectedItemModel.grade +
                                                     ".EnchantLvl_" + (selectedItemModel.EnchantLvl + 1) + ".donOnly", string.Empty) == string.Empty)
                    {
                        Upgrade.interactable = false;
                        Upgrade.GetComponent<Image>().color = Color.gray;
                        // The label gets a fixed Color32 tint while the button is disabled.
                        upgrade.color = new Color32(51, 122, 126, 255);
                    }
                    else
                    {
                        Upgrade.interactable = true;
                        Upgrade.GetComponent<Image>().color = Color.white;
                        upgrade.color = Color.cyan;
                    }

                    //таким образом пока усилка есть для разгоны пистолетов будут только резкие поменения грейда, а для оружия нужно смотреть какое есть уже улучшение
                    if (testItemType == CharacterItemModel.ItemType.weappons && testWeaponType == Weapons.WeaponType.Secondary)
                    {
                        // Pistols hide Upgrade, so the description switches to the big layout.
                        Upgrade.gameObject.SetActive(false);
                        //Кнопка апгрейда будет скрыта, поэтому в этом случае будем просто
                        //и от этого не так сильно будет поедет окно описания предмета
                        itemDescriptionPanel.anchoredPosition = item_description_big_AnchorPosition;
                        itemDescriptionPanel.sizeDelta = item_description_big_Delta_Size;
                    }


                    // Кнопка "Экипировать" видна для всех типов
                    Equip.interactable = true;
                    // Equip starts enabled with the Equip label; the checks below can disable it
                    // or relabel it.
                    Equip.GetComponent<Image>().color = Color.white;
                    equip.color = Color.cyan;
                    Equip.GetComponentInChildren<Text>().text = LocalizationManager.instance.GetLocalizationText(UI_EQUIP_KEY);


                    // The armor already worn cannot be equipped again.
                    if (testItemType == CharacterItemModel.ItemType.armor && selectedCharacterItemModel.systemName == characterBuildModel.armorName)
                    {
                        Equip.interactable = false;
                        Equip.GetComponent<Image>().color = Color.gray;
                        equip.color = new Color32(51, 122, 126, 255);
                    }

                    // A weapon already in either slot cannot be equipped again.
                    if (testItemType == CharacterItemModel.ItemType.weappons)
                    {
                        if (selectedCharacterItemModel.systemName == characterBuildModel.weaponName_1 || selectedCharacterItemModel.systemName == characterBuildModel.weaponName_2)
                        {
                            Equip.interactable = false;
                            Equip.GetComponent<Image>().color = Color.gray;
                            equip.color = new Color32(51, 122, 126, 255);
                        }
                    }

                    // Equip is allowed while fewer than 3 distinct names are equipped, or when the
                    // item is already equipped (then it acts as unequip). With [a, b, c] equipped,
                    // d is greyed out and b stays enabled.
                    if (currentGroup == InventoryGroup.ActiveItems)
                    {
                        int selectedItemsCount = 0;
                        List<string> activeItemsDistinctList = new List<string>();

                        for (int i = 0; i < characterBuildModel.activeItems.Count; i++)
                        {
                            if (activeItemsDistinctList.Count > 0)
                            {
                                if (!activeItemsDistinctList.Contains(characterBuildModel.activeItems[i]))
                                {
                                    activeItemsDistinctList.Add(characterBuildModel.activeItems[i]);
                                }
                            }
                            else
                            {
                                activeItemsDistinctList.Add(characterBuildModel.activeItems[i]);
                            }
                        }

                        if (activeItemsDistinctList.Count < 3 || characterBuildModel.activeItems.Contains(selectedCharacterItemModel.itemPrefabName))
                        {
                            Equip.interactable = true;
                            equip.color = Color.cyan;
                        }
                        else
                        {
                            Equip.interactable = false;
                            Equip.GetComponent<Image>().color = Color.gray;
                            equip.color = Color.gray;
                        }

                        // Active items cannot be upgraded, so Upgrade is hidden and the big layout
                        // used.
                        Upgrade.gameObject.SetActive(false);
                        itemDescriptionPanel.anchoredPosition = item_description_big_AnchorPosition;
                        itemDescriptionPanel.sizeDelta = item_description_big_Delta_Size;

                        // The label tells the player whether the toggle will remove or add the
                        // item.
                        if (characterBuildModel.activeItems.Contains(selectedCharacterItemModel.itemPrefabName))
                        {
                            Equip.GetComponentInChildren<Text>().text = LocalizationManager.instance.GetLocalizationText(UI_DEEQUIP_KEY);
                        }
                        else
                        {
                            Equip.GetComponentInChildren<Text>().text = LocalizationManager.instance.GetLocalizationText(UI_EQUIP_KEY);
                        }
                    }

                    // Boosters also hide Upgrade, and the label reads Deactivate or Activate
                    // depending on whether the booster is on.
                    if (currentGroup == InventoryGroup.Boosters)
                    {
                        Upgrade.gameObject.SetActive(false);
                        itemDescriptionPanel.anchoredPosition = item_description_big_AnchorPosition;
                        itemDescriptionPanel.sizeDelta = item_description_big_Delta_Size;

                        if (characterBuildModel.activeBoosters.Contains(selectedCharacterItemModel.systemName))
                        {
                            Equip.GetComponentInChildren<Text>().text = LocalizationManager.instance.GetLocalizationText(UI_DEACTIVATE_KEY);
                        }
                        else
                        {
                            Equip.GetComponentInChildren<Text>().text = LocalizationManager.instance.GetLocalizationText(UI_ACTIVATE_KEY);
                        }
                    }

                }
                );

                // The first row built is the fallback selection when lastEquipedIndex is out of
                // range.
                if (itemCounter == 0)
                {
                    startElement = tmpInvItem;
                }


                // Active items are matched by prefab name and boosters by systemName, so these
                // markers light the rows that are equipped or switched on.
                if (characterBuildModel.activeItems.Contains(tmpInvItem.GetComponent<UIInventoryItemData>().itemModel.itemPrefabName))
                {
                    tmpInvItem.transform.FindChild("Equiped").gameObject.SetActive(true);
                }

                if (characterBuildModel.activeBoosters.Contains(tmpInvItem.GetComponent<UIInventoryItemData>().itemModel.systemName))
                {
                    tmpInvItem.transform.FindChild("Equiped").gameObject.SetActive(true);
                }

                itemCounter++;
            }
        }

        // Если инвентарь данного типа пуст:
        if (itemCounter == 0)
        {
            // Скрываем элементы, не актуальные для пустого инвентаря
            IteminfoPanel.SetActive(false);

            // Показываем сообщение о том, что данный инвентарь пуст
            noItemsText.gameObject.SetActive(true);
            // An empty group hides the item info panel and shows the localized "no items" text
            // instead.
            noItemsText.text = texts.GetLocalizationText(UI_NO_ITEMS_KEY);
        }
        else
        {
            // Возвращаем ранее скрытые элементы и убираем сообщение
            IteminfoPanel.SetActive(true);
            // A non-empty group brings the info panel back and hides the empty message.
            noItemsText.gameObject.SetActive(false);
        }

        // With more than two children the content grows to fit its lines; otherwise it takes its
        // parent's height.
        if (contentForItems.transform.childCount > 2)
        {
            int linesCount = 0;
            if (currentGroup == InventoryGroup.ActiveItems)
            {
                // Tiles fill two per line, so 5 tiles need 3 lines and a height of (tile height +
                // 20) * 3.
                linesCount = contentForItems.transform.childCount / 2;
                if (contentForItems.transform.childCount % 2 != 0)
                {
                    linesCount++;
                }
            }
            else
            {
                // Rows take one line each.
                linesCount = contentForItems.transform.childCount;
            }
            contentForItems.GetComponent<RectTransform>().sizeDelta = new Vector2(contentForItems.GetComponent<RectTransform>().sizeDelta.x, (contentForItems.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y + offset) * linesCount);
        }
        else
        {
            Vector2 temp = contentForItems.transform.parent.GetComponent<RectTransform>().sizeDelta;
            contentForItems.GetComponent<RectTransform>().sizeDelta = new Vector2(contentForItems.GetComponent<RectTransform>().sizeDelta.x, temp.y);
        }

        // Clicks the remembered row when its index exists. That click sets selectedItemModel and
        // the button states for the new list.
        if (contentForItems.transform.childCount > lastEquipedIndex)
        {
            for (int i = 0; i < contentForItems.transform.childCount; i++)
            {
                if (lastEquipedIndex == i)
                {
                    contentForItems.transform.GetChild(i).GetComponent<Button>().onClick.Invoke();
                }
            }
        }
        else if (startElement != null)
        {
            // An out-of-range index falls back to the first row; an empty list selects nothing.
            startElement.GetComponent<Button>().onClick.Invoke();
        }

        // Starts the slide-in, or the snap into place after an equip.
        this.StartCoroutine(AnimateItems());
    }

    // Останавливает анимирование предметов инвентаря при вызове корутины "ClearInventory"
    // для корректного отображения новых предметов
    private void StopItemsAnimation()
    {
        // AnimateItems reads this flag to decide whether to wait for the last slide before
        // finishing.
        itemsAnimation = false;
    }

    /// <summary>
    /// Works out each child's final place, then either starts staggered slides toward it or moves
    /// every child there at once.
    /// </summary>
    private IEnumerator AnimateItems()
    {
        // Waits until the end of the frame before reading the spawn positions of the rows just
        // built.
        yield return new WaitForEndOfFrame();

        float _offset = 0.05f;
        float animationTime = 0.2f;

        itemsAnimation = true;

        List<Vector2> _startPositions = new List<Vector2>();
        List<RectTransform> _itemsTransforms = new List<RectTransform>();
        List<Vector2> _endPositions = new List<Vector2>();

        // The slides start 0.08 seconds apart, so the rows arrive one after another.
        float timeDelta = 0.08f;

        RectTransform _panelRect = contentForItems.GetComponent<RectTransform>();
        for (int i = 0; i < contentForItems.transform.childCount; i++)
        {
            RectTransform _curRect = contentForItems.transform.GetChild(i).GetComponent<RectTransform>();
            if (_curRect != null)
            {
                _itemsTransforms.Add(_curRect);
                _startPositions.Add(_curRect.anchoredPosition);

                Vector2 _endPosition = Vector2.zero;

                // Final tile places drop the spawn drop of 600 units. With 190-wide tiles, index 3
                // ends at (305, -95 - 210) = (305, -305).
                if (currentGroup == InventoryGroup.ActiveItems)
                {
                    int _lineNumber = i / 2;
                    _endPosition = new Vector2(
                        i % 2 * (_curRect.sizeDelta.x + offset) + 0.5f * _curRect.sizeDelta.x,
                        -0.5f * _curRect.sizeDelta.y - _lineNumber * (_curRect.sizeDelta.y + offset)
                    );
                }
                else
                {
                    // A final row place is half the row width to the right of startPos. A row with
                    // index 2 and height 100 ends at y = -55 - 240 = -295.
                    _endPosition = startPos + new Vector2(0.5f * _curRect.sizeDelta.x, -i * (_curRect.sizeDelta.y + offset));
                }
                _endPositions.Add(_endPosition);
            }
            else
            {
                Log.Error("Cant access to item's rect transform. Check it out!");
            }
        }

        // Each child gets its own AnimateItem coroutine, which the frame wait ahead of it delays.
        if (needAnimation)
        {
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < _itemsTransforms.Count; i++)
            {
                this.StartCoroutine(AnimateItem(_startPositions[i], _endPositions[i], _itemsTransforms[i], animationTime));
                yield return new WaitForSeconds(timeDelta);
            }
        }
        else
        {
            for (int i = 0; i < _itemsTransforms.Count; i++)
            {
                _itemsTransforms[i].anchoredPosition = _endPositions[i];
            }
            // The snap is used once; the next rebuild slides again unless Equip clears the flag
            // again.
            needAnimation = true;
        }

        // If the flag was not cleared meanwhile, this waits for the last slide (0.2 + 0.01
        // seconds) before marking the animation finished.
        if (itemsAnimation)
        {
            yield return new WaitForSeconds(animationTime + 0.01f);
        }
        itemsAnimation = false;
    }

    /// <summary>
    /// Moves one row from start to end over _animationTime. It stops early once the transform is
    /// destroyed, which Unity's null check on destroyed objects detects.
    /// </summary>
    private IEnumerator AnimateItem(Vector2 _start, Vector2 _end, RectTransform _transf, float _animationTime)
    {
        // Переменная в проценатах - коэффициент интерполяции
        float lerpCoef = 0;
        float animationTime = _animationTime;
        // With 0.2 seconds the coefficient rises 5 per second, about 12 frames at 60 frames per
        // second.
        float animationSpeed = 1 / animationTime;
        while (lerpCoef < 1 && _transf != null)
        {
            // Анимируем панель, если ссылка на нее в наличии
            if (_transf != null)
            {
                _transf.anchoredPosition = Vector2.Lerp(_start, _end, lerpCoef);
                lerpCoef += Time.deltaTime * animationSpeed;
                yield return new WaitForEndOfFrame();
            }
        }

        // Проверяем ссылку на трансформ панели снова,
        // т.к. она может исчезнуть во время работы корутины
        if (_transf != null)
        {
            // Puts the row exactly at the end point, because the last lerp step can stop short of
            // it.
            _transf.anchoredPosition = _end;
        }
    }

    /// <summary>
    /// Redraws the enchant pips on an armor or non-Primary weapon row, and stores the free pip
    /// count and the next ecoin cost on its model.
    /// </summary>
    private void EnchantUpdate(GameObject inventorryItem)
    {
        var inventoryItem = inventorryItem.GetComponent<UIInventoryItemData>();

        if (inventoryItem.itemModel.item_type != CharacterItemModel.ItemType.weappons && inventoryItem.itemModel.item_type != CharacterItemModel.ItemType.armor)
        {
            return;
        }
        // Primary weapons get no pips.
        if (inventoryItem.itemModel.item_type == CharacterItemModel.ItemType.weappons && itemManager.getWeaponPrefab(inventoryItem.itemModel.itemPrefabName).GetComponent<Weapons>().WeaponSlotType == Weapons.WeaponType.Primary)
        {
            return;
        }

        int notdon = 0;
        int don = 0;
        // Reads donOnly flags for levels 1 to 10 and counts "false" and "true" up to the first
        // other value. For example, false, false, false, true, true, then empty gives notdon 3 and
        // don 2.
        for (int id = 1; id < 11; id++)
        {
            var tmpDIC = BalanceManager.Instance.GetS("Enchant.Grade_" + inventoryItem.itemModel.grade + ".EnchantLvl_" + id + ".donOnly", string.Empty);
            if (tmpDIC == "false")
            {
                notdon++;
            }
            else if (tmpDIC == "true")
            {
                don++;
            }
            else
            {
                break;
            }
        }

        // The number of levels that are not donOnly is stored on the item model.
        inventoryItem.itemModel.freeEnchantCount = notdon;

        // Old pips are destroyed at once, so a redraw does not stack on earlier ones.
        List<GameObject> forRemove = new List<GameObject>();
        for (int i = 0; i < inventoryItem.enchantContainer.transform.childCount; i++)
        {
            forRemove.Add(inventoryItem.enchantContainer.transform.GetChild(i).gameObject);
        }

        foreach (GameObject obj in forRemove.ToArray())
        {
            GameObject.DestroyImmediate(obj);
        }
        int enchantCount = 0;
        Vector2 enchantOffset = new Vector2(5f, 0);
        // Pips are laid left to right, free levels first, then donOnly levels. Each step moves
        // half a pip width plus 5 units.
        for (int i = 0; i < notdon; i++)
        {
            GameObject element = Instantiate(inventoryItem.enchantElement);
            element.transform.SetParent(inventoryItem.enchantContainer.transform, false);
            element.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                element.GetComponent<RectTransform>().sizeDelta.x / 2, 0)
                + new Vector2(element.GetComponent<RectTransform>().sizeDelta.x / 2, 0) * enchantCount
                + enchantOffset * enchantCount;
            // Pip n (counting from 1) is filled when the enchant level is at least n. EnchantLvl 4
            // with 3 free pips fills all 3 free pips and the first donOnly pip.
            if (enchantCount + 1 <= inventoryItem.itemModel.EnchantLvl)
            {
                element.GetComponent<Image>().sprite = inventoryItem.EnchantedSprite;
            }
            else
            {
                element.GetComponent<Image>().sprite = inventoryItem.notEnchantedSprite;
            }
            element.GetComponent<Image>().color = inventoryItem.notDonColor;
            enchantCount++;
        }

        int donEnchanted = 0;

        // donOnly pips use DonColor and count how many of them are filled.
        for (int i = 0; i < don; i++)
        {
            GameObject element = Instantiate(inventoryItem.enchantElement);
            element.transform.SetParent(inventoryItem.enchantContainer.transform, false);
            element.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                element.GetComponent<RectTransform>().sizeDelta.x / 2, 0)
                + new Vector2(element.GetComponent<RectTransform>().sizeDelta.x / 2, 0) * enchantCount
                + enchantOffset * enchantCount;
            if (enchantCount + 1 <= inventoryItem.itemModel.EnchantLvl)
            {
                element.GetComponent<Image>().sprite = inventoryItem.EnchantedSprite;
                donEnchanted++;
            }
            else
            {
                element.GetComponent<Image>().sprite = inventoryItem.notEnchantedSprite;
            }
            element.GetComponent<Image>().color = inventoryItem.DonColor;
            enchantCount++;
        }
        // The ecoin cost key uses filled donOnly pips plus one; one filled donOnly pip reads
        // "EnchnatGrade_2.Ecoins", which defaults to 1.
        inventoryItem.itemModel.ecoinsToUpdate = BalanceManager.Instance.GetI("EnchnatGrade_" + (donEnchanted + 1) + ".Ecoins", 1);
    }

    /// <summary>
    /// An empty dailyToLoad loads the chapter and mission. Otherwise the model is flagged as daily
    /// and carries the daily level name.
    /// </summary>
    public void LoadLevel()
    {
        Log.Write("LoadLevelView");
        LevelLoadModel loadModel;
        if (characterBuildModel.dailyToLoad == string.Empty)
        {
            loadModel = new LevelLoadModel(characterBuildModel.chapterToLoad, characterBuildModel.missionToLoad, false);
        }
        else
        {
            loadModel = new LevelLoadModel(characterBuildModel.chapterToLoad, characterBuildModel.missionToLoad, true);
            loadModel.ResultLevelName = characterBuildModel.dailyToLoad;
        }
        dispatcher.Dispatch(EventGlobal.E_LoadLevel, loadModel);
    }

    /// <summary>
    /// Resets every tab to the disabled sprite and a fixed Color32 icon tint, and hides the
    /// briefing and description panels. Group handlers show descriptionPanel again; Info does not.
    /// </summary>
    private void DisableAllGroupButtons()
    {
        Rifles.GetComponent<Image>().sprite = disableGroupsSprite;
        Pistols.GetComponent<Image>().sprite = disableGroupsSprite;
        Armor.GetComponent<Image>().sprite = disableGroupsSprite;
        ActiveItems.GetComponent<Image>().sprite = disableGroupsSprite;
        boosters.GetComponent<Image>().sprite = disableGroupsSprite;
        info.GetComponent<Image>().sprite = disableGroupsSprite;
        Rifles.transform.GetChild(0).GetComponent<Image>().color = new Color32(107, 245, 251, 255);
        Pistols.transform.GetChild(0).GetComponent<Image>().color = new Color32(107, 245, 251, 255);
        Armor.transform.GetChild(0).GetComponent<Image>().color = new Color32(107, 245, 251, 255);
        ActiveItems.transform.GetChild(0).GetComponent<Image>().color = new Color32(107, 245, 251, 255);
        boosters.transform.GetChild(0).GetComponent<Image>().color = new Color32(107, 245, 251, 255);
        info.transform.GetChild(0).GetComponent<Image>().color = new Color32(107, 245, 251, 255);
        briefingPanel.SetActive(false);
        descriptionPanel.SetActive(false);
    }

    /// <summary>
    /// Asks for confirmation before clearing cached network data; only Yes calls ResetNetworkData.
    /// </summary>
    public void onDeleteSave()
    {
        SFXManager.PlaySFX("UIpressNeutral");

        PopUpModel resetPopUp = new PopUpModel(PopUpModel.PopUpType.PopUpYesNo,
                                               "Delete data",
                                               "Remove cached user data from serrver. Run - if you are having problems with a connection.", delegate (PopUpReturnModel Result)
                                               {
                                                   if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                                                   {
                                                       ResetNetworkData();
                                                   }
                                                   // else PopUpReturn.PopUpPressNo - nothing to do
                                               });

        dispatcher.Dispatch((EventGlobal.E_UIPopUpShow), resetPopUp);
    }

    /// <summary>
    /// Waits one frame after the shop show dispatch, then finds the shop view and clicks its ecoins
    /// tab.
    /// </summary>
    private IEnumerator open_ecoins_in_shop()
    {
        yield return new WaitForEndOfFrame();

        GameObject.FindObjectOfType<UIShopView>().ecoins.onClick.Invoke();
    }

    /// <summary>
    /// Defers the border screen background changes by one frame after LoadView.
    /// </summary>
    private IEnumerator SettingScreen()
    {
        yield return new WaitForEndOfFrame();

        dispatcher.Dispatch(EventGlobal.E_HideSelectMissionBGInBorderScreen);
        dispatcher.Dispatch(EventGlobal.E_ShowBaseBGInBorderScreen);
        dispatcher.Dispatch(EventGlobal.E_HidePersInBorderScreen);
    }

    // Добавлено для мобильной версии
    // Проигрывает анимацию мигания на кнопке старта
    private IEnumerator BlinkStartButton()
    {
        // Выставляем значения полей в умолчательные
        selectShining.gameObject.SetActive(true);
        // The starting colours are kept so they can be put back when blinking stops.
        Color _colBase = selectShining.color; Color _colCurrent = _colBase;
        Color _colBaseText = SelectSniningText.color; Color _colCurrentText = _colBaseText;

        // Alpha moves at 1/0.7 per second between 0 and 1, so one fade-out and fade-in takes about
        // 1.4 seconds.
        float _shineTime = 0.7f;
        float _shineSpeed = 1 / _shineTime;

        bool _appear = false;

        // Loops once per frame until dontBlinkg is set, then restores the colours, hides the
        // shine, and sets the select button's resting sprite.
        while (!dontBlinkg)
        {
            if (_appear)
            {
                if (_colCurrent.a >= 1)
                {
                    _appear = false;
                }
                else
                {
                    _colCurrent.a += _shineSpeed * Time.deltaTime;
                    _colCurrentText.a += _shineSpeed * Time.deltaTime;
                }
            }
            else
            {
                if (_colCurrent.a <= 0)
                {
                    _appear = true;
                }
                else
                {
                    _colCurrent.a -= _shineSpeed * Time.deltaTime;
                    _colCurrentText.a -= _shineSpeed * Time.deltaTime;
                }
            }

            selectShining.color = _colCurrent;
            SelectSniningText.color = _colCurrentText;
            yield return new WaitForEndOfFrame();
        }

        selectShining.color = _colBase;
        SelectSniningText.color = _colBaseText;
        selectShining.gameObject.SetActive(false);
        select.GetComponent<Image>().sprite = StartnotActiveSprite;
        SelectText.color = Color.cyan;
    }

    /// <summary>
    /// Polls every 0.1 seconds and dispatches the given event once the item's timer reaches 0; the
    /// ecoin payment above zeroes it.
    /// </summary>
    private IEnumerator CheckIsItemFinishUpgraded(CharacterItemModel charItemModel, EventGlobal closePopupEvent)
    {
        while (charItemModel.secondsToUpdate > 0)
        {
            yield return new WaitForSeconds(0.1f);

        }

        dispatcher.Dispatch(closePopupEvent);
    }

    /// <summary>
    /// Если оружие или броня были проапгрейжены во время игры до мака, то это остается в листах upgradedList и upgradinglist
    /// это приводит к зажиганию вспышкам, что индикеатор улучшения есть (WeaponAttantion ArmorAttantion в сцене инвентаря)
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckFinishedGradeinSomeItem()
    {
        // Runs for as long as the component runs coroutines, checking every 0.5 seconds.
        while (true)
        {
            // Every item in the upgraded list lights an icon: weapons light the weapon icon and
            // any other type the armor icon. The Rifles and Armor tabs remove these entries.
            foreach (SaveObjectStringString obj in CharacterBuildModel.instance.item_upgraded.ToArray())
            {
                CharacterItemModel itemModel = SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem(obj.key);

                if (itemModel.item_type == CharacterItemModel.ItemType.weappons)
                {
                    weaponAttention.SetActive(true);
                    Log.Write("Set Attention WEAPON because -item_upgraded-");
                }
                else
                {
                    armorAttention.SetActive(true);
                    Log.Write("Set Attention ARMOR because -item_upgraded-");
                }
            }

            // Items still upgrading light an icon once their timer has run out. The inventory copy
            // is used when present, otherwise the item manager's copy.
            foreach (SaveObjectStringString obj in CharacterBuildModel.instance.item_in_upgrade.ToArray())
            {
                CharacterItemModel itemModel = itemManager.GetItem(obj.key);
                if (SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].Contains(itemManager.GetItem(obj.key)))
                {
                    itemModel = SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem(obj.key);
                }

                DateTime lastUpdateDateTime = new DateTime();
                // The value is the upgrade start time. If parsing fails, lastUpdateDateTime stays
                // at DateTime's default, so the elapsed time is huge and the icon lights.
                DateTime.TryParse(obj.value, out lastUpdateDateTime);
                TimeSpan timeGone = DateTime.UtcNow - lastUpdateDateTime;
                // Example: secondsToUpdate 600 with the start 700 seconds ago lights the icon; 500
                // seconds ago does not.
                if (itemModel.secondsToUpdate > timeGone.TotalSeconds)
                {
                    continue;
                }

                if (itemModel.item_type == CharacterItemModel.ItemType.weappons)
                {
                    weaponAttention.SetActive(true);
                    Log.Write("Set Attention WEAPON because -item_in_upgrade-");
                }
                else
                {
                    armorAttention.SetActive(true);
                    Log.Write("Set Attention ARMOR because -item_in_upgrade-");
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Корутина, показывающая эффект окончания улучшения выбранного предмета
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitForEnchantEndVFX()
    {
        // Waits briefly before playing the effect on selectedItemData, which LoadInventoryList
        // last assigned.
        yield return new WaitForSeconds(0.05f);

        UIInventoryItemData _itemData = selectedItemData.GetComponent<UIInventoryItemData>();

        if (_itemData != null)
        {
            _itemData.ShowEnchantEndFX();
        }
        else
        {
            Log.Error("Cant find _itemData from selectedItemData. Check it out!");
        }

    }

    /// <summary>
    /// Removes upgraded entries whose inventory item has the given type; the array copy lets Remove
    /// run during the loop.
    /// </summary>
    private void RemoveAllUpgradeddItemFromUpgradedlist(CharacterItemModel.ItemType type)
    {
        foreach (SaveObjectStringString obj in CharacterBuildModel.instance.item_upgraded.ToArray())
        {
            CharacterItemModel itemModel = SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem(obj.key);
            if (itemModel.item_type == type)
            {
                CharacterBuildModel.instance.item_upgraded.Remove(obj);
            }
        }
    }

    /// <summary>
    /// When the server differs from the cached one, room and user ids and the last error are reset.
    /// The session fields below are reset in every case, so each search begins with no room or
    /// player.
    /// </summary>
    private void ChengeServer()
    {
        Servers oldServer = networkCache.PVPcurrentServer;

        if (currentServer != oldServer)
        {
            networkCache.PVPcurrentServer = currentServer;
            networkCache.ActivePVProom = -1;
            networkCache.user_id = -1;

            WWWResult.lastServerError = string.Empty;
        }
        networkCache.RoomId = -1;
        networkCache.PlayerNumber = -1;
        networkCache.PlayerId = -1;
        networkCache.PlayerServerID = -1;
        networkCache.isLoginToServer = false;
        networkCache.RoomName = string.Empty;
        WWWCommand.authorization_key = string.Empty;
        WWWCommand.shard_url = string.Empty;

        networkCache.isBot = false;
        networkCache.wait_time = -1;
    }

    /// <summary>
    /// Starting at 1, past the 0.2 threshold, lets the first search request go out on the first
    /// frame.
    /// </summary>
    float timeOld = 1;
    /// <summary>
    /// Paces the PVP search: at most one request is outstanding, and the next goes out 0.2 seconds
    /// after a result unless a room was found. After 20 seconds the search switches to bot mode.
    /// </summary>
    public void Update()
    {
        Servers oldServer = networkCache.PVPcurrentServer;

        if (currentServer == Servers.none)
        {
            return;
        }

        timetowaitPlayer += Time.deltaTime;

        // Under 20 seconds, a new E_SearchPlayers goes out only when no request is pending and 0.2
        // seconds have passed since SearchPlayersResult reset timeOld.
        if (timetowaitPlayer < 20)
        {
            timeOld += Time.deltaTime;
            if (wait == false && timeOld > 0.2f)
            {
                wait = true;

                dispatcher.Dispatch(EventGlobal.E_SearchPlayers);
            }
        }
        else
        {

            // At 20 seconds, with networkCache present, the search switches to bot mode, restarts
            // the 20 second count, and sends one more search. showPopup is set and cleared again
            // within the same branch.
            if (showPopup == false)
            {
                showPopup = true;
                if (networkCache != null)
                {
                    networkCache.isBot = true;
                    timetowaitPlayer = 0;
                    showPopup = false;
                    dispatcher.Dispatch(EventGlobal.E_SearchPlayers);
                }
            }



        }
    }
    /// <summary>
    /// Read and written only inside Update's 20 second branch.
    /// </summary>
    private bool showPopup = false;
    /// <summary>
    /// Handles one search reply. Server errors are only logged. Otherwise the room, player number
    /// and player id are read into networkCache; when all three are above zero the PVP level starts
    /// and this view is destroyed.
    /// </summary>
    public void SearchPlayersResult(IEvent data)
    {
        WWWResult result = (data.data as WWWResult);

        if (result.jsonNode["errors"] != null)
        {
            Log.Write("Server ERROR:" + result.jsonNode["errors"].ToString());
        }
        else
        {
            if (result.jsonNode["data"] != null)
            {
                if (result.jsonNode["data"]["room_id"] != null)
                {
                    // A value that fails to parse leaves the field at the -1 that ChengeServer
                    // set.
                    try
                    {
                        networkCache.RoomId = int.Parse(result.jsonNode["data"]["room_id"].Value);
                    }
                    catch { };
                }

                if (result.jsonNode["data"]["player_number"] != null)
                {
                    try
                    {
                        networkCache.PlayerNumber = int.Parse(result.jsonNode["data"]["player_number"].Value);
                    }
                    catch { };
                }

                if (result.jsonNode["data"]["player_id"] != null)
                {
                    try
                    {
                        networkCache.PlayerId = int.Parse(result.jsonNode["data"]["player_id"].Value);
                    }
                    catch { };
                }
            }


            Log.Write("roomis =" + networkCache.RoomId.ToString());
            Log.Write("player_number =" + networkCache.PlayerNumber.ToString());
            Log.Write("player_id =" + networkCache.PlayerId.ToString());

            // A match needs all three values positive. Otherwise the reply is logged and wait and
            // timeOld are reset so Update sends the next request.
            if (networkCache.RoomId > 0 && networkCache.PlayerNumber > 0 && networkCache.PlayerId > 0)
            {
                LevelLoadModel loadModel = new LevelLoadModel("Pvp4Level1", true);
                Log.Write("REDUCING PVP POINT!", "color=blue", "size=20");
                // Entering a match costs one PVP point. The point that brings the count down to 2
                // also records the time in lastPvpChargeTime.
                characterBuildModel.pvpPoints--;
                if (characterBuildModel.pvpPoints == 2)
                {
                    characterBuildModel.lastPvpChargeTime = System.DateTime.Now.ToString();
                }

                CharacterBuildModel.instance.UpdateField(characterBuildModel);
                dispatcher.Dispatch(EventGlobal.E_GetHPCoef);
                float hpCoef = characterBuildModel.HPRecoverCoef;
                // HP regained since the last save is elapsed seconds times the recovery rate; 100
                // seconds at 0.5 adds 50. The sum with current HP is stored in PlayerPrefs as the
                // HP before PVP.
                TimeSpan timePassed = DateTime.UtcNow - SaveLoadDelete.LastSavedDate;
                float additionalHP = (float)timePassed.TotalSeconds * hpCoef;
                SaveLoadDelete.AddedHP = additionalHP;
                PlayerPrefs.SetFloat("hpBeforePVP", CharacterBuildModel.instance.HP + SaveLoadDelete.AddedHP);
                PlayerPrefs.Save();
                SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
                dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                dispatcher.Dispatch(EventGlobal.E_LoadWWWGameStart, loadModel);
                // The view destroys itself after starting the match, so wait is never reset on
                // this path.
                Destroy(this.gameObject);
                return;
            }
            else
            {
                Log.Write("networkCache.RoomId <= 0" + "networkCache.PlayerNumber <= 0" + "networkCache.PlayerId <= 0");

                Debug.Log(result.jsonNode.ToString());
            }
        }
        wait = false;
        timeOld = 0;
    }

    /// <summary>
    /// Clears the PVP server choice and all cached network session data, then runs LoadView again
    /// to rebuild the screen.
    /// </summary>
    private void ResetNetworkData()
    {
        networkCache.PVPcurrentServer = Servers.none;
        networkCache.ActivePVProom = -1;
        networkCache.user_id = -1;

        networkCache.RoomId = -1;
        networkCache.PlayerNumber = -1;
        networkCache.PlayerId = -1;
        networkCache.PlayerServerID = -1;
        networkCache.isLoginToServer = false;
        networkCache.RoomName = string.Empty;
        WWWResult.lastServerError = string.Empty;
        WWWCommand.authorization_key = string.Empty;
        WWWCommand.shard_url = string.Empty;
        // Safe to call again for the buttons LoadView clears first; DeleteSave and the hover
        // triggers are added again.
        LoadView();
    }
}
