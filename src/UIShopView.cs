/*
 * Runs the shop screen: LoadView sets up the UI camera, localized labels and button handlers, then
 * clicks the weapons tab so a list is built at once. Each tab handler calls DisableAllbuttons and
 * then LoadItems, which lays out ShopItem prefabs in content from the parsed ShopItems JSON,
 * filtered by itemType and by the character's class. The buy button sends ecoins items to an
 * in-app purchase; other items go to BuyConverter, which confirms the price and charges ecoins
 * and/or iridium. After a purchase the same tab is clicked again to rebuild the list.
 * uiShopModel.activeItem is shared state: buy, Update and BuyConverter read it, and
 * DisableAllbuttons clears it. Update polls it every frame to start or stop the pulsing highlight
 * on the buy button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.mediation.impl;
using SimpleJSON;

/// <summary>
/// Relies on dispatcher and texts, which are used here but not declared in this class. Only the
/// shown handlers and coroutines change the shop's visible state.
/// </summary>
public class UIShopView : BaseView
{
	/// <summary>
	/// PlayerPrefs key for the content's horizontal scroll offset. The buy handler saves the real
	/// offset so that the rebuild after a purchase keeps the list where it was. Tab and back
	/// handlers write 1e+14f, which LoadItems treats as "no saved position".
	/// </summary>
	private const string scrollPositionKey = "shopScrollPosition";

    /// <summary>
    /// LoadItems compares itemType.ToString() with each JSON item's "type" string. Renaming a
    /// member therefore stops the matching items from being listed.
    /// </summary>
    public enum ItemType
    {
        weappons,
        armor,
        activeItem,
        boosters,
        ecoins
    }
	
	/// <summary>
	/// Localization keys for the title, the tab labels and the back and buy labels that LoadView
	/// fills in.
	/// </summary>
	private const string UI_SHOP = "ui.shop";
    private const string UI_WEAPPONS = "ui.weappons";
    private const string UI_ARMOR = "ui.armor";
    private const string UI_ACTIVE_ITEMS = "ui.activeItems";
    private const string UI_BOOSTERS = "ui.boosters";
    private const string UI_ECOINS = "ui.eCoins";
    private const string UI_BACK = "ui.back";
    private const string UI_BUY = "ui.buy";

    /// <summary>
    /// Keys for the popups that BuyConverter shows when funds are short or a purchase needs
    /// confirmation.
    /// </summary>
    private const string UI_SHOP_NO_MORE_MONEY = "ui.shop.NoMoreMoney";
    private const string UI_SHOP_BUY_MONEY_AT_SHOP = "ui.shop.BuyMoneyAtShop";
    private const string UI_SHOP_NO_MORE_IRIDIUM = "ui.shop.NoMoreIrridium";
    private const string UI_SHOP_ADD_ECOINS_TO_BUY = "ui.shop.AddEcoinsToBuy";

    /// <summary>
    /// When true, LoadView starts WaitForContentMove, which shifts the list 2000 units to the left
    /// shortly after opening.
    /// </summary>
    public bool showSubscription = false;

    /// <summary>
    /// Shared shop state. Holds activeItem, the requested activeGroup, the buy button reference and
    /// the per-build lists that LoadItems fills.
    /// </summary>
    [Inject]
    public UIShopModel uiShopModel { get; private set; }

    /// <summary>
    /// The currently selected character. Its iridium, level, className and activeItems are read and
    /// changed by purchases.
    /// </summary>
    [Inject]
    public CharacterBuildModel selectedCharModel { get; private set; }

	/// <summary>
	/// Holds the stack of screen events. LoadView pushes the shop entry, and the back handler pops
	/// it.
	/// </summary>
	[Inject]
	public ScreenMapModel screenMapModel { get; private set; }

    /// <summary>
    /// Overlay whose alpha both purchase animations fade up to about 0.9 and back down to zero.
    /// </summary>
    [SerializeField]
    private Image animationPlane;
    /// <summary>
    /// Shows the purchased item's icon through overrideSprite. The animations scale it from 0 up to
    /// 7 and back to 1.
    /// </summary>
    [SerializeField]
    private Image animationItem;
    /// <summary>
    /// Shown and scaled only by AnimateObjectBuying. AnimateMoneyBuying hides them.
    /// </summary>
    [SerializeField]
    private Transform[] scalingObjects;
    /// <summary>
    /// LoadView detaches it to the scene root and gives its Canvas the same UI camera as this
    /// object's Canvas.
    /// </summary>
    [SerializeField]
    private GameObject secondCanvas;
    /// <summary>
    /// Shown and scaled only by AnimateMoneyBuying. AnimateObjectBuying hides them.
    /// </summary>
    [SerializeField]
    private Transform[] scalingMoneyObjects;

    public Text titleScreen;
    public Text weapponsText;
    public Text armorText;
    public Text activItemsText;
    public Text boostersText;
    public Text e_coinsText;
    public Text backText;
    public Text buyText;

    public Text iridiumCount;
    public Text ecoinsCount;

    public Button weappons;
    public Button armor;
    public Button activeItem;
    public Button bosters;
    public Button ecoins;
    public Button back;
    public Button buy;
    /// <summary>
    /// Pulsing overlay on the buy button. Its optional first child Text gets the localized buy
    /// label and is faded together with the image.
    /// </summary>
    public Image buyShining;
    public Button plus;
    /// <summary>
    /// enableSprite marks the selected tab and disableSprite marks every other tab.
    /// DisableAllbuttons applies disableSprite to all five tabs.
    /// </summary>
    public Sprite enableSprite;
    public Sprite disableSprite;

    /// <summary>
    /// Scroll content that parents every ShopItem instance. LoadItems sets its width to the final
    /// layout cursor.
    /// </summary>
    public RectTransform content;

    /// <summary>
    /// Shown while an in-app ecoins purchase is pending. It is hidden in both the success and the
    /// failure callback.
    /// </summary>
    public GameObject loading;

    /// <summary>
    /// Layout cursor that LoadItems advances by each item's width plus 20 units.
    /// </summary>
    private Vector2 currentXPosition;

    /// <summary>
    /// Parsed once per LoadView. LoadItems reads only its "items" object.
    /// </summary>
    SimpleJSON.JSONNode node;

    /// <summary>
    /// True while AnimateBuyButton is looping. Clearing it ends the loop at that coroutine's next
    /// frame.
    /// </summary>
    private bool animatingBuyButton = false;

    /// <summary>
    /// Sends an "in_purchase" analytics event. Every caller passes uiShopModel.activeItem, so
    /// reading systemName from the model gives the same item.
    /// </summary>
    private void PushAnalytic_InGame_Putchase(CharacterItemModel model)
    {
        if (model == null)
            return;

        Dictionary<string, string> parameters = new Dictionary<string, string>();

        parameters.Add("purchaseId", uiShopModel.activeItem.systemName);
        parameters.Add("purchaseType", model.item_type.ToString());
        parameters.Add("purchaseAmount", "1");

        // The currency follows the iridium price: with irridiyCount 0 and moneyCount 5 the event
        // reports price "5" in Ecoins. Any nonzero irridiyCount is reported as the price in
        // Irridiy.
        if (model.irridiyCount == 0)
        {
            parameters.Add("purchasePrice", model.moneyCount.ToString());
            parameters.Add("purchaseCurrency", "Ecoins");
        }
        else
        {
            parameters.Add("purchasePrice", model.irridiyCount.ToString());
            parameters.Add("purchaseCurrency", "Irridiy");
        }

        AnalyticManager.ReportEvent("in_purchase", parameters);
    }

    /// <summary>
    /// Opens the shop. Listeners are added after RemoveAllListeners, the default tab is clicked
    /// after every handler exists, and a requested group is opened last so it overrides the default
    /// tab.
    /// </summary>
    public void LoadView()
    {
        // Moves the second canvas to the scene root so it no longer follows this object's
        // transform.
        secondCanvas.transform.SetParent(null);

        // Both canvases look up the UI camera by object name. If the camera or the Canvas is
        // missing, a warning is logged and that canvas keeps its current camera.
        Canvas cnv = gameObject.GetComponent<Canvas>();
        if(cnv != null)
        {
            var uicam = GameObject.Find("UIMain Camera");
            if(uicam != null)
            {
                cnv.worldCamera = uicam.GetComponent<Camera>();
            }else
            {
                Log.Warning("Cant find UIcamera!");
            }
        }else
        {
            Log.Warning("Cant receive cavnas from current object!");
        }

        cnv = secondCanvas.GetComponent<Canvas>();
        if(cnv != null)
        {
            var uicam = GameObject.Find("UIMain Camera");
            if(uicam != null)
            {
                cnv.worldCamera = uicam.GetComponent<Camera>();
            }else
            {
                Log.Warning("Cant find UIcamera!");
            }
        }else
        {
            Log.Warning("Cant receive cavnas from current object!");
        }

		// Pushes the shop's show event onto the screen stack. The back handler pops it again.
		screenMapModel.screenMapStack.Push (EventGlobal.E_UIShopScreenShow);

        // Border-screen events are dispatched before the shop content is built.
        dispatcher.Dispatch(EventGlobal.E_ShowPersInBorderScreen);
        dispatcher.Dispatch(EventGlobal.E_HideSelectMissionBGInBorderScreen);
        dispatcher.Dispatch (EventGlobal.E_ShowBaseBGInBorderScreen);

        // Loads the ShopItems text asset from Resources and parses it as JSON into node. A missing
        // asset fails here, before any handler is wired.
        node = SimpleJSON.JSONNode.Parse( Resources.Load<TextAsset>("XML/ShopItems").text );

        titleScreen.text = texts.GetLocalizationText(UI_SHOP);
        weapponsText.text = texts.GetLocalizationText(UI_WEAPPONS);
        armorText.text = texts.GetLocalizationText(UI_ARMOR);
        activItemsText.text = texts.GetLocalizationText(UI_ACTIVE_ITEMS);
        boostersText.text = texts.GetLocalizationText(UI_BOOSTERS);
        e_coinsText.text = texts.GetLocalizationText(UI_ECOINS);
        backText.text = texts.GetLocalizationText(UI_BACK);
        buyText.text = texts.GetLocalizationText(UI_BUY);

        // Gives the shining overlay's label the same localized text as the buy button, but only if
        // the overlay has a child and that child has a Text.
        if (buyShining.transform.childCount > 0)
        {
            Text shiningText = buyShining.transform.GetChild(0).GetComponent<Text>();

            if(shiningText != null)
            {
                shiningText.text = texts.GetLocalizationText(UI_BUY);
            }
        }

        // Iridium is read from the selected character, while ecoins come from the saved user. The
        // two balances live in different places.
        iridiumCount.text = selectedCharModel.iridium.ToString();
        ecoinsCount.text = SaveLoadDelete._user.money.ToString();

        // Clears earlier handlers so that reopening the view does not stack duplicate listeners on
        // these seven buttons.
        weappons.onClick.RemoveAllListeners();
        armor.onClick.RemoveAllListeners();
        activeItem.onClick.RemoveAllListeners();
        bosters.onClick.RemoveAllListeners();
        ecoins.onClick.RemoveAllListeners();
        back.onClick.RemoveAllListeners();
        buy.onClick.RemoveAllListeners();

        // Every tab handler follows the same order. It resets the scroll to x 0 and sets itemType.
        // DisableAllbuttons clears activeItem and hides buy, and then the tab is highlighted.
        // LoadItems may restore a saved offset, and the sentinel is written only after LoadItems,
        // so a saved offset is used for exactly one rebuild.
        weappons.onClick.AddListener (()=> { 
			SFXManager.PlaySFX ("UIpressNeutral");  
			content.anchoredPosition = new Vector2 (0, content.anchoredPosition.y);
            itemType = ItemType.weappons; 
            DisableAllbuttons(); 
            weappons.GetComponent<Image>().sprite = enableSprite;
            // Child 0 must be the tab's Text and child 1 its icon Image. The selected tab shows
            // both in black.
            weappons.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            weappons.transform.GetChild(1).GetComponent<Image>().color = Color.black;
            LoadItems();

			PlayerPrefs.SetFloat (scrollPositionKey, 1e+14f);
			PlayerPrefs.Save ();
		});

		armor.onClick.AddListener (()=> { 
			SFXManager.PlaySFX ("UIpressNeutral");  
			content.anchoredPosition = new Vector2 (0, content.anchoredPosition.y);
            itemType = ItemType.armor; 
            DisableAllbuttons(); 
            armor.GetComponent<Image>().sprite = enableSprite;
            armor.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            armor.transform.GetChild(1).GetComponent<Image>().color = Color.black;

            LoadItems();
				
			PlayerPrefs.SetFloat (scrollPositionKey, 1e+14f);
			PlayerPrefs.Save ();			
		});
		activeItem.onClick.AddListener (()=> { 
			SFXManager.PlaySFX ("UIpressNeutral");  
			content.anchoredPosition = new Vector2 (0, content.anchoredPosition.y);
            itemType = ItemType.activeItem; 
            DisableAllbuttons(); 
            activeItem.GetComponent<Image>().sprite = enableSprite;
            activeItem.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            activeItem.transform.GetChild(1).GetComponent<Image>().color = Color.black;

            LoadItems();
				
			PlayerPrefs.SetFloat (scrollPositionKey, 1e+14f);
			PlayerPrefs.Save ();			
		});
		bosters.onClick.AddListener (()=> { 
			SFXManager.PlaySFX ("UIpressNeutral");  
			content.anchoredPosition = new Vector2 (0, content.anchoredPosition.y);
            itemType = ItemType.boosters; 
            DisableAllbuttons(); 
            bosters.GetComponent<Image>().sprite = enableSprite;
            bosters.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            bosters.transform.GetChild(1).GetComponent<Image>().color = Color.black;

            LoadItems();
				
			PlayerPrefs.SetFloat (scrollPositionKey, 1e+14f);
			PlayerPrefs.Save ();			
		});
		ecoins.onClick.AddListener (()=> { 
			SFXManager.PlaySFX ("UIpressNeutral");  
			content.anchoredPosition = new Vector2 (0, content.anchoredPosition.y);
            itemType = ItemType.ecoins; 
            DisableAllbuttons(); 
            ecoins.GetComponent<Image>().sprite = enableSprite;
            ecoins.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            ecoins.transform.GetChild(1).GetComponent<Image>().color = Color.black;
            LoadItems();

			PlayerPrefs.SetFloat (scrollPositionKey, 1e+14f);
			PlayerPrefs.Save ();			
		});

        // Resets the saved offset so the next visit starts at the left. It dispatches the hide
        // event, pops the shop's own entry, then pops the entry beneath it and dispatches that to
        // show the previous screen. For example, a stack of [Main, Shop] becomes empty and the
        // Main event is dispatched.
        back.onClick.AddListener (()=> {
			PlayerPrefs.SetFloat (scrollPositionKey, 1e+14f);
			PlayerPrefs.Save ();

			SFXManager.PlaySFX ("UIpressNeutral");
			dispatcher.Dispatch (EventGlobal.E_UIShopScreenHide);
			screenMapModel.screenMapStack.Pop();
			dispatcher.Dispatch(screenMapModel.screenMapStack.Pop());
		});

        // The plus button next to the ecoins balance just plays a sound and clicks the ecoins tab.
        plus.onClick.AddListener(() => { SFXManager.PlaySFX("UIpressNeutral"); ecoins.onClick.Invoke(); });

        // Does nothing when no item is selected. Otherwise it saves the current scroll offset
        // before buying, so the tab rebuild that follows a purchase keeps the list in place.
        buy.onClick.AddListener (()=> {
            if (uiShopModel.activeItem != null)
            {
                PlayerPrefs.SetFloat (scrollPositionKey, content.anchoredPosition.x);
                PlayerPrefs.Save ();

                switch (uiShopModel.activeItem.item_type)
				{
					// Each category passes its own tab button to BuyConverter, which clicks it
					// after a successful purchase to refresh sold marks and balances.
					case CharacterItemModel.ItemType.weappons:
						BuyConverter(weappons);
						break;
					case CharacterItemModel.ItemType.armor:
						BuyConverter(armor);
						break;
					case CharacterItemModel.ItemType.activeItem:
						BuyConverter(activeItem);
						break;
					case CharacterItemModel.ItemType.boosters:
						BuyConverter(bosters);
						break;
					case CharacterItemModel.ItemType.ecoins:
                            // Ecoins items are real-money products. The product id and amount go
                            // to PlayerPrefs before the purchase starts, and LastPurcase is set
                            // back to an empty string in both the success and the failure
                            // callback.
                            loading.SetActive (true);

                            PlayerPrefs.SetString("LastPurcase", uiShopModel.activeItem.purchaseId);
                            PlayerPrefs.SetInt("LastPurcaseMoneyCount", uiShopModel.activeItem.moneyCount);
                            PlayerPrefs.Save();
                            Log.Write("LastPurcaseMoneyCount SAVED" + uiShopModel.activeItem.moneyCount);

                            // On success, an item with moneyCount 0 is treated as a subscription
                            // that adds duration days. Any other item adds moneyCount ecoins to
                            // the user.
                            PurchasesManager.PurchaseConsumable(uiShopModel.activeItem.purchaseId, () => {
                            Log.Write("goooooo purchase");
                            if (uiShopModel.activeItem.moneyCount == 0)
                            {
                                var daysCount = uiShopModel.activeItem.duration;
                                Log.Write("Requested adding days:" + daysCount + ". Current subscr late date:" + SaveLoadDelete._user.subscriptionBuyingDate);
                                // With durations of zero or less the stored date is left
                                // untouched.
                                if (daysCount > 0)
                                {
                                    // An empty stored date starts the subscription now plus the
                                    // duration.
                                    if(SaveLoadDelete._user.subscriptionBuyingDate == string.Empty)
                                    {
                                        DateTime futureDateTime = DateTime.Now;
                                        futureDateTime = futureDateTime.AddDays(daysCount);
                                        SaveLoadDelete._user.subscriptionBuyingDate = futureDateTime.ToString();
                                    }else
                                    {
                                        //Add days to current subscription date
                                        DateTime currentSubscriptionDateTime = DateTime.Parse(SaveLoadDelete._user.subscriptionBuyingDate);
                                        // An end date still in the future is extended: if it is 10
                                        // days ahead, buying 30 days moves it to 40 days ahead. An
                                        // end date already past restarts from now, so buying 30
                                        // days gives now plus 30.
                                        DateTime nowDateTime = DateTime.Now;

                                        if(currentSubscriptionDateTime > nowDateTime)
                                        {
                                            currentSubscriptionDateTime = currentSubscriptionDateTime.AddDays(daysCount);
                                            // The date is saved with DateTime.ToString and read
                                            // back with DateTime.Parse. Both use the current
                                            // culture's format.
                                            SaveLoadDelete._user.subscriptionBuyingDate = currentSubscriptionDateTime.ToString();
                                        }else
                                        {
                                            nowDateTime = nowDateTime.AddDays(daysCount);
                                            SaveLoadDelete._user.subscriptionBuyingDate = nowDateTime.ToString();
                                        }
                                    }

                                    Log.Write("Day, when subscription will be ended:" + SaveLoadDelete._user.subscriptionBuyingDate);
                                }
                            }
                            else
                            {
                                //SET MONEY
                                SaveLoadDelete._user.money += uiShopModel.activeItem.moneyCount;

                                Dictionary<string, string> dectionaryParameters = new Dictionary<string, string>();
                                // Amount carries the user's balance after the addition, not the
                                // purchased quantity.
                                dectionaryParameters.Add("Amount", SaveLoadDelete._user.money.ToString());
                                dectionaryParameters.Add("purchaseCurrency", "Ecoins");
                                dectionaryParameters.Add("AccrualType", "Purchased");
                                AnalyticManager.ReportEvent("currencyAccrual", dectionaryParameters);
                                ecoinsCount.text = SaveLoadDelete._user.money.ToString();
                            }

                            // Hides the loader and requests a save before the animation starts, so
                            // the saved balance already includes the new ecoins.
                            loading.SetActive (false);
                            dispatcher.Dispatch(EventGlobal.E_SaveProgress);

                            PlayerPrefs.SetString("LastPurcase", string.Empty);
                            PlayerPrefs.Save();
                            
                            //tut draw animation
                            var img = Resources.Load<Sprite>(uiShopModel.activeItem.iconPath);
                            StartCoroutine(AnimateMoneyBuying(img));
                            SFXManager.PlaySFX("UIPurchase");
                            }, () => {

                                // On failure a warning popup appears only when there is no
                                // network. For other failures the loader is simply hidden with no
                                // message.
                                if(Application.internetReachability == NetworkReachability.NotReachable)
                                {
                                    PopUpModel popUpModel = new PopUpModel(PopUpModel.PopUpType.PopUpWarning,
                                    texts.GetLocalizationText("ui.nointernet.title"),
                                    texts.GetLocalizationText("ui.noinetnet.description"),
                                    (PopUpReturnModel Result) => {

                                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                                    });

                                    dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, popUpModel);
                                }
                                loading.SetActive (false);

                                PlayerPrefs.SetString("LastPurcase", string.Empty);
                                PlayerPrefs.Save();
                            });


                        break;
				}
            }
        });

        // The back and buy labels turn cyan on press or hover and black on release. Each call adds
        // a separate trigger entry.
        AddEventTrigger(back.gameObject, EventTriggerType.PointerUp, () => { back.transform.GetChild(0).GetComponent<Text>().color = Color.black; });
        AddEventTrigger(back.gameObject, EventTriggerType.PointerDown, () => { back.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });
        AddEventTrigger(back.gameObject, EventTriggerType.PointerEnter, () => { back.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });

        AddEventTrigger(buy.gameObject, EventTriggerType.PointerUp, () => { buy.transform.GetChild(0).GetComponent<Text>().color = Color.black; });
        AddEventTrigger(buy.gameObject, EventTriggerType.PointerDown, () => { buy.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });
        AddEventTrigger(buy.gameObject, EventTriggerType.PointerEnter, () => { buy.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });

        // Clicking the weapons tab builds the first list and sets the default selection whenever
        // the view opens.
        weappons.onClick.Invoke();

        // Stores the buy button on the shared model.
        uiShopModel.buy = buy;

        if (showSubscription)
        {
            CoroutineExecutor.instance.Execute(WaitForContentMove());
        }

        // A group requested through the model is opened after the default tab, then cleared so the
        // next LoadView starts on weapons again. Unknown names fall back to weapons.
        if (uiShopModel.activeGroup != null)
        {
            Button _goToButton = OpenSpecifiedGroup(uiShopModel.activeGroup);
            _goToButton.onClick.Invoke();

            uiShopModel.activeGroup = null;
        }
    }

    /// <summary>
    /// Runs through CoroutineExecutor.instance, not through this view. After 0.1 seconds it
    /// subtracts 2000 from the content's x offset, moving the list left.
    /// </summary>
    IEnumerator WaitForContentMove()
    {
        yield return new WaitForSeconds(0.1f);
        content.anchoredPosition -= (Vector2.right * 2000);
        Log.Write("content.anchoredPosition " + content.anchoredPosition);
    }

    /// <summary>
    /// Polls every frame. While the highlight runs, it stops the highlight if activeItem becomes
    /// null or its list entry is locked or sold. While the highlight is off, it tries to start it
    /// for any active item that is not blocked. An active item with no matching ShopItemView counts
    /// as not blocked.
    /// </summary>
    private void Update()
    {
        if (animatingBuyButton)
        {
            if (uiShopModel.activeItem != null)
            {
                ShopItemView[] shopItems = content.GetComponentsInChildren<ShopItemView>();
                for (int i = 0; i < shopItems.Length; i++)
                {
                    if(shopItems[i].item.systemName == uiShopModel.activeItem.systemName)
                    {
                        if(shopItems[i].locked || shopItems[i].sold)
                        {
                            StopBuyButtonAnimation();
                        }
                        break;
                    }
                }
            }else
            {
                StopBuyButtonAnimation();
            }
        }else if(uiShopModel.activeItem != null)
        {
            // Entries are matched by systemName. The first match decides, and the loop breaks
            // there.
            bool _blocked = false;
            ShopItemView[] shopItems = content.GetComponentsInChildren<ShopItemView>();
            for (int i = 0; i < shopItems.Length; i++)
            {
                if(shopItems[i].item.systemName == uiShopModel.activeItem.systemName)
                {
                    if(shopItems[i].locked || shopItems[i].sold)
                    {
                        _blocked = true;
                    }
                    break;
                }
            }

            // StartBuyButtonAnimation can still decline for level or ownership reasons. In that
            // case animatingBuyButton stays false and Update tries again on the next frame.
            if (!_blocked)
            {
                StartBuyButtonAnimation();
            }
        }
    }

    /// <summary>
    /// Requires uiShopModel.activeItem to be non-null, which Update checks before calling. The
    /// highlight starts only when the character meets the level required by the item's grade and
    /// does not already own it.
    /// </summary>
    public void StartBuyButtonAnimation()
    {
        bool _unlocked = false;
        bool _ranked = false;
        int lvlReq = 0;

        //identify lvl
        switch(uiShopModel.activeItem.grade)
        {
            // Grades 0 and 1 need no level, grade 2 needs 8, 3 needs 15 and 4 needs 22. Any other
            // grade leaves the requirement at 0.
            case 0:
                lvlReq = 0;
                break;
            case 1:
                lvlReq = 0;
                break;
            case 2:
                lvlReq = 8;
                break;
            case 3:
                lvlReq = 15;
                break;
            case 4:
                lvlReq = 22;
                break;
        }

        //identify if player don't have at least some level.
        if(selectedCharModel.lvl < lvlReq)
        {
            // For example, a grade 3 item with a character at level 14 is ranked, so the button is
            // not animated.
            _ranked = true;
        }

        //item in shop?
        if(itemType == ItemType.armor || itemType == ItemType.weappons)
        {
            // Ownership is checked only on the armor and weapons tabs, in the inventory of
            // lastPlayedCharacterId. Consumable tabs can always be highlighted.
            if(SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].Contains(uiShopModel.activeItem.systemName) == true)
            {
                _unlocked = true;
            }
        }

        if (!_unlocked && !_ranked)
        {
            animatingBuyButton = true;
            this.StartCoroutine(AnimateBuyButton());
        }

    }

    /// <summary>
    /// Makes the overlay and its label pulse between alpha 0 and about 1. Each half of the pulse
    /// takes roughly one second, because fadeSpeed is 1 per second scaled by the frame time.
    /// </summary>
    IEnumerator AnimateBuyButton()
    {
        if (buyShining != null)
        {
            buyShining.gameObject.SetActive(true);

            Text _text = null;

            if (buyShining.transform.childCount > 0)
            {
                _text = buyShining.transform.GetChild(0).GetComponent<Text>();
            }

            bool alphaUp = true;
            float fadeTime = 1.0f;
            float fadeSpeed = 1 / fadeTime;

            // Only alpha changes. Both colors keep their RGB values, and the label falls back to
            // black when there is no Text child.
            Color _col = buyShining.color;
            Color _colText = Color.black;

            if (_text != null)
            {
                _colText = _text.color;
            }

            _colText.a = 0;
            _col.a = 0;

            if(_text != null)
            {
                _text.color = _colText;
            }

            buyShining.color = _col;

            while (animatingBuyButton && buyShining != null)
            {
                if (alphaUp)
                {
                    // Alpha can pass 1 or 0 by one frame's step before the direction flips on the
                    // next frame.
                    if (_col.a < 1)
                    {
                        _col.a += fadeSpeed * Time.deltaTime;
                        _colText.a += fadeSpeed * Time.deltaTime;
                    }
                    else
                    {
                        alphaUp = false;
                    }
                }
                else
                {
                    if (_col.a > 0)
                    {
                        _col.a -= fadeSpeed * Time.deltaTime;
                        _colText.a -= fadeSpeed * Time.deltaTime;
                    }
                    else
                    {
                        alphaUp = true;
                    }
                }

                buyShining.color = _col;
                if (_text != null)
                {
                    _text.color = _colText;
                }
                // Steps once per frame. The loop ends when StopBuyButtonAnimation clears the flag
                // or the overlay is destroyed.
                yield return new WaitForEndOfFrame();
            }

            // After the loop, alpha is set to zero and the overlay is deactivated until the next
            // start.
            _col.a = 0;
            if(_text != null)
            {
                _text.color = _col;
            }
            if (buyShining != null)
            {
                buyShining.color = _col;
            }
            buyShining.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Only clears the flag. AnimateBuyButton notices on its next iteration and does its own
    /// cleanup, so the overlay may stay visible for one more frame.
    /// </summary>
    void StopBuyButtonAnimation()
    {
        animatingBuyButton = false;
    }

	/// <summary>
	/// Played after an iridium or ecoins item purchase. The overlay fades in, the icon grows to
	/// scale 7 while scalingObjects grow, everything holds for 0.5 seconds and then shrinks back,
	/// the icon and objects are hidden, and the overlay fades out.
	/// </summary>
	IEnumerator AnimateObjectBuying (Sprite img)
	{
        animationItem.overrideSprite = img;
        animationItem.transform.localScale = Vector3.zero;
        Transform _transf = animationItem.transform;
		float imageScaleSpeed = 0.4f; 
		float fadeSpeed = 0.6f;
		int toSize = 7;
		float startSize = 0;
		float maxSize = 1.3f;
		// scaleSpeed uses the original 0.4 before imageScaleSpeed is reassigned: 1.3 / 0.4 = 3.25
		// per second. The objects therefore reach about 1.3 in the 0.4 seconds the icon takes to
		// grow.
		float scaleSpeed = (maxSize - startSize) / imageScaleSpeed;

		animationPlane.gameObject.SetActive(true);

        Color curPanelColor = animationPlane.color;
        // Turns the 0.4 duration into a rate: 7 × (1 / 0.4) = 17.5 scale units per second, so
        // growing from 0 to 7 takes about 0.4 seconds.
        imageScaleSpeed = (1 * toSize) * (1 / imageScaleSpeed);
		// 1 / 0.6 ≈ 1.67 alpha per second, so fading from 0 to 0.9 takes about 0.54 seconds. If
		// the overlay is already at 0.9 or more, the fade-in is skipped.
		fadeSpeed = 1 / fadeSpeed;

        while(curPanelColor.a < 0.9f)
        {
            curPanelColor.a += Time.deltaTime * fadeSpeed;
            animationPlane.color = curPanelColor;
            yield return new WaitForEndOfFrame();
        }

        _transf.gameObject.SetActive(true);

        for(int i=0;i<scalingObjects.Length;i++)
        {
            scalingObjects[i].gameObject.SetActive(true);
            scalingObjects[i].localScale = Vector3.zero;
        }

        for (int i = 0; i < scalingMoneyObjects.Length; i++)
        {
            scalingMoneyObjects[i].gameObject.SetActive(false);
        }

        while (_transf.localScale.x < toSize)
        {
            _transf.localScale = new Vector3(_transf.localScale.x + imageScaleSpeed * Time.deltaTime, _transf.localScale.y + imageScaleSpeed * Time.deltaTime,
                _transf.localScale.z + imageScaleSpeed * Time.deltaTime);


			for (int i = 0; i < scalingObjects.Length; i++)
			{
				scalingObjects[i].localScale = new Vector3(scalingObjects[i].localScale.x + scaleSpeed * Time.deltaTime, 
					scalingObjects[i].localScale.y + scaleSpeed * Time.deltaTime,
					scalingObjects[i].localScale.z + scaleSpeed * Time.deltaTime);
			}

			yield return new WaitForEndOfFrame();
		}

        yield return new WaitForSeconds(0.5f);

		// Shrinking from 7 to 1 at 17.5 per second takes about 0.34 seconds. In that time the
		// scaling objects lose about 1.1 and end near 0.2 before they are hidden.
		while (_transf.localScale.x > 1)
		{
			_transf.localScale = new Vector3(_transf.localScale.x - imageScaleSpeed * Time.deltaTime, _transf.localScale.y - imageScaleSpeed * Time.deltaTime,
				_transf.localScale.z - imageScaleSpeed * Time.deltaTime);


			for (int i = 0; i < scalingObjects.Length; i++)
			{
				scalingObjects[i].localScale = new Vector3(scalingObjects[i].localScale.x - scaleSpeed * Time.deltaTime, 
					scalingObjects[i].localScale.y - scaleSpeed * Time.deltaTime,
					scalingObjects[i].localScale.z - scaleSpeed * Time.deltaTime);
			}

			yield return new WaitForEndOfFrame();
		}

        _transf.gameObject.SetActive(false);

        for (int i = 0; i < scalingObjects.Length; i++)
        {
            scalingObjects[i].gameObject.SetActive(false);
        }


        while (curPanelColor.a > 0)
        {
            // Fades out at twice the fade-in rate, about 3.33 per second. Alpha may end slightly
            // below zero before the overlay is deactivated.
            curPanelColor.a -= (Time.deltaTime * (fadeSpeed)) * 2;
            animationPlane.color = curPanelColor;
            yield return new WaitForEndOfFrame();
        }

        animationPlane.gameObject.SetActive(false);
    }


    /// <summary>
    /// Same timing as AnimateObjectBuying, but it grows scalingMoneyObjects and hides
    /// scalingObjects. It is played after an ecoins in-app purchase succeeds.
    /// </summary>
    IEnumerator AnimateMoneyBuying (Sprite img)
    {
        animationItem.overrideSprite = img;
        animationItem.transform.localScale = Vector3.zero;
        Transform _transf = animationItem.transform;
        float imageScaleSpeed = 0.4f;
        float fadeSpeed = 0.6f;
        int toSize = 7;
        float startSize = 0;
        float maxSize = 1.3f;
        float scaleSpeed = (maxSize - startSize) / imageScaleSpeed;

        animationPlane.gameObject.SetActive(true);

        Color curPanelColor = animationPlane.color;
        imageScaleSpeed = (1 * toSize) * (1 / imageScaleSpeed);
        fadeSpeed = 1 / fadeSpeed;

        while (curPanelColor.a < 0.9f)
        {
            curPanelColor.a += Time.deltaTime * fadeSpeed;
            animationPlane.color = curPanelColor;
            yield return new WaitForEndOfFrame();
        }

        _transf.gameObject.SetActive(true);

        for (int i = 0; i < scalingMoneyObjects.Length; i++)
        {
            scalingMoneyObjects[i].gameObject.SetActive(true);
            scalingMoneyObjects[i].localScale = Vector3.zero;
        }

        for (int i = 0; i < scalingObjects.Length; i++)
        {
            scalingObjects[i].gameObject.SetActive(false);
        }

        while (_transf.localScale.x < toSize)
        {
            _transf.localScale = new Vector3(_transf.localScale.x + imageScaleSpeed * Time.deltaTime, _transf.localScale.y + imageScaleSpeed * Time.deltaTime,
                _transf.localScale.z + imageScaleSpeed * Time.deltaTime);


            for (int i = 0; i < scalingMoneyObjects.Length; i++)
            {
                scalingMoneyObjects[i].localScale = new Vector3(scalingMoneyObjects[i].localScale.x + scaleSpeed * Time.deltaTime,
                    scalingMoneyObjects[i].localScale.y + scaleSpeed * Time.deltaTime,
                    scalingMoneyObjects[i].localScale.z + scaleSpeed * Time.deltaTime);
            }

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.5f);

        while (_transf.localScale.x > 1)
        {
            _transf.localScale = new Vector3(_transf.localScale.x - imageScaleSpeed * Time.deltaTime, _transf.localScale.y - imageScaleSpeed * Time.deltaTime,
                _transf.localScale.z - imageScaleSpeed * Time.deltaTime);


            for (int i = 0; i < scalingMoneyObjects.Length; i++)
            {
                scalingMoneyObjects[i].localScale = new Vector3(scalingMoneyObjects[i].localScale.x - scaleSpeed * Time.deltaTime,
                    scalingMoneyObjects[i].localScale.y - scaleSpeed * Time.deltaTime,
                    scalingMoneyObjects[i].localScale.z - scaleSpeed * Time.deltaTime);
            }

            yield return new WaitForEndOfFrame();
        }

        _transf.gameObject.SetActive(false);

        for (int i = 0; i < scalingMoneyObjects.Length; i++)
        {
            scalingMoneyObjects[i].gameObject.SetActive(false);
        }


        while (curPanelColor.a > 0)
        {
            curPanelColor.a -= (Time.deltaTime * (fadeSpeed)) * 2;
            animationPlane.color = curPanelColor;
            yield return new WaitForEndOfFrame();
        }

        animationPlane.gameObject.SetActive(false);
    }

    /// <summary>
    /// Requires a non-null activeItem. Items priced in ecoins have irridiyCount 0; all others use
    /// the iridium path. buttonIvoke is the item's tab, clicked after a successful purchase to
    /// rebuild the list. That click also clears activeItem and restores the offset saved by the buy
    /// handler.
    /// </summary>
    void BuyConverter (Button buttonIvoke)
    {
        if (uiShopModel.activeItem.irridiyCount == 0)
        {
            // Not enough ecoins: an OK popup appears, and pressing OK switches to the ecoins tab.
            if (SaveLoadDelete._user.money < uiShopModel.activeItem.moneyCount)
            {
                //Go to buy ecoins
                PopUpModel popUpModel = new PopUpModel(
                    PopUpModel.PopUpType.PopUpOk,
                    LocalizationManager.instance.GetLocalizationText(UI_SHOP_NO_MORE_MONEY),
                    LocalizationManager.instance.GetLocalizationText(UI_SHOP_BUY_MONEY_AT_SHOP),
                    (PopUpReturnModel Result) => {

                        if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
                        {
                            ecoins.onClick.Invoke();
                        }

                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                    });
                dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, popUpModel);
            }
            else
            {
                //Buy for ecoins
                int ecoins_count = uiShopModel.activeItem.moneyCount;

                PopUpModel popUpModel = new PopUpModel(
                    PopUpModel.PopUpType.PopUpYesNo,
                    LocalizationManager.instance.GetLocalizationText(UI_SHOP_NO_MORE_IRIDIUM),
                    string.Format(LocalizationManager.instance.GetLocalizationText(UI_SHOP_ADD_ECOINS_TO_BUY), ecoins_count),
                    (PopUpReturnModel Result) => {

                        if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                        {
                            PushAnalytic_InGame_Putchase(uiShopModel.activeItem);
                            // On Yes, the ecoins are deducted and the item is added to the last
                            // played character's inventory. If it is a consumable, it is also
                            // offered to the character's active slots.
                            SaveLoadDelete._user.money -= ecoins_count;
                            SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].AddItem(uiShopModel.activeItem);
                            iridiumCount.text = selectedCharModel.iridium.ToString();
                            ecoinsCount.text = SaveLoadDelete._user.money.ToString();
                            //TUT SOME ANIMATION AND SOUNDS

                            var img = Resources.Load<Sprite>(uiShopModel.activeItem.iconPath);
                            StartCoroutine(AnimateObjectBuying(img));
                            SFXManager.PlaySFX("UIPurchase");

                            if (uiShopModel.activeItem.item_type == CharacterItemModel.ItemType.activeItem)
                            {
                                CheckForAddToSelected();
                            }

                            // The character record is updated from selectedCharModel before the
                            // save event is dispatched.
                            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(selectedCharModel);

                            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                            buttonIvoke.onClick.Invoke();
                        }
                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                    });

                dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, popUpModel);
            }
        }
        else
        {
            //buy for iridium
            if (selectedCharModel.iridium < uiShopModel.activeItem.irridiyCount)
            {
                // Not enough iridium: the shortfall can still be covered by converting ecoins at
                // the balance rate, which defaults to 50. With 2 ecoins and 30 iridium the
                // purchasing power is 2 × 50 + 30 = 130, which is enough for a 120 iridium item.
                if (SaveLoadDelete._user.money * BalanceManager.Instance.GetI ("Balance.moneyToIrridium", 50) + selectedCharModel.iridium < uiShopModel.activeItem.irridiyCount)
                {
                    //Go to buy ecoins
                    PopUpModel popUpModel = new PopUpModel(
                        PopUpModel.PopUpType.PopUpOk,
                        LocalizationManager.instance.GetLocalizationText(UI_SHOP_NO_MORE_MONEY),
                        LocalizationManager.instance.GetLocalizationText(UI_SHOP_BUY_MONEY_AT_SHOP),
                        (PopUpReturnModel Result) => {

                        if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
                        {
                            ecoins.onClick.Invoke();
                        }

                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                    });
                    dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, popUpModel);
                }
                else
                {
                    // Ecoins needed for the remainder, rounded up. For example, (120 − 30) / 50 =
                    // 1.8 rounds up to 2 ecoins.
                    int ecoins_count = (int)Mathf.Ceil((float)(uiShopModel.activeItem.irridiyCount - selectedCharModel.iridium) / BalanceManager.Instance.GetI ("Balance.moneyToIrridium", 50));
                    if (ecoins_count == 0)
                        ecoins_count++;
                    PopUpModel popUpModel = new PopUpModel(
                        PopUpModel.PopUpType.PopUpYesNo,
                        LocalizationManager.instance.GetLocalizationText(UI_SHOP_NO_MORE_IRIDIUM),
                        string.Format(LocalizationManager.instance.GetLocalizationText(UI_SHOP_ADD_ECOINS_TO_BUY), ecoins_count),
                        (PopUpReturnModel Result) => {

                        if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                        {
                            // The achievement counters grow by the iridium actually spent, read
                            // before it is set to zero below. Moving these dispatches after the
                            // reset would report 0.
                            dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.buyer, selectedCharModel.iridium));
                            dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.buyer2, selectedCharModel.iridium));
                            dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.buyer3, selectedCharModel.iridium));

                            // All the character's iridium is consumed and the rest is paid in
                            // whole ecoins. In the example, 2 ecoins are worth 100 iridium against
                            // the 90 needed, and the extra 10 is not returned.
                            selectedCharModel.iridium = 0;
                            SaveLoadDelete._user.money -= ecoins_count;
                            SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].AddItem(uiShopModel.activeItem);
                            iridiumCount.text = selectedCharModel.iridium.ToString();
                            ecoinsCount.text = SaveLoadDelete._user.money.ToString();

                            if (uiShopModel.activeItem.item_type == CharacterItemModel.ItemType.activeItem)
                            {
                                CheckForAddToSelected();
                            }


                            PushAnalytic_InGame_Putchase(uiShopModel.activeItem);
                            // TUT SOME ANIMATION AND SOUNDS
                            var img = Resources.Load<Sprite>(uiShopModel.activeItem.iconPath);
                            StartCoroutine(AnimateObjectBuying(img));
                            SFXManager.PlaySFX("UIPurchase");

                            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(selectedCharModel);

                            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                            buttonIvoke.onClick.Invoke();
                        }
                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                    });

                    dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, popUpModel);
                }
            }
            else
            {
                // Enough iridium: the full price is deducted with no popup, and the achievement
                // counters grow by the full price.
                selectedCharModel.iridium -= uiShopModel.activeItem.irridiyCount;
                dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.buyer, uiShopModel.activeItem.irridiyCount));
                dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.buyer2, uiShopModel.activeItem.irridiyCount));
                dispatcher.Dispatch(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.buyer3, uiShopModel.activeItem.irridiyCount));
                SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].AddItem(uiShopModel.activeItem);
                iridiumCount.text = selectedCharModel.iridium.ToString();
                ecoinsCount.text = SaveLoadDelete._user.money.ToString();

                if (uiShopModel.activeItem.item_type == CharacterItemModel.ItemType.activeItem)
                {
                    CheckForAddToSelected();
                }

                PushAnalytic_InGame_Putchase(uiShopModel.activeItem);
                //TUT SOME ANIMATION AND SOUNDS

                var img = Resources.Load<Sprite>(uiShopModel.activeItem.iconPath);
                StartCoroutine(AnimateObjectBuying(img));
                SFXManager.PlaySFX("UIPurchase");

                SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(selectedCharModel);

                dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                buttonIvoke.onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// Puts a newly bought consumable into the character's active-item list. If the prefab name is
    /// already listed, one more copy is appended. Otherwise the owned count is copied in, but only
    /// while fewer than 3 distinct non-empty names are listed. When nothing is added, the
    /// ActiveItemFadeInventory flag is stored in PlayerPrefs.
    /// </summary>
    private void CheckForAddToSelected()
    {
        bool _sendMessageAboutFadeItem = true;
        //check for not repeat ids
        if (selectedCharModel.activeItems.Contains(uiShopModel.activeItem.itemPrefabName))
        {
            selectedCharModel.activeItems.Add(uiShopModel.activeItem.itemPrefabName);
            _sendMessageAboutFadeItem = false;
        }
        else
        {
            // The owned quantity is taken from the first inventory entry with the same prefab
            // name. It stays 0 when there is no match, and then nothing is appended.
            int _countItems = 0;
            CharacterInventoryModel _inventory = SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId];
            if (_inventory != null)
            {
                for (int i = 0; i < _inventory.item_lists.Count; i++)
                {
                    if (_inventory.item_lists[i].itemPrefabName == uiShopModel.activeItem.itemPrefabName)
                    {
                        _countItems = _inventory.item_lists[i].items_count;
                        break;
                    }
                }
            }

            // Counts distinct non-empty names. For example, ["a", "a", "b"] gives 2, so buying "c"
            // with 2 owned appends "c" twice. With "a", "b" and "c" present, buying "d" appends
            // nothing and sets the flag.
            List<string> _ali = new List<string>();
            for (int i = 0; i < selectedCharModel.activeItems.Count; i++)
            {
                if (selectedCharModel.activeItems[i] != null &&
                    selectedCharModel.activeItems[i] != string.Empty &&
                    !_ali.Contains(selectedCharModel.activeItems[i]))
                {
                    _ali.Add(selectedCharModel.activeItems[i]);
                }
            }

            if (_ali.Count < 3)
            {
                for (int i = 0; i < _countItems; i++)
                {
                    selectedCharModel.activeItems.Add(uiShopModel.activeItem.itemPrefabName);
                    _sendMessageAboutFadeItem = false;
                }
            }
        }

        if (_sendMessageAboutFadeItem)
        {
            PlayerPrefs.SetInt("ActiveItemFadeInventory", 1);
            PlayerPrefs.Save();
        }
    }

    public void RemoveView()
	{
		
	}

	/// <summary>
	/// Every tab handler calls this first, so choosing a tab always starts with all tabs shown as
	/// unselected, no active item, no highlight and a hidden buy button.
	/// </summary>
	public void DisableAllbuttons ()
    {
        weappons.GetComponent<Image>().sprite = disableSprite;
        weappons.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
        // Unselected tabs show a cyan label and a gold icon, the reverse of the black styling set
        // on the selected tab.
        weappons.transform.GetChild(1).GetComponent<Image>().color = new Color32(227, 186, 79, 255);

        armor.GetComponent<Image>().sprite = disableSprite;
        armor.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
        armor.transform.GetChild(1).GetComponent<Image>().color = new Color32(227, 186, 79, 255);

        activeItem.GetComponent<Image>().sprite = disableSprite;
        activeItem.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
        activeItem.transform.GetChild(1).GetComponent<Image>().color = new Color32(227, 186, 79, 255);

        bosters.GetComponent<Image>().sprite = disableSprite;
        bosters.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
        bosters.transform.GetChild(1).GetComponent<Image>().color = new Color32(227, 186, 79, 255);

        ecoins.GetComponent<Image>().sprite = disableSprite;
        ecoins.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
        ecoins.transform.GetChild(1).GetComponent<Image>().color = new Color32(227, 186, 79, 255);

        uiShopModel.activeItem = null;

        StopBuyButtonAnimation();
        buy.gameObject.SetActive(false);
    }

    /// <summary>
    /// The tab currently shown. It starts as weappons, the enum's first member, and is read by
    /// LoadItems and StartBuyButtonAnimation.
    /// </summary>
    private ItemType itemType;

    /// <summary>
    /// A new EventTrigger is added on every call, but GetComponent returns the first one on the
    /// object, so every entry goes to that one component.
    /// </summary>
    void AddEventTrigger(GameObject go, EventTriggerType triggerType, UnityAction action)
    {
        go.AddComponent<EventTrigger>();
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = triggerType;
        entry.callback.AddListener((data) => { action.Invoke(); });
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Rebuilds the list for itemType. It destroys the old entries, applies a saved scroll offset
    /// unless it is the 1e+14f sentinel, and instantiates one ShopItem per matching JSON item from
    /// left to right. The shared image and view lists are replaced with fresh ones on every call.
    /// </summary>
    void LoadItems ()
    {
        DeleteItems ();
        //load items
        float _scrollValue = PlayerPrefs.GetFloat(scrollPositionKey, 1e+14f);
        if(_scrollValue != 1e+14f)
        {
            // A restored offset also sets y to 0.
            content.anchoredPosition = new Vector2(_scrollValue, 0);
        }

        // Starts the cursor at (2 × pivot.x + 20, 2 × pivot.y). For example, a pivot of (0, 0.5)
        // puts the first item at (20, 1).
        currentXPosition = content.pivot + new Vector2(content.pivot.x + 20.0f, content.pivot.y);


        uiShopModel.itemsImages = new List<Image>();
        uiShopModel.pushed = new List<ShopItemView>();

        // The class's weapon type comes from balance data. It is an empty string when not
        // configured.
        string _weappType = BalanceManager.Instance.GetS (selectedCharModel.className + ".ClassWeaponType",string.Empty);

        // Items are read by the keys "item0", "item1" and so on, up to the count of the items
        // object. The JSON must therefore number them contiguously from 0.
        for (int i = 0; i < node ["items"].Count; i++)
        {
            if (node ["items"] ["item" + i] ["type"].Value == itemType.ToString ())
            {
                if (itemType == ItemType.armor || itemType == ItemType.weappons)
                {

                    // A weapon is skipped when it names a weapon type that is neither the class's
                    // type nor "pistol". Weapons with an empty type are shown to every class.
                    if (itemType == ItemType.weappons &&
                        node ["items"] ["item" + i] ["ClassWeaponType"].Value != string.Empty &&
                        node ["items"] ["item" + i] ["ClassWeaponType"].Value != _weappType &&
                        node ["items"] ["item" + i] ["ClassWeaponType"].Value != "pistol")
                    {
                        continue;
                    }else if (itemType == ItemType.armor &&
                        node ["items"] ["item" + i] ["ForClass"].Value != string.Empty &&
                        node ["items"] ["item" + i] ["ForClass"].Value != selectedCharModel.className.ToString())
                    {
                        continue;
                    }
                }
				
                if(itemType == ItemType.ecoins)
                {
                    // Ecoins products for which RestoreProduct returns true are left out of the
                    // list.
                    if(PurchasesManager.RestoreProduct(node["items"]["item"+i]["purchaseId"]))
                    {
                        continue;
                    }
                }

                GameObject gg = Instantiate (Resources.Load ("Prefabs/UI/ShopItem") as GameObject);
                ShopItemView sivItem = gg.GetComponent<ShopItemView> ();

                // id is the item's index in the JSON, not its position in the list, because
                // skipped items leave gaps.
                sivItem.id = i;


                if (itemType == ItemType.armor || itemType == ItemType.weappons)
                {
                    // Armor and weapons already in the last played character's inventory are
                    // marked sold. Their glow is turned off and the sold panel is shown.
                    if (SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].Contains(node["items"]["item"+i]["systemName"].Value) == true)
                    {
                        sivItem.SoldPanel.SetActive(true);

                        sivItem.glow.SetActive(false);
                        sivItem.sold = true;

                    }
                    else
                    {
                        sivItem.SoldPanel.SetActive (false);
                        sivItem.sold = false;
                    }
                }

				gg.name = "ShopItem"+i;
                gg.transform.SetParent (content, false);
				RectTransform rtfrm = gg.GetComponent<RectTransform> ();
				rtfrm.localPosition = currentXPosition;
				// Each item advances the cursor by its width plus 20. With 200-wide items, they
				// sit at x 20, 240 and 460, and the content ends up 680 wide.
				currentXPosition += new Vector2(rtfrm.sizeDelta.x + 20.0f, 0.0f);
				// The prefab's child at index 1 must be an Image. It is collected into the model
				// and starts disabled.
				uiShopModel.itemsImages.Add (gg.transform.GetChild (1).GetComponent<Image> ());
				gg.transform.GetChild (1).GetComponent<Image> ().enabled = false;
				uiShopModel.pushed.Add (gg.GetComponent<ShopItemView> ());
            }
            else
            {
                continue;
            }
        }

        content.sizeDelta = new Vector2(currentXPosition.x, content.sizeDelta.y);
    }

    /// <summary>
    /// The content's own RectTransform is included in the results, so the name check keeps it; the
    /// content object must be named Content. Destroy takes effect only at the end of the frame, so
    /// old entries stay in the hierarchy next to the new ones until then.
    /// </summary>
    void DeleteItems ()
    {
        if (content.GetComponentsInChildren<RectTransform> ().Length > 0) {
			foreach(RectTransform rtr in content.GetComponentsInChildren<RectTransform> ()){
				if (rtr.name != "Content") {
					Destroy (rtr.gameObject);
				}
			}	
		}
    }

    /// <summary>
    /// Maps a group name to its tab button by exact match. The spelling is "bosters", so "boosters"
    /// and any unknown name fall back to the weapons tab.
    /// </summary>
    Button OpenSpecifiedGroup(string groupName)
    {
        switch (groupName)
        {
            case "weappons":
                return weappons;
            case "armor":
                return armor;
            case "activeItem":
                return activeItem;
            case "bosters":
                return bosters;
            case "ecoins":
                return ecoins;
            default:
                return weappons;
        }
    }
}
