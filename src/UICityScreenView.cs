/*
 * Drives the city hub screen. LoadView is the entry point: it applies a pending purchase, checks
 * the subscription, fills in the character info, HP bar and PVP charge slots, and wires each
 * button to dispatcher events that hide this screen and show another. PVP charges depend on time:
 * lastPvpChargeTime on the injected character model is compared with a restore interval from
 * BalanceManager. That check runs in CalculatePoints, which Update repeats every frame, and in two
 * speed-up popups that price an early restore in ecoins. Every restore updates the character
 * model, copies it into the saved user's last played character, and dispatches E_SaveProgress.
 */
using System;
using strange.extensions.command.api;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.mediation.api;
using UnityEngine.UI;
using System.Collections;
using Debug = UnityEngine.Debug;
using strange.extensions.dispatcher.api;
using UnityEngine.SceneManagement;

public class UICityScreenView : BaseView
{
    /// <summary>
    /// Localization keys for the PVP speed-up popup: its title, its description (a format string
    /// that takes the price twice), and the captions of its three buttons.
    /// </summary>
    private const string KEY_SPEEDUP_PVP_TITLE = "ui.pvp.speedup.title";
    private const string KEY_SPEEDUP_PVP_DESCRIPTION = "ui.pvp.speedup.description";
    private const string KEY_SPEEDUP_PVP_WATCHADS = "ui.pvp.watchads";
    private const string KEY_SPEEDUP_PVP_BUY = "ui.pvp.buyecoin";
    private const string KEY_SPEEDUP_PVP_SUBSCRIPTION = "ui.pvp.buysubscr";

    /// <summary>
    /// Balance keys for the PVP restore interval in seconds and the number of charge slots. Each
    /// read passes 1800 and 3 as the second argument.
    /// </summary>
    private const string KEY_PVP_RESTORETIME = "PVP.Points.PointRestore";
    private const string KEY_PVP_MAXPOINTS = "PVP.Point.MaxCount";

    /// <summary>
    /// Store product ids for the weekly and monthly subscriptions. CheckForSubscription passes them
    /// to PurchasesManager.RestoreProduct.
    /// </summary>
    private const string KEY_INAPP_WEEEK = "com.sunbeam.cyberunity.subscriptionweek2";
    private const string KEY_INAPP_MONTH = "com.sunbeam.cyberunity.subscriptionmonth2";

    /// <summary>
    /// Resource path prefix for the league sprite. UpdateIcon appends the league number directly,
    /// so league 2 loads "LeaguePanel_02".
    /// </summary>
    private const string KEY_CITY_ICON = "Textures/UI/LeaguePanels/LeaguePanel_0";
    #region View

    /// <summary>
    /// Shared character state: name, level, HP and MaxHP, PVP points and their charge time, and
    /// league. Restores change it here and then copy it into the saved user's character.
    /// </summary>
    [Inject] public CharacterBuildModel charModelSingleton { get; private set; }

    /// <summary>
    /// Its _lastScreenState is set to City before each shop opening, so the shop knows which screen
    /// it was opened from.
    /// </summary>
    [Inject] public UIShopModel uiShopModel { get; private set; }

    [Inject] public RatingModel ratingModel { get; private set; }

    /// <summary>
    /// LoadView pushes E_UICityScreenShow onto this model's screenMapStack each time the screen is
    /// shown.
    /// </summary>
    [Inject] public ScreenMapModel screenMapModel { get; private set; }

    public Text characterName;
    public Text characterLevel;
    public Text irridiyCount;
    public Text moneyCount;
    public Text timer;
    public Text getFBReward;

    public Button characters;
    public Button option;
    public Button missions;

    public Button pvpSubscription;

    public Button info;
    public Button pvp;

    public Button pvpPoints;
    /// <summary>
    /// Countdown text (minutes:seconds) for the slot that is recharging. CalculatePoints clears it
    /// whenever at least one point is available, so it stays visible only at zero points.
    /// </summary>
    public Text pvpCharge;

    public Button shop;
    public Button FB;
    public Button Video;
    public Button Leaderbord;
    public Button plus;

    public Button TimePanel;

    public Button updateLocalization;
    /// <summary>
    /// Address of the translation table that updateLocalization fetches (UpdateLocalizatiobData);
    /// empty means no fetch.
    /// </summary>
    public string localizationURL = string.Empty;

    public Image characterIcon;
    public Image charactersText;
    public Image optionsText;
    public Image missionsText;
    public Image shopText;
    public Image pvpTextImg;
    public Image pvpImg;

    public GameObject CheatPanel;
    /// <summary>
    /// Segment bar for HP. UpdateBar switches its children on from index 0 up to the fill level.
    /// </summary>
    public GameObject HPBar;
    /// <summary>
    /// Shown by UpdateTimer while HP regenerates, and hidden once regeneration ends.
    /// </summary>
    public GameObject TimerPanel;
    /// <summary>
    /// One child per PVP charge slot. Each child carries a PVPPointView, and its first child is the
    /// glow that AnimatePointGlow pulses. The child count also sets the upper limit for offering a
    /// speed-up.
    /// </summary>
    public Image pointsPanel;
    /// <summary>
    /// Rotating background per slot. CalculatePoints shows it only behind the slot that is
    /// currently recharging.
    /// </summary>
    public Image pointsBackgroundPanel;
    /// <summary>
    /// Static background per slot. It is shown behind full and empty slots and hidden behind the
    /// slot that is recharging.
    /// </summary>
    public Image pointsBacgrkoundStaticPanel;

