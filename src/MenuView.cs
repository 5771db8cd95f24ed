/*
 * Runs the in-mission HUD and pause menu. It keeps a static singleton, wires the menu, weapon and
 * parallel world buttons when LoadView is called, and fills a booster panel with icons
 * instantiated from a Resources prefab. Outside network play, pausing sets Time.timeScale to 0 and
 * GameManager.pause, and UnpauseGame restores a saved speed; ChangeMenuButton slides the
 * pause-menu buttons using the shared static _menuState. Exit syncs the character model, chooses
 * the HP to keep, requests a save and pops screenMapStack to pick the UI scene to load. Other
 * methods fade or restore the user and helper HP bars, show door popups, and track parallel world
 * points toward a cap of 12.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using System.Timers;
using System;
using strange.extensions.dispatcher.api;
using UnityEngine.Events;
using SimpleJSON;

/// <summary>
/// Scene view for the gameplay HUD, pause menu and door popups. It reads game singletons directly
/// and reaches the rest of the game through dispatched EventGlobal events.
/// </summary>
public class MenuView : BaseView
{
    /// <summary>
    /// LoadView finds this by object name and switches it to camera-space rendering; OpenOption
    /// disables it while the options screen is shown.
    /// </summary>
    [HideInInspector]
    public Canvas MainCanvas;

    /// <summary>
    /// Read by the parallel world button click. Only ReadyToStart turns the mode on, and that click
    /// then moves the state to SKillWaiting.
    /// </summary>
    [HideInInspector]
    public ParalelWorldButtonState paralelWorlButtonState;
    /// <summary>
    /// Static, so every MenuView shares it. It records which pause-menu button ChangeMenuButton
    /// last slid out, so the next call can slide that one back.
    /// </summary>
    [HideInInspector]
    public static MenuState _menuState = MenuState.None;

    /// <summary>
    /// LoadView deactivates this once the view is set up.
    /// </summary>
    public GameObject ParallelWorldReycastBlocker;
    public GameObject UserBar;
    public GameObject HelperBar;

    public GameObject Pause;
    public GameObject MainMenu;
    public GameObject DoorIsBroken;
    public GameObject DoorCancel;
    public GameObject FlowerPanel;
    public GameObject QuestPanel;
    public GameObject SwitchWeapponButton;
    public GameObject EnemyPanel;
    public GameObject PvP;
    public RectTransform boosterstransform;
    /// <summary>
    /// Checked by the parallel world button; when false, the button shows the
    /// main-player-not-active warning instead of going on.
    /// </summary>
    [HideInInspector]
    public bool PlayerActive = true;
    public Text PvPSkipText;

    public Button ResumeButton;
    public Button OptionButton;
    public Button ExitButton;

    public Button MenuButton;
    public Button WeapponPanel;
    public Button ParalelWorldButton;

    public Image paralelworldPointsProgress;
    public Image paralelWorldPointGlow;
    public Image paralelWorldButtonNormal;
    public Image paralelWorldButtonGlow;
    public Image paralelWorldIcon;

    [Header("Weapon:")]
    public Sprite Automat;
    public Sprite Pistol;

    /// <summary>
    /// Tint given to the root Image of a bar by ShowUserBar and ShowHelperBar; the Hide and faded
    /// variants use white instead.
    /// </summary>
    private Color32 defaultBarColor = new Color32(0, 236, 255, 255);

    //Gamplay parameters
    [HideInInspector]
    public int paraleleWorldPoints = 0;
    [HideInInspector]
    public int paraleleWorldQuickTimePoints = 0;

    /// <summary>
    /// While true, DeEquipWeapon returns at once; the AnDeEquipWeapon coroutine clears it once the
    /// character is back in its idle state.
    /// </summary>
    public bool lockDeEquipWeapon = false;

    /// <summary>
    /// Singleton reference claimed by the first MenuView whose Awake runs.
    /// </summary>
    public static MenuView instance = null;

    /// <summary>
    /// EquipWeappon resets this to null; nothing in this class assigns a handler to it.
    /// </summary>
    public System.Action equipWeaponDelegate { get; private set; }

    /// <summary>
    /// Injected by StrangeIoC and null until injection runs. Exit uses its screen stack to choose
    /// which UI scene to load after the mission.
    /// </summary>
    [Inject]
    public ScreenMapModel screenMapModel { get; private set; }

    /// <summary>
    /// Injected character model. It supplies the tutorial flag, the daily level name and a booster
    /// list, and is synced with CharacterBuildModel.instance on exit.
    /// </summary>
    [Inject]
    public CharacterBuildModel charModelSingleton { get; private set; }

    private bool paralelWorldEnabled = false;
    /// <summary>
    /// Gate for LoadView: when true, LoadView adds booster icons from the character model.
    /// AddBoostersToPanel and ShowBoosters set it, and MakeCantShowBoosters clears it.
    /// </summary>
    private bool canShowBoosters = false;
    /// <summary>
    /// Booster ids last passed to AddBoostersToPanel. The list reference is kept, not copied, so
    /// later changes by the caller show up in ShowBoosters.
    /// </summary>
    List<string> activeBoosters = new List<string>();

    /// <summary>
    /// Resolves a booster id to an item whose iconPath is loaded from Resources as the icon sprite.
    /// </summary>
    [Inject]
    public I_ItemManager itemManager { get; private set; }

    /// <summary>
    /// A second MenuView destroys only its own component, leaving its GameObject in place, so
    /// instance keeps pointing at the first one.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }
    /// <summary>
    /// Stops the next LoadView from adding booster icons; icons already in the panel stay.
    /// </summary>
    public void MakeCantShowBoosters()
    {
        canShowBoosters = false;
    }

    /// <summary>
    /// Stores the booster ids and adds one icon per id without clearing the panel first, so two
    /// calls give duplicate icons unless HideBoosters runs in between.
    /// </summary>
    public void AddBoostersToPanel(List<string> _boosters)
    {
        activeBoosters = _boosters;
        foreach (string booster in _boosters)
        {
            // Each icon is a fresh instance of the prefab. Passing false to SetParent makes it
            // take its layout from the booster panel instead of keeping its world position.
            var boosterIcon = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UIBoosterItem"));
            boosterIcon.transform.SetParent(boosterstransform, false);
            // The sprite is set only when the prefab has a Mask child holding an Image child with
            // an Image component; otherwise the icon keeps the prefab's own sprite.
            if (boosterIcon.transform.FindChild("Mask") != null &&
                boosterIcon.transform.FindChild("Mask").FindChild("Image") != null &&
                boosterIcon.transform.FindChild("Mask").FindChild("Image").GetComponent<Image>() != null)
            {
                boosterIcon.transform.FindChild("Mask").FindChild("Image").GetComponent<Image>().sprite =
                    Resources.Load<Sprite>(itemManager.GetItem(booster).iconPath);
            }
        }
        canShowBoosters = true;
    }

    /// <summary>
    /// Adds icons for the stored list, or for the character model's list when the stored one is
    /// null, and re-opens LoadView's booster gate. It never removes existing icons, which is why
    /// ShowUserBar calls HideBoosters first.
    /// </summary>
    public void ShowBoosters()
    {
        if (activeBoosters != null)
        {
            foreach (string booster in activeBoosters)
            {
                var boosterIcon = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UIBoosterItem"));
                boosterIcon.transform.SetParent(boosterstransform, false);
                if (boosterIcon.transform.FindChild("Mask") != null &&
                    boosterIcon.transform.FindChild("Mask").FindChild("Image") != null &&
                    boosterIcon.transform.FindChild("Mask").FindChild("Image").GetComponent<Image>() != null)
                {
                    boosterIcon.transform.FindChild("Mask").FindChild("Image").GetComponent<Image>().sprite =
                        Resources.Load<Sprite>(itemManager.GetItem(booster).iconPath);
                }
            }
            canShowBoosters = true;
        }
        else 
        {
            // Fallback source: the character model's active boosters, used when activeBoosters is
            // null.
            foreach (string booster in charModelSingleton.activeBoosters)
            {
                var boosterIcon = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UIBoosterItem"));
                boosterIcon.transform.SetParent(boosterstransform, false);
                if (boosterIcon.transform.FindChild("Mask") != null &&
                    boosterIcon.transform.FindChild("Mask").FindChild("Image") != null &&
                    boosterIcon.transform.FindChild("Mask").FindChild("Image").GetComponent<Image>() != null)
                {
                    boosterIcon.transform.FindChild("Mask").FindChild("Image").GetComponent<Image>().sprite =
                        Resources.Load<Sprite>(itemManager.GetItem(booster).iconPath);
                }
            }
            canShowBoosters = true;
        }
    }

    /// <summary>
    /// Only waits two seconds of scaled time and does nothing afterwards; while timeScale is 0 it
    /// would not finish.
    /// </summary>
    IEnumerator WaitForBoosters()
    {
        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// Sets up the pause menu and HUD in this order: optional booster icons, localized button
    /// labels, click handlers, the base Start, canvas camera setup, and hiding the network-only
    /// parts.
    /// </summary>
    public void LoadView()
    {
        if (canShowBoosters)
        {
            // This reads the character model list directly, not activeBoosters.
            foreach (string booster in charModelSingleton.activeBoosters)
            {
                var boosterIcon = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UIBoosterItem"));
                boosterIcon.transform.SetParent(boosterstransform, false);
                if (boosterIcon.transform.FindChild("Mask") != null &&
                    boosterIcon.transform.FindChild("Mask").FindChild("Image") != null &&
                    boosterIcon.transform.FindChild("Mask").FindChild("Image").GetComponent<Image>() != null)
                {
                    boosterIcon.transform.FindChild("Mask").FindChild("Image").GetComponent<Image>().sprite =
                        Resources.Load<Sprite>(itemManager.GetItem(booster).iconPath);
                }
            }
        }
        // Each label is the first child's Text of its button; a label is skipped when the button,
        // that child or its Text component is missing.
        if (ResumeButton != null && ResumeButton.transform.childCount > 0 && ResumeButton.transform.GetChild(0).GetComponent<Text>() != null)
        {
            ResumeButton.transform.GetChild(0).GetComponent<Text>().text = texts.GetLocalizationText("ui.resume");
        }
        if (OptionButton != null && OptionButton.transform.childCount > 0 && OptionButton.transform.GetChild(0).GetComponent<Text>() != null)
        {
            OptionButton.transform.GetChild(0).GetComponent<Text>().text = texts.GetLocalizationText("ui.options");
        }
        if (ExitButton != null && ExitButton.transform.childCount > 0 && ExitButton.transform.GetChild(0).GetComponent<Text>() != null)
        {
            ExitButton.transform.GetChild(0).GetComponent<Text>().text = texts.GetLocalizationText("ui.exit");
        }

        // Tutorial runs hide Exit, and Exit itself also returns early during the tutorial.
        if (charModelSingleton.isTutorial)
        {
            ExitButton.gameObject.SetActive(false);
        }
        // RemoveAllListeners clears handlers added from code, so calling LoadView again replaces
        // the handlers rather than stacking them.
        ResumeButton.onClick.RemoveAllListeners();
        ResumeButton.onClick.AddListener(() =>
        {
            Close();
        });
        OptionButton.onClick.RemoveAllListeners();
        OptionButton.onClick.AddListener(() =>
        {
            OpenOption();
        });
        ExitButton.onClick.RemoveAllListeners();
        ExitButton.onClick.AddListener(() =>
        {
            // Analytics are sent only when the character model singleton exists and there is a
            // main player, but Exit runs in every case.
            if (CharacterBuildModel.instance != null && TurnManager.instance.GetMainPlayer() != null)
            {
                Player player = TurnManager.instance.GetMainPlayer().GetComponent<Player>();
                if (player != null)
                {
                    Dictionary<string, string> parametrs = new Dictionary<string, string>();
                    parametrs.Add("Location ",UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                    // The time spent uses unscaledTime, so time the pause menu held timeScale at 0
                    // still counts.
                    parametrs.Add("TimeSpent", (Time.unscaledTime - player.StartMissionTime).ToString());
                    AnalyticManager.ReportEvent("exit_mission", parametrs);
                    // A second event marks the current room's progression as not completed, timed
                    // from the room's own start.
                    if(player.room != null)
                    {
                        Dictionary<string, string> parametrs2 = new Dictionary<string, string>();
                        parametrs2.Add("LocationName", player.room.GetGlobalRoomName);
                        parametrs2.Add("SuccessfulCompletion", "False");
                        parametrs2.Add("TimeSpent", (Time.unscaledTime - player.room.timeStartProgressionEvent).ToString());
                        AnalyticManager.ReportEvent("EndProgressionEvent", parametrs2);
                    }
                }
            }
            Exit();
        });

        MenuButton.onClick.RemoveAllListeners();
        MenuButton.onClick.AddListener(() =>
        {
            OpenMainMenu();
        });

        WeapponPanel.onClick.RemoveAllListeners();
        WeapponPanel.onClick.AddListener(() =>
        {
            DeEquipWeapon();
        });

        ParalelWorldButton.onClick.RemoveAllListeners();
        ParalelWorldButton.onClick.AddListener(() =>
        {
            // The click is ignored while control is blocked, during the opponent's PvP turn, or
            // when the parallel world is already on.
            if (GameManager.blockControl || ControlBlocker.instance.pvpEnemyTurn || ActivePanelController.instance.EnableParallelWorld)
            {
                return;
            }

            // The state is read right after this dispatch, so a listener that changes
            // paralelWorlButtonState during the dispatch decides which branch runs.
            dispatcher.Dispatch(EventGlobal.E_CheckParallelWorldActivation);
            // ReadyToStart turns the mode on, advances to SKillWaiting, makes the icon and glow
            // fully opaque and stops the blink animation.
            if (paralelWorlButtonState == ParalelWorldButtonState.ReadyToStart)
            {
                Log.Write("EventGlobal.E_ParalelWorldEnable");
                dispatcher.Dispatch(EventGlobal.E_ParalelWorldEnable);
                paralelWorlButtonState = ParalelWorldButtonState.SKillWaiting;
                paralelWorldIcon.color = new Color(paralelWorldIcon.color.r, paralelWorldIcon.color.g, paralelWorldIcon.color.b, 1);
                paralelWorldButtonGlow.gameObject.SetActive(true);
                paralelWorldButtonGlow.color = new Color(paralelWorldButtonGlow.color.r, paralelWorldButtonGlow.color.g, paralelWorldButtonGlow.color.b, 1);
                ParalelWorldButton.GetComponent<Animator>().SetBool("EnableParalWorlBlink", false);
            }
            else
                if (ActivePanelController.instance.activeTile != null)
                {
                    // Otherwise, with a tile selected, the checks below run in order, and the
                    // first that fails shows its warning and returns. The limit of 12 is the cap
                    // UpdateParalelWorldPoints enforces, so only a full bar passes.
                    if (paraleleWorldPoints < 12)
                    {
                        WarningPopUpModel warning = new WarningPopUpModel(texts.GetLocalizationText("pw.notEnougPoints"));
                        dispatcher.Dispatch(EventGlobal.E_ShowWarning, warning);
                        return;
                    }
                    if (PlayerActive != true)
                    {
                        WarningPopUpModel warning = new WarningPopUpModel(texts.GetLocalizationText("pw.mainPlayerIsNotActive"));
                        dispatcher.Dispatch(EventGlobal.E_ShowWarning, warning);
                        return;
                    }
                    // The selected tile must hold an object tagged Enemy.
                    if (MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile) == null ||
                        MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile).tag != "Enemy")
                    {
                        WarningPopUpModel warning = new WarningPopUpModel(texts.GetLocalizationText("pw.unselectEnemy"));
                        dispatcher.Dispatch(EventGlobal.E_ShowWarning, warning);
                        return;
                    }
                    // Comparing squared distances avoids a square root. With visionRange 5 the
                    // limit is 25, so an enemy 6 units away (36) gets the distance warning.
                    if (Vector3.SqrMagnitude(TurnManager.instance.GetMainPlayer().transform.position -
                        MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile).transform.position) >
                        TurnManager.instance.GetMainPlayer().GetComponent<Player>().resultParams.visionRange * TurnManager.instance.GetMainPlayer().GetComponent<Player>().resultParams.visionRange)
                    {
                        WarningPopUpModel warning = new WarningPopUpModel(texts.GetLocalizationText("pw.distanceIsLarge"));
                        dispatcher.Dispatch(EventGlobal.E_ShowWarning, warning);
                        return;
                    }
                    // The last check is line of sight through the player's CanSeeTarget. If it
                    // passes, no warning appears and the handler ends with nothing further done.
                    if (!TurnManager.instance.GetMainPlayer().GetComponent<Player>().CanSeeTarget(MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile), 0, 180, 0))
                    {
                        WarningPopUpModel warning = new WarningPopUpModel(texts.GetLocalizationText("pw.cantSeeEnemy"));
                        dispatcher.Dispatch(EventGlobal.E_ShowWarning, warning);
                        return;
                    }
                }
        });

        base.Start();
        // The canvas and UI camera are found by object name, and the canvas switches to
        // ScreenSpaceCamera so it renders through that camera.
        MainCanvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
        MainCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        MainCanvas.GetComponent<Canvas>().worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();

        ParallelWorldReycastBlocker.SetActive(false);
        // In networked games the parallel world button and the quest panel are hidden.
        if (networkCache.isNetworking)
        {
            ParalelWorldButton.gameObject.SetActive(false);
            QuestPanel.gameObject.SetActive(false);
        }		
    }

    /// <summary>
    /// GetComponentsInChildren also returns boosterstransform itself, which is skipped so only the
    /// icons go. Destroy takes effect at the end of the frame, so old icons remain visible until
    /// then.
    /// </summary>
    public void HideBoosters()
    {
        Transform[] boosters = boosterstransform.GetComponentsInChildren<Transform>();
        foreach (var booster in boosters)
        {
            if (booster != boosterstransform.transform)
            {
                Destroy(booster.gameObject);
            }
        }
    }

    /// <summary>
    /// Unity focus callback. Losing focus opens the pause menu and removes any UILoaderView, unless
    /// the network cache reports a positive wait_time.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        //Для того чтобы не срабатывало при получении наградны
        bool wwwBlock = false;
        if (networkCache != null && networkCache.wait_time > 0)
        {
            wwwBlock = true;
        }

        if (!focus && !wwwBlock)
        {
            OpenMainMenu();
            UILoaderView loadView = GameObject.FindObjectOfType<UILoaderView>();
            if (loadView != null)
            {
                Destroy(loadView.gameObject);
            }
        }
    }

    /// <summary>
    /// Adds the points and caps the total at 12, with no lower bound. The fill is total/12, so 9
    /// points give 0.75 on both images, and 10 plus 5 stops at 12, a full bar.
    /// </summary>
    public void UpdateParalelWorldPoints(int points)
    {
        paraleleWorldPoints += points;
        if (paraleleWorldPoints >= 12)
        {
            paraleleWorldPoints = 12;
        }

        float fillAmount = (1.0f / 12.0f) * paraleleWorldPoints;
        paralelworldPointsProgress.fillAmount = fillAmount;
        paralelWorldPointGlow.fillAmount = fillAmount;
    }

    /// <summary>
    /// Leaves the mission. It restores timeScale, and outside the tutorial it saves the character
    /// and loads a UI scene through screenMapStack; the level named Daily_1 takes its own branch,
    /// which may only close the menu.
    /// </summary>
    public void Exit()
    {
        // timeScale is reset before the tutorial check, so even the tutorial's early return leaves
        // the game running.
        Time.timeScale = 1;
        Log.Write("timeScale = " + Time.timeScale);
        if (charModelSingleton != null && charModelSingleton.isTutorial == true)
        {
            return;
        }
        // isShouldLastResult decides whether HP comes from the live player; any daily level or
        // networked game sets it to false.
        bool isShouldLastResult = true;
        if (charModelSingleton.dailyToLoad != string.Empty)
        {
            isShouldLastResult = false;
        }
        else if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
        {
            isShouldLastResult = false;
            Log.Write("====================================it's networkign - dont save hp========================");
        }

        // This branch covers every level except Daily_1, including the normal case where
        // dailyToLoad is empty.
        if (charModelSingleton.dailyToLoad != "Daily_1")
        {
            SaveLoadDelete.iNeedRecover = true;
            UnpauseGame();
            Time.timeScale = 1;
            Destroy(GameObject.Find("CanvasStartScreen"));
            SaveLoadDelete.LastSavedDate = DateTime.UtcNow;
            // Syncs the injected model with CharacterBuildModel.instance before the HP is decided.
            charModelSingleton.UpdateField(CharacterBuildModel.instance);
            if (isShouldLastResult)
            {
                // Normal levels keep the HP the player has at exit; a missing main player is only
                // logged.
                GameObject mainPlayer = TurnManager.instance.GetMainPlayer();
                if (mainPlayer != null)
                {
                    Player player = TurnManager.instance.GetMainPlayer().GetComponent<Player>();
                    if (player != null)
                    {
                        CharacterBuildModel.instance.HP = player.resultParams.HP;
                    }
                }
                else
                {
                    Log.Error("Can't find main player to save his hp. Check it out!");
                }
            }
            else if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
            {
                // Networked games restore the HP stored under hpBeforePVP (100 if absent), capped
                // at MaxHP, so a stored 120 with MaxHP 100 becomes 100. The added-HP counter is
                // reset.
                CharacterBuildModel.instance.HP = PlayerPrefs.GetFloat("hpBeforePVP", 100f);
                if (CharacterBuildModel.instance.HP > CharacterBuildModel.instance.MaxHP)
                    CharacterBuildModel.instance.HP = CharacterBuildModel.instance.MaxHP;
                SaveLoadDelete.AddedHP = 0;
            }
            else
			{
				// Daily levels other than Daily_1 restore the HP the same way.
				CharacterBuildModel.instance.HP = PlayerPrefs.GetFloat("hpBeforePVP", 100f);

				if (CharacterBuildModel.instance.HP > CharacterBuildModel.instance.MaxHP)
					CharacterBuildModel.instance.HP = CharacterBuildModel.instance.MaxHP;

				SaveLoadDelete.AddedHP = 0f;
			}
            // The model is then copied into the saved user's last-played character, and a save is
            // requested.
            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
            MainContextView.DispatchStrangeEvent(EventGlobal.E_SaveProgress);
            if (NetworkingDataCacheModel.instance.isNetworking)
            {
                if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
                {
                    // The server gets an exit event carrying the main player's object name, or
                    // "None" when there is no main player.
                    JSONClass jsonBase = new JSONClass();
                    string mainPlayerName = "None";
                    if (TurnManager.instance != null && TurnManager.instance.GetMainPlayer() != null)
                    {
                        mainPlayerName = TurnManager.instance.GetMainPlayer().name;
                    }
                    jsonBase.Add("mainPlayerName", mainPlayerName);
                    NetworkingEventJsonModel eventJson = new NetworkingEventJsonModel(NetworkingDataCacheModel.instance.PlayerNumber, EventJsonWWW.E_ExitPlayer, jsonBase);
                    NetworkingDataCacheModel.instance.DispatchEventToServer(eventJson);
                    dispatcher.Dispatch(EventGlobal.E_WWWUpdateGame);
                }
                dispatcher.Dispatch(EventGlobal.E_LoadWWWGameEnd);
                // After a networked game the stack is reset to the city screen only. Pushing it
                // and popping it at once passes that screen to the loader and leaves the stack
                // empty.
                screenMapModel.screenMapStack.Clear();
                screenMapModel.screenMapStack.Push(EventGlobal.E_UICityScreenShow);
                dispatcher.Dispatch(EventGlobal.E_LoadUISceneFromGame, screenMapModel.screenMapStack.Pop());
            }
            else
            {
                // Outside network play the top entry is discarded and the next one is loaded, so
                // the stack needs at least two entries here.
                screenMapModel.screenMapStack.Pop();
                dispatcher.Dispatch(EventGlobal.E_LoadUISceneFromGame, screenMapModel.screenMapStack.Pop());
            }
        }
        else
        {
            // Daily_1 path. When CheckForDaily1Reward returns false, the save and scene change
            // match the other path but skip the HP adjustment; when it returns true, the menu is
            // just closed and play continues.
            if (!GameManager.instance.CheckForDaily1Reward())
            {
                SaveLoadDelete.iNeedRecover = true;
                UnpauseGame();
                Time.timeScale = 1;
                Destroy(GameObject.Find("CanvasStartScreen"));
                SaveLoadDelete.LastSavedDate = DateTime.UtcNow;
                charModelSingleton.UpdateField(CharacterBuildModel.instance);
                SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
                MainContextView.DispatchStrangeEvent(EventGlobal.E_SaveProgress);
                if (networkCache != null && networkCache.isNetworking)
                {
                    dispatcher.Dispatch(EventGlobal.E_LoadWWWGameEnd);
                    screenMapModel.screenMapStack.Clear();
                    screenMapModel.screenMapStack.Push(EventGlobal.E_UICityScreenShow);
                    dispatcher.Dispatch(EventGlobal.E_LoadUISceneFromGame, screenMapModel.screenMapStack.Pop());
                }
                else
                {
                    screenMapModel.screenMapStack.Pop();
                    dispatcher.Dispatch(EventGlobal.E_LoadUISceneFromGame, screenMapModel.screenMapStack.Pop());
                }
            }
            else
            {
                Close();
            }
        }
    }

    /// <summary>
    /// Opens the pause overlay. It resets _menuState without animating buttons, shows Pause and
    /// MainMenu, then freezes time outside network play. MainMenu ends up active whatever
    /// TutorialPlayGame holds, because of the unconditional call after the branch.
    /// </summary>
    public void OpenMainMenu()
    {
        SFXManager.PlaySFX("UIpressNeutral");
        _menuState = MenuState.None;
        Pause.SetActive(true);
        DefaultView();
        if (PlayerPrefs.GetInt("TutorialPlayGame", 0) != 0)
        {
            MainMenu.SetActive(true);
        }
        else
        {
            MainMenu.SetActive(false);
        }
        MainMenu.SetActive(true);
        PauseGame();
    }

    /// <summary>
    /// Hides the main menu panel; the Open methods call this first, and most of them show the panel
    /// again.
    /// </summary>
    private void DefaultView()
    {
        MainMenu.SetActive(false);
    }

    /// <summary>
    /// Same panel handling as OpenMainMenu, but Pause is not shown and the game is not paused.
    /// </summary>
    public void OpenQuest()
    {
        SFXManager.PlaySFX("UIpressNeutral");
        DefaultView();
        if (PlayerPrefs.GetInt("TutorialPlayGame", 0) != 0)
        {
            MainMenu.SetActive(true);
        }
        else
        {
            MainMenu.SetActive(false);
        }
        MainMenu.SetActive(true);
    }

    /// <summary>
    /// Hides both menu layers, then restores time and the menu button offsets through UnpauseGame.
    /// </summary>
    public void Close()
    {
        SFXManager.PlaySFX("UIpressNeutral");
        DefaultView();
        MainMenu.SetActive(false);
        Pause.SetActive(false);
        UnpauseGame();
    }

    /// <summary>
    /// Leaves MainMenu active but hides the whole MainCanvas. It then asks for the border screen,
    /// hides the character in it and shows the options screen, passing a model marked Gameplay as
    /// the last screen.
    /// </summary>
    public void OpenOption()
    {
        SFXManager.PlaySFX("UIpressNeutral");
        DefaultView();
        if (PlayerPrefs.GetInt("TutorialPlayGame", 0) != 0)
        {
            MainMenu.SetActive(true);
        }
        else
        {
            MainMenu.SetActive(false);
        }
        MainMenu.SetActive(true);
        MainCanvas.enabled = false;
        var options = new UIOptionModel(UIOptionModel.LastScreenState.Gameplay);
        MainContextView.DispatchStrangeEvent(EventGlobal.E_UIBorderScreenShow);
        MainContextView.DispatchStrangeEvent(EventGlobal.E_HidePersInBorderScreen);
        MainContextView.DispatchStrangeEvent(EventGlobal.E_UIOptionScreenShow, options);
    }

    /// <summary>
    /// Callback run by the Ok button of the door-open prompt.
    /// </summary>
    public delegate void DoorOpenAction();

    /// <summary>
    /// The broken and locked door messages share the DoorIsBroken popup. The text under Panel/Text
    /// is replaced, Ok is centred at (0, -232), Cancel is hidden, and Ok's handlers are replaced by
    /// one that only hides the popup.
    /// </summary>
    public void OpenDoorBroken()
    {
        DefaultView();
        DoorIsBroken.transform.FindChild("Panel").FindChild("Text").GetComponent<Text>().text = "THE DOOR IS BROKEN";
        DoorIsBroken.transform.FindChild("Panel").transform.FindChild("Ok").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, -232, 0);
        DoorCancel.SetActive(false);
        DoorIsBroken.transform.FindChild("Panel").transform.FindChild("Ok").GetComponent<Button>().onClick.RemoveAllListeners();
        DoorIsBroken.transform.FindChild("Panel").transform.FindChild("Ok").GetComponent<Button>().onClick.AddListener(() =>
        {
            DoorIsBroken.SetActive(false);
        });
        ShowPopup(DoorIsBroken);
    }

    public void OpenDoorLoacked()
    {
        DefaultView();
        DoorIsBroken.transform.FindChild("Panel").FindChild("Text").GetComponent<Text>().text = "THE DOOR IS CLOSED";
        DoorIsBroken.transform.FindChild("Panel").transform.FindChild("Ok").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, -232, 0);
        DoorCancel.SetActive(false);
        DoorIsBroken.transform.FindChild("Panel").transform.FindChild("Ok").GetComponent<Button>().onClick.RemoveAllListeners();
        DoorIsBroken.transform.FindChild("Panel").transform.FindChild("Ok").GetComponent<Button>().onClick.AddListener(() =>
        {
            DoorIsBroken.SetActive(false);
        });
        ShowPopup(DoorIsBroken);
    }

    /// <summary>
    /// Confirmation variant. The first child's Image is tinted white, and Ok moves to (-212, -140)
    /// so it sits beside the visible Cancel button; Ok runs the supplied action first, then hides
    /// the popup.
    /// </summary>
    public void OpenDoorUnlocked(DoorOpenAction action)
    {
        DefaultView();
        DoorIsBroken.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        DoorIsBroken.transform.FindChild("Panel").FindChild("Text").GetComponent<Text>().text = "Open this door?";
        DoorIsBroken.transform.FindChild("Panel").transform.FindChild("Ok").gameObject.GetComponent<RectTransform>().localPosition = new Vector3(-212, -140, 0);
        DoorCancel.SetActive(true);
        // Cancel only hides the popup and does not run the action.
        DoorCancel.GetComponent<Button>().onClick.AddListener(() =>
        {
            DoorIsBroken.SetActive(false);
        });
        DoorIsBroken.transform.FindChild("Panel").transform.FindChild("Ok").GetComponent<Button>().onClick.RemoveAllListeners();
        DoorIsBroken.transform.FindChild("Panel").transform.FindChild("Ok").GetComponent<Button>().onClick.AddListener(() =>
        {
            action();
            DoorIsBroken.SetActive(false);
        });
        ShowPopup(DoorIsBroken);
    }

    /// <summary>
    /// Only single-player games freeze here (timeScale 0 and GameManager.pause set); networked
    /// games keep running.
    /// </summary>
    private void PauseGame()
    {
        if (!NetworkingDataCacheModel.instance.isNetworking)
        {
            Time.timeScale = 0;
            GameManager.pause = true;
        }
    }

    /// <summary>
    /// Slides any highlighted menu button back, then restores the speed saved under TimeScaleSeted,
    /// never below 1 (0.5 becomes 1, 2 stays 2). Networked games always get 1, and the pause flag
    /// is cleared in both cases.
    /// </summary>
    public void UnpauseGame()
    {
        ChangeMenuButton(MenuState.None);

        float tmpTimeScale = PlayerPrefs.GetFloat("TimeScaleSeted", 1);
        if (tmpTimeScale < 1.0f)
            tmpTimeScale = 1.0f;

        if (!NetworkingDataCacheModel.instance.isNetworking)
        {
            Time.timeScale = tmpTimeScale;
        }
        else
        {
            Time.timeScale = 1;
        }
        GameManager.pause = false;
    }

    /// <summary>
    /// Fades the popup's root from 0 to 0.7 and slides its Panel child from y 1600 to 600. The
    /// animation components are added on first use and reused later, with their settings rewritten
    /// on each call. The popup needs an Image on its root and a child named Panel.
    /// </summary>
    private void ShowPopup(GameObject popup)
    {
        popup.SetActive(true);

        if (popup.gameObject.GetComponent<Image>().GetComponent<UIFadeAnimation>() == null)
        {
            popup.gameObject.AddComponent<UIFadeAnimation>();
        }

        popup.gameObject.GetComponent<UIFadeAnimation>().from = 0f;
        popup.gameObject.GetComponent<UIFadeAnimation>().to = 0.7f;
        popup.gameObject.GetComponent<UIFadeAnimation>().speed = 30000;
        popup.gameObject.GetComponent<UIFadeAnimation>().playStyle = PlayStyle.Once;
        popup.gameObject.GetComponent<UIFadeAnimation>().Play(() =>
        {
        });
        GameObject panel = popup.gameObject.transform.FindChild("Panel").gameObject;
        if (panel.GetComponent<UIMoveAnimation>() == null)
        {
            panel.AddComponent<UIMoveAnimation>();
        }
        panel.GetComponent<UIMoveAnimation>().from = new Vector3(0, 1600, 0);
        panel.GetComponent<UIMoveAnimation>().to = new Vector3(0, 600, 0);
        panel.GetComponent<UIMoveAnimation>().speed = 3000;
        panel.GetComponent<UIMoveAnimation>().playStyle = PlayStyle.Once;
        panel.GetComponent<UIMoveAnimation>().Play(null);
    }

    /// <summary>
    /// Which pause-menu button is currently slid out; None means no button is.
    /// </summary>
    public enum MenuState
    {
        None,
        Resume,
        Option,
        Exit
    }

    /// <summary>
    /// Stages of the parallel world button; in this class only ReadyToStart is acted on, and
    /// SKillWaiting is set right after it.
    /// </summary>
    public enum ParalelWorldButtonState
    {
        None,
        ReadyToStart,
        SKillWaiting,
        SkillActivate
    }

    /// <summary>
    /// Slides the button for the previous _menuState back to x 0 and the button for setState out to
    /// x -100, keeping y and z, then stores setState. Going from Resume to Option returns Resume to
    /// 0 and moves Option to -100.
    /// </summary>
    public void ChangeMenuButton(MenuState setState)
    {
        GameObject activeButton = null;
        switch (setState)
        {
            case MenuState.None:
                activeButton = null;
                break;
            case MenuState.Resume:
                activeButton = ResumeButton.gameObject;
                break;
            case MenuState.Option:
                activeButton = OptionButton.gameObject;
                break;
            case MenuState.Exit:
                activeButton = ExitButton.gameObject;
                break;
            default:
                break;
        }

        GameObject curButton = null;
        switch (_menuState)
        {
            case MenuState.None:
                curButton = null;
                break;
            case MenuState.Resume:
                curButton = ResumeButton.gameObject;
                break;
            case MenuState.Option:
                curButton = OptionButton.gameObject;
                break;
            case MenuState.Exit:
                curButton = ExitButton.gameObject;
                break;
            default:
                break;
        }

        // An active previous button animates back from where it is; an inactive one is set to x 0
        // directly.
        if (curButton != null)
        {
            if (curButton.activeInHierarchy)
            {
                if (curButton.GetComponent<UIMoveAnimation>() == null)
                {
                    curButton.AddComponent<UIMoveAnimation>();
                }
                curButton.GetComponent<UIMoveAnimation>().MoveFromCurrentPosition = true;
                curButton.GetComponent<UIMoveAnimation>().to = new Vector3(0, curButton.GetComponent<RectTransform>().localPosition.y, curButton.GetComponent<RectTransform>().localPosition.z);
                curButton.GetComponent<UIMoveAnimation>().speed = 1000;
                curButton.GetComponent<UIMoveAnimation>().playStyle = PlayStyle.Once;
                curButton.GetComponent<UIMoveAnimation>().Play(null);
            }
            else
            {
                curButton.GetComponent<RectTransform>().localPosition = new Vector3(0, curButton.GetComponent<RectTransform>().localPosition.y, curButton.GetComponent<RectTransform>().localPosition.z);
            }
        }
        if (activeButton != null)
        {
            if (activeButton.GetComponent<UIMoveAnimation>() == null)
            {
                activeButton.AddComponent<UIMoveAnimation>();
            }
            activeButton.GetComponent<UIMoveAnimation>().MoveFromCurrentPosition = true;
            activeButton.GetComponent<UIMoveAnimation>().to = new Vector3(-100, activeButton.GetComponent<RectTransform>().localPosition.y, activeButton.GetComponent<RectTransform>().localPosition.z);
            activeButton.GetComponent<UIMoveAnimation>().speed = 1000;
            activeButton.GetComponent<UIMoveAnimation>().playStyle = PlayStyle.Once;
            activeButton.GetComponent<UIMoveAnimation>().Play(null);
        }
        _menuState = setState;
    }

    /// <summary>
    /// Handler of the weapon panel. It hands a weapon swap for the current user player to its
    /// action manager instead of swapping at once.
    /// </summary>
    public void DeEquipWeapon()
    {
        SFXManager.PlaySFX("UIpressNeutral");

        UserPlayer player = TurnManager.instance.GetCurrPlayer() as UserPlayer;

        // The click is silently ignored when the current player is not a UserPlayer, a swap is
        // locked, actions are still buffered, control is blocked, or it is the opponent's PvP
        // turn.
        if (player == null ||  lockDeEquipWeapon || player.actionsManager.actionsBuffer.Count > 0 
			|| GameManager.blockControl || ControlBlocker.instance.pvpEnemyTurn)
        {
            return;
        }
        if (player.playerInventory.interf != null)
        {
            WarningPopUpModel warning = new WarningPopUpModel(texts.GetLocalizationText("ui.PopUp.SecondWeaponIsInterface"));
            dispatcher.Dispatch(EventGlobal.E_ShowWarning, warning);
            return;
        }

        // If the current weapon sits in one slot and the other slot is empty, there is nothing to
        // switch to and a warning is shown. When both slots and the current weapon are null, the
        // first test also matches.
        if ((player.playerInventory.weaponSlot1 == player.playerInventory.currentWeapon &&
            player.playerInventory.weaponSlot2 == null) ||
            (player.playerInventory.weaponSlot2 == player.playerInventory.currentWeapon &&
            player.playerInventory.weaponSlot1 == null))
        {
            WarningPopUpModel warning = new WarningPopUpModel(texts.GetLocalizationText("ui.PopUp.NotWeapon"));
            dispatcher.Dispatch(EventGlobal.E_ShowWarning, warning);
            return;
        }

        // The swap is not done here; a WeaponChangeAction is given to the player's action manager.
        WeaponChangeAction ChAct = new WeaponChangeAction(player);
        player.actionsManager.AddAction(ChAct);
    }

    /// <summary>
    /// Clears equipWeaponDelegate and does nothing else.
    /// </summary>
    public void EquipWeappon()
    {
        equipWeaponDelegate = null;

    }

    /// <summary>
    /// Coroutine that polls layer 0 of the given animator every 0.2 seconds. It waits for Base
    /// Layer Idle or Crouch Idle, then picks a target: Crouch.Idle if the player's animator has
    /// Crouch set, otherwise the weapon weight type plus " Weapon.Idle". Once that state is reached
    /// it unlocks swapping, re-selects the active tile, requests a parallel world check and clears
    /// the rearm flag.
    /// </summary>
    IEnumerator AnDeEquipWeapon(Animator animator)
    {
        bool idleBaseLayer = false;

        int hashBaseLayerIdle = Animator.StringToHash("Base Layer.Idle");
        int hashBaseLayerCrouchIdle = Animator.StringToHash("Base Layer.Crouch Idle");

        int hashAnimationDeEquipWeapon = 0;
        string idleAnimName = "";

        UserPlayer player = TurnManager.instance.GetCurrPlayer() as UserPlayer;
        // Without a user player the lock is released at once, so the weapon button stays usable.
        if(player == null)
        {
            lockDeEquipWeapon = false;
            yield break;
        }

        while (true)
        {
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

            if (!idleBaseLayer)
            {
                if (stateInfo.nameHash == hashBaseLayerIdle || stateInfo.nameHash == hashBaseLayerCrouchIdle)
                {
                    idleBaseLayer = true;
                    // The target hash is fixed on the first idle frame; later changes to Crouch or
                    // the weapon do not update it.
                    idleAnimName = player.playerInventory.currentWeapon.WeaponWeightType.ToString() + " Weapon.Idle";
                    hashAnimationDeEquipWeapon = Animator.StringToHash(player.animator.GetBool("Crouch") ? "Crouch.Idle" :
                                                                           player.playerInventory.currentWeapon.WeaponWeightType.ToString() + " Weapon.Idle");
                }
            }

            if (idleBaseLayer)
            {
                if (stateInfo.nameHash == hashAnimationDeEquipWeapon)
                {
                    lockDeEquipWeapon = false;
                    if(ActivePanelController.instance.activeTile != null)
                    {
                        ActivePanelController.instance.activeTile.Down(true, true);
                        MainContextView.DispatchStrangeEvent(EventGlobal.E_CheckParallelWorldActivation);
                    }
                    ControlBlocker.instance.rearm = false;
                    yield break;
                }
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Fades the user bar. It detaches the HP listener, sets the root Image to white, then sets the
    /// alpha of every active Image and Text to 0.5. That set includes the root, so the root ends up
    /// white at alpha 0.5.
    /// </summary>
    public void HideUserBar()
    {
        if (UserBar == null)
        {
            Log.Write("User Bar is null");
            return;
        }
        UserBar.GetComponent<UserPlayerHPBar>().RemoveListener();
        Image maskImage = UserBar.GetComponent<Image>();
        if (maskImage != null)
        {
            maskImage.color = Color.white;
        }
        Image[] Barimages = UserBar.transform.GetComponentsInChildren<Image>();
        foreach (Image image in Barimages)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0.5f);
        }
        Text[] Bartexts = UserBar.transform.GetComponentsInChildren<Text>();
        foreach (Text text in Bartexts)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0.5f);
        }
    }

    /// <summary>
    /// Hides the helper bar outright, without the fade.
    /// </summary>
    public void HideTotalHelperBar()
    {
        if (HelperBar != null)
        {
            HelperBar.SetActive(false);
        }
    }

    /// <summary>
    /// Same fade as HideUserBar, applied to the helper bar. When no HelperData exists the bar is
    /// deactivated, but the fade still runs on it.
    /// </summary>
    public void HideHelperBar()
    {
        if (HelperBar == null)
        {
            Log.Write("Helper Bar is null");
            return;
        }
        HelperData helper = GameObject.FindObjectOfType<HelperData>();
        if (helper == null)
        {
            HelperBar.SetActive(false);
        }
        HelperBar.GetComponent<UserPlayerHPBar>().RemoveListener();
        Image maskImage = HelperBar.GetComponent<Image>();
        if (maskImage != null)
        {
            maskImage.color = Color.white;
        }
        Image[] Barimages = HelperBar.transform.GetComponentsInChildren<Image>();
        foreach (Image image in Barimages)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0.5f);
        }
        Text[] Bartexts = HelperBar.transform.GetComponentsInChildren<Text>();
        foreach (Text text in Bartexts)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0.5f);
        }
    }

    /// <summary>
    /// Reverses HideUserBar. It reattaches the HP listener, gives the root defaultBarColor and sets
    /// every Image and Text alpha to 1, then rebuilds the booster icons by clearing and re-adding
    /// them.
    /// </summary>
    public void ShowUserBar()
    {
        if (UserBar == null)
        {
            Log.Write("User Bar is null");
            return;
        }
        UserBar.GetComponent<UserPlayerHPBar>().AddListener();
        Image maskImage = UserBar.GetComponent<Image>();
        if (maskImage != null)
        {
            maskImage.color = defaultBarColor;
        }
        Image[] Barimages = UserBar.transform.GetComponentsInChildren<Image>();
        foreach (Image image in Barimages)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
        }
        Text[] Bartexts = UserBar.transform.GetComponentsInChildren<Text>();
        foreach (Text text in Bartexts)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 1f);
        }

        HideBoosters();
        ShowBoosters();
    }

    /// <summary>
    /// Shows the helper bar faded; skipped in network games. Each object tagged Player other than
    /// the main player (compared by object name) is checked: no UserPlayer or HP at or below 0
    /// hides the bar and the search goes on, while the first living helper shows it faded and ends
    /// the loop. With [main, dead helper, live helper], the bar is hidden, then shown.
    /// </summary>
    public void ShowHelperBarFaded()
    {
        bool ProveHelperHpMore0 = false;
        bool isPvP = false;
        if (networkCache != null && networkCache.isNetworking)
        {
            isPvP = true;
        }
        if (HelperBar == null || isPvP)
        {
            Log.Write("helper Bar is null");
            return;
        }
        GameObject[] helpers = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < helpers.Length; i++)
        {
            if (helpers[i].name != TurnManager.instance.GetMainPlayer().gameObject.name)
            {
                UserPlayer helper = helpers[i].GetComponent<UserPlayer>();
                if (helper == null || (helper != null && helper.resultParams.HP <= 0))
                {
                    Log.Write("Helper bar hp <= 0");
                    HelperBar.SetActive(false);
                }
                else
                {
                    ProveHelperHpMore0 = true;
                    Log.Write("helper Hp > 0");
                    HelperBar.SetActive(true);
                    HelperBar.GetComponent<UserPlayerHPBar>().RemoveListener();
                    Image maskImage = HelperBar.GetComponent<Image>();
                    if (maskImage != null)
                    {
                        maskImage.color = Color.white;
                    }
                    Image[] Barimages = HelperBar.transform.GetComponentsInChildren<Image>();
                    foreach (Image image in Barimages)
                    {
                        image.color = new Color(image.color.r, image.color.g, image.color.b, 0.5f);
                    }
                    Text[] Bartexts = HelperBar.transform.GetComponentsInChildren<Text>();
                    foreach (Text text in Bartexts)
                    {
                        text.color = new Color(text.color.r, text.color.g, text.color.b, 0.5f);
                    }
                    break;
                }
            }
        }

        // Repeats the fade after the loop when a living helper was found. Otherwise the bar keeps
        // the state the loop left, or its earlier state when there were no other players.
        if (ProveHelperHpMore0)
        {
            HelperBar.SetActive(true);
            HelperBar.GetComponent<UserPlayerHPBar>().RemoveListener();
            Image maskImage = HelperBar.GetComponent<Image>();
            if (maskImage != null)
            {
                maskImage.color = Color.white;
            }
            Image[] Barimages = HelperBar.transform.GetComponentsInChildren<Image>();
            foreach (Image image in Barimages)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0.5f);
            }
            Text[] Bartexts = HelperBar.transform.GetComponentsInChildren<Text>();
            foreach (Text text in Bartexts)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, 0.5f);
            }
        }
    }

    /// <summary>
    /// When a HelperData object exists, shows the helper bar at full opacity with its HP listener
    /// attached; otherwise hides it.
    /// </summary>
    public void ShowHelperBar()
    {
        if (HelperBar == null)
        {
            Log.Write("helper Bar is null");
            return;
        }
        HelperData helper = GameObject.FindObjectOfType<HelperData>();
        if (helper == null)
        {
            HelperBar.SetActive(false);
        }
        else
        {
            HelperBar.SetActive(true);
            HelperBar.GetComponent<UserPlayerHPBar>().AddListener();
            Image maskImage = HelperBar.GetComponent<Image>();
            if (maskImage != null)
            {
                maskImage.color = defaultBarColor;
            }
            Image[] Barimages = HelperBar.transform.GetComponentsInChildren<Image>();
            foreach (Image image in Barimages)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
            }
            Text[] Bartexts = HelperBar.transform.GetComponentsInChildren<Text>();
            foreach (Text text in Bartexts)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, 1f);
            }
        }
    }

}