    public Image characterCityIcon;
    public Text characterCityLeagueText;

    /// <summary>
    /// Sets up the screen each time it is shown. The order matters: AddedHP is reset before the HP
    /// math below, and CheckForSubscription runs before CalculatePoints so that hasSubscription is
    /// already known. All listeners are removed before new ones are added, so calling this
    /// repeatedly never stacks button handlers.
    /// </summary>
    public void LoadView()
    {
        if (networkCache != null)
        {
            networkCache.isNetworking = false;
        }

        dispatcher.Dispatch(EventGlobal.E_UIStartScrenHideCommand);

        // Cleared here so the HP computed further down starts from the stored HP alone.
        // UpdateTimer then writes the regenerated amount back into this field.
        SaveLoadDelete.AddedHP = 0;

        screenMapModel.screenMapStack.Push(EventGlobal.E_UICityScreenShow);
        characterIcon.sprite =
            Resources.Load<Sprite>("Textures/UI/Avatars/characters_avatars/" +
                                   CharacterAvatar.Get(charModelSingleton));
        CheatPanel.SetActive(false);
        // "ToPurcase" in PlayerPrefs holds a pending ecoin amount. It is added to money once, then
        // set to 0 and saved, so a second LoadView does not credit it again.
        if (PlayerPrefs.GetInt("ToPurcase", 0) != 0)
        {
            Log.Write("to puchase" + PlayerPrefs.GetInt("ToPurcase", 0));
            Log.Write("_user.money - before" + SaveLoadDelete._user.money.ToString());
            SaveLoadDelete._user.money += PlayerPrefs.GetInt("ToPurcase", 0);
            PlayerPrefs.SetInt("ToPurcase", 0);
            PlayerPrefs.Save();
            Log.Write("_user.money - after" + SaveLoadDelete._user.money.ToString());
            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
        }
        else
        {
            Log.Write("ToPurcase == 0");
        }

        CheckForSubscription();
        CalculatePoints();
        // This replaces the listener on pvpPoints, removing earlier ones first, like the
        // buttons below.
        InstallPointsListeners();
        // Renders the canvas through the camera named "UIMain Camera", at 50 units in front of it.
        GetComponent<Canvas>().worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
        GetComponent<Canvas>().planeDistance = 50;
        characterName.text = charModelSingleton.characterName;
        characterLevel.text = texts.GetLocalizationText("ui.level") + ": " + charModelSingleton.lvl;
        irridiyCount.text = charModelSingleton.iridium.ToString();
        moneyCount.text = SaveLoadDelete._user.money.ToString();

        characters.onClick.RemoveAllListeners();
        option.onClick.RemoveAllListeners();
        missions.onClick.RemoveAllListeners();
        info.onClick.RemoveAllListeners();
        pvp.onClick.RemoveAllListeners();
        shop.onClick.RemoveAllListeners();
        FB.onClick.RemoveAllListeners();
        Video.onClick.RemoveAllListeners();
        Leaderbord.onClick.RemoveAllListeners();
        plus.onClick.RemoveAllListeners();
        TimePanel.onClick.RemoveAllListeners();
        pvpSubscription.onClick.RemoveAllListeners();
        updateLocalization.onClick.RemoveAllListeners();


        // First shows an OK popup with a reminder about test keys. The localization fetch with
        // localizationURL is dispatched only from that popup's callback, after the user confirms.
        updateLocalization.onClick.AddListener(() =>
        {
            PopUpModel _model = new PopUpModel(PopUpModel.PopUpType.PopUpOk, "Attention",
                "Не забываем добавить ключи в TestLocalizationCommand для тестирования. Do not forget to add the keys in TestLocalizationCommand For UnitTest",
                delegate (PopUpReturnModel Result)
                {
                    dispatcher.Dispatch(EventGlobal.E_UpdateLocalizationData, localizationURL);
                });
            dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, _model);
        });

        characters.onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
            Log.Write("Characters");
            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
            dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
            dispatcher.Dispatch(EventGlobal.E_UISelectCharacterShow);
        });

        option.onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");

            var _model = new UIOptionModel(UIOptionModel.LastScreenState.City);
            dispatcher.Dispatch(EventGlobal.E_UIOptionScreenShow, _model);
            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
            dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
        });
        // Clears isPVP before the mission select opens, so the next fight is treated as a normal
        // mission rather than PVP.
        missions.onClick.AddListener(() =>
        {
            charModelSingleton.isPVP = false;
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
            dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
            dispatcher.Dispatch(EventGlobal.E_UISelectMissionShow);

        });

        info.onClick.AddListener(() =>
        {
            charModelSingleton.isPVP = false;
            SFXManager.PlaySFX("UIpressNeutral");
      

            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
            dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
            dispatcher.Dispatch(EventGlobal.E_UIShowDailyMission);
        });
        // Opens the shop on its subscription page. open_ecoins_in_shop then clicks the ecoins tab
        // one frame later.
        pvpSubscription.onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
            uiShopModel._lastScreenState = UIShopModel.LastScreenState.City;

            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
            dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
            dispatcher.Dispatch(EventGlobal.E_UIShopScreenShowSubscription);
            
            CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
        });

        // If a point is available or a subscription is active, the player goes straight to the
        // inventory in PVP mode. Otherwise a speed-up popup offers to restore one point early. The
        // popup is shown only when there are fewer points than slots, the stored charge time
        // parses, and part of the restore interval remains. If the time does not parse, the
        // FormatException is caught and nothing is shown.
        pvp.onClick.AddListener(() =>
        {
            if (charModelSingleton.pvpPoints > 0 || hasSubscription)
            {

                AnalyticManager.ReportEvent("pvp_button_click");

                SFXManager.PlaySFX("UIpressNeutral");
                charModelSingleton.isPVP = true;

                dispatcher.Dispatch(EventGlobal.E_UIInventoryShow);
                dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
            }
            else
            {
                // maxPoints is read here but not used in this branch. The restore interval is not
                // shortened for subscribers here, because subscribers never reach this branch.
                int maxPoints = BalanceManager.Instance.GetI(KEY_PVP_MAXPOINTS, 3);
                int pvpRestoreTime = BalanceManager.Instance.GetI(KEY_PVP_RESTORETIME, 1800);

                int _needECoinsToRestore = 0;
                if (charModelSingleton.pvpPoints < pointsPanel.transform.childCount)
                {
                    DateTime _curTime = DateTime.Now;
                    try
                    {
                        // Elapsed seconds since the last charge. For example, with an interval of
                        // 1800 and 1000 seconds elapsed, _secondsLeast is 800.
                        int _curSeconds =
                            (int) (_curTime - DateTime.Parse(charModelSingleton.lastPvpChargeTime)).TotalSeconds;
                        int _secondsLeast = pvpRestoreTime - _curSeconds;
                        if (_secondsLeast > 0)
                        {
                            // The price is piecewise linear in the remaining seconds. For example,
                            // 1000 s gives (int)(0.00537*940)+1 = 6, 7200 s gives
                            // (int)(0.0029*3600)+20 = 30, and 90000 s gives
                            // (int)(0.00143*3600)+260 = 265.
                            if (_secondsLeast == 0)
                            {
                                _needECoinsToRestore = 0;
                            }
                            else if (_secondsLeast <= 60)
                            {
                                _needECoinsToRestore = 1;
                            }
                            else if (_secondsLeast <= 3600)
                            {
                                _needECoinsToRestore = (int) (0.0053672316f * (_secondsLeast - 60f)) + 1;
                            }
                            else if (_secondsLeast <= 86400)
                            {
                                _needECoinsToRestore = (int) (0.0028985508f * (_secondsLeast - 3600f)) + 20;
                            }
                            else
                            {
                                _needECoinsToRestore = (int) (0.0014274692f * (_secondsLeast - 86400f)) + 260;
                            }
                            // Keeps the price at 1 ecoin or more.
                            if (_needECoinsToRestore <= 0) _needECoinsToRestore = 1;
                            Log.Write("Clear eCoins price to restore " + _secondsLeast + " seconds is :" +
                                      _needECoinsToRestore + " and x10 " + (_needECoinsToRestore*10));
                            // Builds a three-action popup: option 1 is a video ad, option 2 pays
                            // ecoins, option 3 opens the subscription shop. The price fills the
                            // description twice, once with " Ecoins" added. The last argument
                            // passes whether a video is available right now.
                            PopUpModel _model = new PopUpModel(
                                PopUpModel.PopUpType.PopUpThreeActions,
                                LocalizationManager.instance.GetLocalizationText(KEY_SPEEDUP_PVP_TITLE),
                                string.Format(
                                    LocalizationManager.instance.GetLocalizationText(
                                        KEY_SPEEDUP_PVP_DESCRIPTION),
                                    _needECoinsToRestore + " Ecoins", _needECoinsToRestore),
                                texts.GetLocalizationText(KEY_SPEEDUP_PVP_WATCHADS), texts.GetLocalizationText(KEY_SPEEDUP_PVP_BUY),
                                texts.GetLocalizationText(KEY_SPEEDUP_PVP_SUBSCRIPTION),
                                delegate(PopUpReturnModel Result)
                                {
                                    if (Result.status ==
                                        PopUpReturnModel.PopUpReturn.PopUpPressVariant1)
                                    {
                                        Log.Write("Selected restore points by ads");
                                        // The point is granted only in the callback of PlayAVideo.
                                        // If no video is available, the popup is simply hidden.
                                        if (AdColonyTest.GetIsVideoAwailable())
                                        {
                                            AdColonyTest.PlayAVideo(() =>
                                            {
                                                Log.Write("getting pvp point by video ads");
                                                AnalyticManager.ReportEvent("ad_button_click", "ads_pvp");
                                                // pvpPoints is incremented without a check against
                                                // the maximum. lastPvpChargeTime is then reset, so
                                                // the next slot's countdown starts over from now.
                                                charModelSingleton.pvpPoints++;
                                                charModelSingleton.lastPvpChargeTime = DateTime.Now.ToString();
                                                CharacterBuildModel.instance.UpdateField(charModelSingleton);
                                                SaveLoadDelete._user
                                                    .characters[SaveLoadDelete._user.lastPlayedCharacterId]
                                                    .UpdateField(CharacterBuildModel.instance);
                                                dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                                            });
                                        }
                                        else
                                        {
                                            dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                                        }
                                    }
                                    else if (Result.status ==
                                             PopUpReturnModel.PopUpReturn.PopUpPressVariant2)
                                    {
                                        Log.Write("Selected restore points by ECOINS");
                                        // Pays with the price computed when the popup opened. If
                                        // the balance is too low, the ecoins shop opens instead.
                                        if (SaveLoadDelete._user.money >= _needECoinsToRestore)
                                        {
                                            Log.Write("Restoring pvp point by ecoins", "color=green", "size=20");
                                            charModelSingleton.pvpPoints++;
                                            charModelSingleton.lastPvpChargeTime = DateTime.Now.ToString();
                                            CharacterBuildModel.instance.UpdateField(charModelSingleton);

                                            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId]
                                                .UpdateField(CharacterBuildModel.instance);
                                            SaveLoadDelete._user.money -= _needECoinsToRestore;
                                            // Clamps the balance at zero. The balance check above
                                            // normally keeps it non-negative already.
                                            if (SaveLoadDelete._user.money < 0)
                                            {
                                                Log.Warning("We somehow get money < 0!");
                                                SaveLoadDelete._user.money = 0;
                                            }
                                            UpdateEcoins(SaveLoadDelete._user.money);

                                            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                                        }
                                        else
                                        {
                                            uiShopModel._lastScreenState = UIShopModel.LastScreenState.City;
                                            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
                                            dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
                                            dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
                                            CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
                                        }
                                    }
                                    else if (Result.status ==
                                             PopUpReturnModel.PopUpReturn.PopUpPressVariant3)
                                    {
                                        SFXManager.PlaySFX("UIpressNeutral");
                                        uiShopModel._lastScreenState = UIShopModel.LastScreenState.City;

                                        dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
                                        dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
                                        dispatcher.Dispatch(EventGlobal.E_UIShopScreenShowSubscription);

                                        CoroutineExecutor.instance.Execute(open_ecoins_in_shop());

                                    }
                                    else
                                    {
                                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                                    }

                                    // Runs after every branch, so the popup closes whatever the
                                    // choice.
                                    dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                                },AdColonyTest.GetIsVideoAwailable());
                            dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, _model);
                        }
                        else
                        {
                            Log.Write("Seconds least to restore : INFINITY OR NEGATIVE");
                        }
                    }
                    catch (FormatException ex)
                    {
                    }
                }
            }
        });
        shop.onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
            uiShopModel._lastScreenState = UIShopModel.LastScreenState.City;

            dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
            dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
        });
        FB.onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_FBInvateFriends);
        });
        Video.onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
            // Stops this view's coroutines (point glow, background rotation, HP timer) before the
            // intro plays.
            StopAllCoroutines();
            intro.LoadIntro();
        });
        Leaderbord.onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
            AchievmentandLeaderbordManager.ShowLeaderboardUI(AchievmentandLeaderbordManager.leaderboardId1);
        });
        // Opens the shop directly on the ecoins tab. Unlike the shop button, it does not set
        // _lastScreenState.
        plus.onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
            dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
            CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
        });
        TimePanel.onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_UIShowHealthRecoverPopup);
        });
        
        // Current HP is the stored HP plus AddedHP (0 at this point), capped at MaxHP. The
        // regeneration timer starts only when HP is below the maximum.
        var _currentHP = charModelSingleton.HP + SaveLoadDelete.AddedHP;
        if (_currentHP > charModelSingleton.MaxHP)
        {
            _currentHP = charModelSingleton.MaxHP;
        }
        if (_currentHP < charModelSingleton.MaxHP)
        {
            StartCoroutine(UpdateTimer(timer));
        }

        UpdateBar(HPBar, (int) _currentHP, charModelSingleton.MaxHP);
        UpdateIcon();
        // Only dispatches the league request. UpdateIcon reads the league values already on the
        // character model.
        GetCityLeague();
    }
    private void GetCityLeague()
    {
        dispatcher.Dispatch(EventGlobal.E_WWWGetLeage);
    }
    /// <summary>
    /// Loads the sprite for currentLeague and logs an error if it is missing, leaving the old
    /// sprite in place. currentLeagueGroup 1 to 4 is shown as a Roman numeral. Any other value
    /// leaves the text unchanged.
    /// </summary>
    public void UpdateIcon()
    {
        string numb = "1";
        numb =  charModelSingleton.currentLeague.ToString();

        Sprite _leagueImg = Resources.Load<Sprite>(KEY_CITY_ICON + numb);
        if (_leagueImg != null)
        {
            characterCityIcon.sprite = _leagueImg;
        }
        else
        {
            Log.Error("There is no icon in:" + KEY_CITY_ICON + numb);
        }
        switch (charModelSingleton.currentLeagueGroup)
        {
            case 1:
                characterCityLeagueText.text = "I";
                break;
            case 2:
                characterCityLeagueText.text = "II";
                break;
            case 3:
                characterCityLeagueText.text = "III";
                break;
            case 4:
                characterCityLeagueText.text = "IV";
                break;
        }
    }

    /// <summary>
    /// Hides the reward hint only when both the "FacebookInvite" and "FacebookLogin" prefs equal 1.
    /// Otherwise the label keeps its current state.
    /// </summary>
    public void CheckFBText()
    {
        if (PlayerPrefs.GetInt("FacebookInvite", 0) == 1 && PlayerPrefs.GetInt("FacebookLogin", 0) == 1)
        {
            getFBReward.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Subscription
    /// <summary>
    /// True while a subscription is active. It lets the PVP button work at zero points and cuts the
    /// restore interval to 5 seconds in CalculatePoints.
    /// </summary>
    public bool hasSubscription = false;

    /// <summary>
    /// subscriptionBuyingDate holds the end of the subscription, not the purchase date: the restore
    /// paths below write now plus 7 or 30 days into it. If that date is not in the future, the code
    /// tries to restore the weekly product first, then the monthly one. A success saves the new end
    /// date. Finally the subscription icon is dimmed or shown.
    /// </summary>
    private void CheckForSubscription()
    {
        Log.Write("SUBSCRIPTION WILL END:" + SaveLoadDelete._user.subscriptionBuyingDate + ", today:" + DateTime.Now);
        // An empty string means no subscription has been recorded, so the code skips parsing and
        // goes to the store restore.
        if (SaveLoadDelete._user.subscriptionBuyingDate != string.Empty)
        {

            DateTime _subsDateEnd = DateTime.Parse(SaveLoadDelete._user.subscriptionBuyingDate);
            DateTime _dateNow = DateTime.Now;
            if (_subsDateEnd > _dateNow)
            {
                hasSubscription = true;
            }
            else
            {
                hasSubscription = false;
            }
        }
        else
        {
            hasSubscription = false;
        }

        if (!hasSubscription)
        {
            if (PurchasesManager.RestoreProduct(KEY_INAPP_WEEEK))
            {
                Log.Write("Adding week to subscriptions, case PurchaseManager said, that -" + KEY_INAPP_WEEEK +"- is awailable");
                SaveLoadDelete._user.subscriptionBuyingDate = DateTime.Now.AddDays(7).ToString();
                dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                hasSubscription = true;
            }
            else
            {
                if (PurchasesManager.RestoreProduct(KEY_INAPP_MONTH))
                {
                    Log.Write("Adding month to subscriptions, case PurchaseManager said, that -" + KEY_INAPP_MONTH + "- is awailable");
                    SaveLoadDelete._user.subscriptionBuyingDate = DateTime.Now.AddDays(30).ToString();
                    dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                    hasSubscription = true;
                }
            }
        }
        if (hasSubscription)
        {
            ShowSubscriptionIcon();
        }
        else
        {
            HideSubscriptionIcon();
        }
    }
    /// <summary>
    /// Sets alpha to 1 on the Image of every direct child of the subscription button.
    /// HideSubscriptionIcon does the same with 0.3. Children without an Image are skipped.
    /// </summary>
    private void ShowSubscriptionIcon()
    {
        float alpha = 1f;
        if (pvpSubscription != null && pvpSubscription.transform.childCount > 0)
        {
            for(int i =0;i< pvpSubscription.transform.childCount; i++)
            {
                Image img = pvpSubscription.transform.GetChild(i).GetComponent<Image>();
                if (img != null)
                {
                    Color col = img.color;
                    col.a = alpha;
                    img.color = col;
                }
            }
        }
    }
    private void HideSubscriptionIcon()
    {
        float alpha = 0.3f;
        if (pvpSubscription != null && pvpSubscription.transform.childCount > 0)
        {
            for (int i = 0; i < pvpSubscription.transform.childCount; i++)
            {
                Image img = pvpSubscription.transform.GetChild(i).GetComponent<Image>();
                if (img != null)
                {
                    Color col = img.color;
                    col.a = alpha;
                    img.color = col;
                }
            }
        }
    }
    #endregion

    #region pvpManager

  
    /// <summary>
    /// Runs CalculatePoints every frame, so slots and countdown follow the clock and points
    /// regenerate while the screen is open.
    /// </summary>
    void Update()
    {
        CalculatePoints();
    }

    /// <summary>
    /// Walks the slots that exist, up to maxPoints. Slots below pvpPoints are shown full, the slot
    /// at index pvpPoints is recharging, and slots above are empty. When the recharge interval has
    /// passed, points are added and the method returns at once; the other slots are redrawn on the
    /// next frame.
    /// </summary>
    private void CalculatePoints()
    {
        int maxPoints = BalanceManager.Instance.GetI(KEY_PVP_MAXPOINTS, 3);
        int pvpRestoreTime = BalanceManager.Instance.GetI(KEY_PVP_RESTORETIME, 1800);
        if (hasSubscription)
        {
            // Subscribers get a 5-second interval, so with 20 s elapsed they gain 20/5 = 4 points,
            // capped at maxPoints.
            pvpRestoreTime = 5;//5 sec restore for subscription activated
        }
        for (int i = 0; i < maxPoints; i++)
        {
            if (pointsPanel.transform.childCount > i)
            {
                // The slot at index pvpPoints is the one recharging. When all points are full, no
                // slot matches this test.
                if (charModelSingleton.pvpPoints == i && charModelSingleton.pvpPoints != maxPoints)//restore of current point
                {

                    PVPPointView _point = pointsPanel.transform.GetChild(i).GetComponent<PVPPointView>();
                    if (_point != null)
                    {
                        string _time = "59:59";
                        DateTime _curTime = DateTime.Now;
                        try
                        {
                            int _curSeconds = (int)(_curTime - DateTime.Parse(charModelSingleton.lastPvpChargeTime)).TotalSeconds;
                            if (_curSeconds > pvpRestoreTime)//if time gone
                            {
                                // Grants one point per full interval elapsed. For example, 4000 s
                                // elapsed at 1800 gives 2 points, capped at maxPoints. The charge
                                // time is then reset to now, so any leftover part of an interval
                                // is dropped.
                                int _addPvpPoints = Mathf.Abs(_curSeconds) / pvpRestoreTime;
                                Log.Write("Adding pvp points " + _addPvpPoints);

                                charModelSingleton.pvpPoints += _addPvpPoints;
                                if (charModelSingleton.pvpPoints > maxPoints)
                                {
                                    charModelSingleton.pvpPoints = maxPoints;
                                }
                                charModelSingleton.lastPvpChargeTime = DateTime.Now.ToString();
                                CharacterBuildModel.instance.UpdateField(charModelSingleton);
                                SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
                                dispatcher.Dispatch(EventGlobal.E_SaveProgress);

                                _point.Install(true);

                                return;
                            }
                            else
                            {
                                // Formats the remaining time as minutes:seconds and pads the
                                // seconds to two digits. For example, 800 s shows "13:20" and 125
                                // s shows "2:05". Minutes are not padded.
                                int _secondsLeast = pvpRestoreTime - _curSeconds;
                                if (_secondsLeast % 60 >= 10)
                                {
                                    _time = (_secondsLeast / 60) + ":" + (_secondsLeast % 60);
                                }
                                else
                                {
                                    _time = (_secondsLeast / 60) + ":0" + (_secondsLeast % 60);
                                }
                                _point.Install(false);
                                pvpCharge.text = _time;
                            }
                        }
                        catch (FormatException ex)
                        {
                        }
                    }
                    if (pointsBacgrkoundStaticPanel.transform.childCount > i)
                    {
                        pointsBacgrkoundStaticPanel.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    if (pointsBackgroundPanel.transform.childCount > i)
                    {
                        pointsBackgroundPanel.transform.GetChild(i).gameObject.SetActive(true);
                    }
                }
                else if (charModelSingleton.pvpPoints > i)
                {
                    PVPPointView _point = pointsPanel.transform.GetChild(i).GetComponent<PVPPointView>();
                    if (_point != null)
                    {
                        _point.Install(true);
                    }
                    if (pointsBacgrkoundStaticPanel.transform.childCount > i)
                    {
                        pointsBacgrkoundStaticPanel.transform.GetChild(i).gameObject.SetActive(true);
                    }
                    if (pointsBackgroundPanel.transform.childCount > i)
                    {
                        pointsBackgroundPanel.transform.GetChild(i).gameObject.SetActive(false);
                    }

                }
                else if (charModelSingleton.pvpPoints < i)
                {
                    PVPPointView _point = pointsPanel.transform.GetChild(i).GetComponent<PVPPointView>();
                    if (_point != null)
                    {
                        _point.Install(false);
                    }
                    if (pointsBacgrkoundStaticPanel.transform.childCount > i)
                    {
                        pointsBacgrkoundStaticPanel.transform.GetChild(i).gameObject.SetActive(true);
                    }
                    if (pointsBackgroundPanel.transform.childCount > i)
                    {
                        pointsBackgroundPanel.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }
        // After the loop: at full points the countdown is cleared. With any point available, the
        // PVP button is fully opaque and interactable. At zero points its text and icon drop to
        // alpha 0.3.
        if (charModelSingleton.pvpPoints == maxPoints)
        {
            pvpCharge.text = string.Empty;
        }
        if (charModelSingleton.pvpPoints > 0)
        {
            Color _test = pvp.image.color;
            pvp.image.color = _test;
            _test = pvpTextImg.color;
            _test.a = 1f;
            pvpTextImg.color = _test;
            _test = pvpImg.color;
            _test.a = 1f;
            pvpImg.color = _test;
            pvp.interactable = true;
            pvpCharge.text = string.Empty;
        }
        else
        {
            //inactive state
            Color _test = pvp.image.color;
            pvp.image.color = _test;
            _test = pvpTextImg.color;
            _test.a = 0.3f;
            pvpTextImg.color = _test;
            _test = pvpImg.color;
            _test.a = 0.3f;
            pvpImg.color = _test;
        }
    }

    /// <summary>
    /// Pulses the glow image's alpha between 0 and 0.7 at 1/1.4 per second, so each rise or fall
    /// takes about one second. The loop never ends by itself; it stops only when the coroutine is
    /// stopped. The final yield is reached only when the glow has no Image.
    /// </summary>
    IEnumerator AnimatePointGlow(Transform _glow)
    {
        Image _img = _glow.GetComponent<Image>();
        if (_img != null)
        {
            float _alphaMin = 0;
            float _alphaMax = 0.7f;
            float _animationTime = 1.4f;
            float _animationSpeed = 1F / _animationTime;

            Color _col = _img.color;

            bool _rising = true;

            _col.a = 0;
            _img.color = _col;

            while (true)
            {
                if (_rising)
                {
                    if (_col.a < _alphaMax)
                    {
                        _col.a += Time.deltaTime * _animationSpeed;
                        _img.color = _col;
                    }
                    else
                    {
                        _rising = false;
                    }
                }
                else
                {
                    if (_col.a > _alphaMin)
                    {
                        _col.a -= Time.deltaTime * _animationSpeed;
                        _img.color = _col;
                    }
                    else
                    {
                        _rising = true;
                    }
                }
                yield return new WaitForEndOfFrame();
            }
        }
        yield return null;
    }

    /// <summary>
    /// Spins the object about its z axis at 180 degrees per second, a half turn each second, until
    /// the coroutine is stopped.
    /// </summary>
    IEnumerator AnimateBackgroundRotation(Transform _objToRotate)
    {
        float _rotationSpeed = 180;
        while (true)
        {
            _objToRotate.Rotate(Vector3.forward * _rotationSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Starts the glow and rotation animations for every slot, then sets the charge-panel click to
    /// the same speed-up popup as the PVP button. This version has no 1-ecoin floor, and it reads
    /// the restore interval once, when the listener is installed. Each LoadView call starts a new
    /// set of animation coroutines.
    /// </summary>
    private void InstallPointsListeners()
    {
        Log.Write("Current pvpPoints:" + charModelSingleton.pvpPoints + "!");
        int maxPoints = BalanceManager.Instance.GetI(KEY_PVP_MAXPOINTS, 3);
        int pvpRestoreTime = BalanceManager.Instance.GetI(KEY_PVP_RESTORETIME, 1800);

        for (int i = 0; i < pointsPanel.transform.childCount; i++)
        {
            if (pointsPanel.transform.GetChild(i).childCount > 0)
            {
                StartCoroutine(AnimatePointGlow(pointsPanel.transform.GetChild(i).GetChild(0)));
            }
            if (pointsBackgroundPanel.transform.childCount > i)
            {
                StartCoroutine(AnimateBackgroundRotation(pointsBackgroundPanel.transform.GetChild(i)));
            }

        }

        pvpPoints.onClick.RemoveAllListeners();
        pvpPoints.onClick.AddListener(() =>
        {
          
            int _needECoinsToRestore=0;
            // Offered only while there are fewer points than slots and part of the interval
            // remains. If the charge time does not parse, the popup is not shown.
            if (charModelSingleton.pvpPoints < pointsPanel.transform.childCount) {

            
            DateTime _curTime = DateTime.Now;
            try
            {
                int _curSeconds = (int)(_curTime - DateTime.Parse(charModelSingleton.lastPvpChargeTime)).TotalSeconds;
                int _secondsLeast = pvpRestoreTime - _curSeconds;
                if (_secondsLeast > 0)
                {
                    if (_secondsLeast == 0)
                    {
                        _needECoinsToRestore = 0;
                    }
                    else if (_secondsLeast <= 60)
                    {
                        _needECoinsToRestore = 1;
                    }
                    else if (_secondsLeast <= 3600)
                    {
                        _needECoinsToRestore = (int)(0.0053672316f * (_secondsLeast - 60f)) + 1;
                    }
                    else if (_secondsLeast <= 86400)
                    {
                        _needECoinsToRestore = (int)(0.0028985508f * (_secondsLeast - 3600f)) + 20;
                    }
                    else
                    {
                        _needECoinsToRestore = (int)(0.0014274692f * (_secondsLeast - 86400f)) + 260;
                    }
                    Log.Write("Clear eCoins price to restore " + _secondsLeast + " seconds is :" + _needECoinsToRestore + " and x10 " + (_needECoinsToRestore * 10));
                    PopUpModel _model = new PopUpModel(
                    PopUpModel.PopUpType.PopUpThreeActions,
                    LocalizationManager.instance.GetLocalizationText(KEY_SPEEDUP_PVP_TITLE),
                    string.Format(
                        LocalizationManager.instance.GetLocalizationText(
                            KEY_SPEEDUP_PVP_DESCRIPTION), _needECoinsToRestore + " Ecoins", _needECoinsToRestore), 
                            texts.GetLocalizationText(KEY_SPEEDUP_PVP_WATCHADS), texts.GetLocalizationText(KEY_SPEEDUP_PVP_BUY),
                             texts.GetLocalizationText(KEY_SPEEDUP_PVP_SUBSCRIPTION),
                    delegate (PopUpReturnModel Result)
                    {
                        if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressVariant1)
                        {
                            Log.Write("Selected restore points by ads");
                            if (AdColonyTest.GetIsVideoAwailable())
                            {
                                AdColonyTest.PlayAVideo(() =>
                                {
                                    Log.Write("getting pvp point by video ads");
                                    AnalyticManager.ReportEvent("ad_button_click", "ads_pvp");
                                    charModelSingleton.pvpPoints++;
                                    charModelSingleton.lastPvpChargeTime = DateTime.Now.ToString();
                                    CharacterBuildModel.instance.UpdateField(charModelSingleton);
                                    SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId]
                                        .UpdateField(CharacterBuildModel.instance);
                                    dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                                });
                            }
                            else {
                                dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                            }
                        }
                        else if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressVariant2)
                        {
                                 // Recomputes the price at the moment ecoins are chosen, using the
                                 // same tiers. Time spent with the popup open therefore lowers the
                                 // charge. If the charge time fails to parse here, the price stays
                                 // 0.
                                 _needECoinsToRestore = 0;
            if (charModelSingleton.pvpPoints < pointsPanel.transform.childCount) {

            
             _curTime = DateTime.Now;
            try
            {
                 _curSeconds = (int)(_curTime - DateTime.Parse(charModelSingleton.lastPvpChargeTime)).TotalSeconds;
                 _secondsLeast = pvpRestoreTime - _curSeconds;
                if (_secondsLeast > 0)
                {
                    if (_secondsLeast == 0)
                    {
                        _needECoinsToRestore = 0;
                    }
                    else if (_secondsLeast <= 60)
                    {
                        _needECoinsToRestore = 1;
                    }
                    else if (_secondsLeast <= 3600)
                    {
                        _needECoinsToRestore = (int)(0.0053672316f * (_secondsLeast - 60f)) + 1;
                    }
                    else if (_secondsLeast <= 86400)
                    {
                        _needECoinsToRestore = (int)(0.0028985508f * (_secondsLeast - 3600f)) + 20;
                    }
                    else
                    {
                        _needECoinsToRestore = (int)(0.0014274692f * (_secondsLeast - 86400f)) + 260;
                    }
                }
            }
            catch { }
            }
                            Log.Write("Selected restore points by ECOINS");
                            // With the recomputed price, a player with enough money gets the point
                            // and the balance is reduced. Otherwise the ecoins shop opens.
                            if (SaveLoadDelete._user.money >= _needECoinsToRestore)
                            {
                                Log.Write("Restoring pvp point by ads", "color=green", "size=20");
                                charModelSingleton.pvpPoints++;
                                charModelSingleton.lastPvpChargeTime = DateTime.Now.ToString();
                                CharacterBuildModel.instance.UpdateField(charModelSingleton);
                                SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId]
                                    .UpdateField(CharacterBuildModel.instance);
                                SaveLoadDelete._user.money -= _needECoinsToRestore;
                                if (SaveLoadDelete._user.money < 0)
                                {
                                    Log.Warning("We somehow get money < 0!");
                                    SaveLoadDelete._user.money = 0;
                                }
                                UpdateEcoins(SaveLoadDelete._user.money);

                                dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                            }
                            else
                            {
                                uiShopModel._lastScreenState = UIShopModel.LastScreenState.City;
                                dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
                                dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
                                dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
                                CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
                            }
                        }
                        else if (Result.status ==
                                 PopUpReturnModel.PopUpReturn.PopUpPressVariant3)
                        {
                            SFXManager.PlaySFX("UIpressNeutral");
                            uiShopModel._lastScreenState = UIShopModel.LastScreenState.City;

                            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
                            dispatcher.Dispatch(EventGlobal.E_UICityScreenHide);
                            dispatcher.Dispatch(EventGlobal.E_UIShopScreenShowSubscription);

                            CoroutineExecutor.instance.Execute(open_ecoins_in_shop());

                        }
                        else
                        {
                            dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                        }

                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                    }, AdColonyTest.GetIsVideoAwailable());
                    dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, _model);
                }
                else
                {
                    Log.Write("Seconds least to restore : INFINITY OR NEGATIVE");
                }
            }
            catch (FormatException ex)
            {
            }
            }
        });
    }

    #endregion

    /// <summary>
    /// Writes the balance to the money label. The ecoin purchase paths call it after changing the
    /// balance.
    /// </summary>
    public void UpdateEcoins(int _count)
    {
        moneyCount.text = _count.ToString();
    }

    /// <summary>
    /// Switches on the first index+1 children, where index = (int)(current/max*9) - 1, clamped at
    /// 0. For example, 50 of 100 gives (int)4.5 - 1 = 3, so children 0 to 3 are on. At least one
    /// segment stays lit. Below max, the last child is forced off, so a full bar appears only at
    /// max.
    /// </summary>
    public void UpdateBar(GameObject bar, int current, int max)
    {
        int index = (int)(((float)current / (float)max) * 9) - 1;
        if (index < 0) index = 0;

        for (int i = 0; i < bar.transform.childCount; i++)
        {
            if (i <= index)
            {
                bar.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                bar.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        if (current < max)
        {
            bar.transform.GetChild((bar.transform.childCount - 1)).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Requests the HP coefficient, then sets AddedHP to the seconds since the last save (in UTC)
    /// times HPRecoverCoef. After one frame it shows the timer panel. Every 0.1 s it redraws
    /// charModelSingleton.timer and the bar until HP plus AddedHP reaches MaxHP. The coroutine does
    /// not change either value after the first frame, so the loop ends only when their sum reaches
    /// MaxHP.
    /// </summary>
    public IEnumerator UpdateTimer(Text _timer)
    {
        dispatcher.Dispatch(EventGlobal.E_GetHPCoef);

        float coef = charModelSingleton.HPRecoverCoef;
        TimeSpan timeGone = DateTime.UtcNow - SaveLoadDelete.LastSavedDate;

        // For example, 600 s since the last save with a coefficient of 0.05 adds 30 HP.
        float addedHP = (float)timeGone.TotalSeconds * coef;

        SaveLoadDelete.AddedHP = addedHP;
        yield return new WaitForEndOfFrame();

        Log.Write("HP:" + charModelSingleton.HP + " added hp:" + SaveLoadDelete.AddedHP + " charModel " + charModelSingleton.MaxHP);

        float _curHP = charModelSingleton.HP + SaveLoadDelete.AddedHP;

        if (_curHP <= charModelSingleton.MaxHP)
        {
            TimerPanel.SetActive(true);
            Log.Write(Time.time + " is time to show timer");
            _curHP = charModelSingleton.HP + SaveLoadDelete.AddedHP;

            while (_curHP < charModelSingleton.MaxHP)
            {
                _curHP = charModelSingleton.HP + SaveLoadDelete.AddedHP;

                _timer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", charModelSingleton.timer.Hours, charModelSingleton.timer.Minutes, charModelSingleton.timer.Seconds);
                UpdateBar(HPBar, (int)(_curHP), charModelSingleton.MaxHP);
                yield return new WaitForSeconds(0.1f);
            }
            Log.Write("HP:" + charModelSingleton.HP + " added hp:" + SaveLoadDelete.AddedHP + " charModel " + charModelSingleton.MaxHP);

            // Draws the bar as completely full once regeneration has finished.
            UpdateBar(HPBar, charModelSingleton.MaxHP, charModelSingleton.MaxHP);
        }
        else
        {
            TimerPanel.SetActive(false);
            UpdateBar(HPBar, (int)(_curHP), charModelSingleton.MaxHP);
        }
        Log.Write(Time.time + " is time to hide timer");
        TimerPanel.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Waits one frame so the shop shown by the dispatched event can appear, then finds the
    /// UIShopView and clicks its ecoins tab. Callers run it on CoroutineExecutor.instance rather
    /// than on this view.
    /// </summary>
    IEnumerator open_ecoins_in_shop()
    {
        yield return new WaitForEndOfFrame();

        UnityEngine.Object.FindObjectOfType<UIShopView>().ecoins.onClick.Invoke();
    }
    public void RemoveView()
    {
    }
}
