/*
 * Drives the app's per-frame events and turns touch input into camera pan, pinch-scale and
 * twist-rotate events, and it also schedules local notifications when the app is paused or loses
 * focus. Update reads input first and then dispatches E_AppUpdate, while FixedUpdate and
 * LateUpdate only forward their own events. UpdateInput routes by finger count: two fingers go to
 * MultyGesture, which picks scale or rotate; one finger closes any gesture and pans through Move;
 * no fingers go to Default, which snaps the pending rotation and clears timers. The static flags
 * rotated, scaled, moved and movedBegin carry gesture state between frames and keep Move from
 * panning right after a two-finger gesture. When focus is lost, progress is saved and IdsAvailable
 * works out delays for PVP points, upgrades, dailies, HP regeneration and the subscription,
 * passing each one to MakeNotifcation.
 */
using System;
using UnityEngine;
using Assets.SimpleAndroidNotifications;

public class MainContextInput : MainContextRoot
{
    /// <summary>
    /// Fixed turn amounts sent with E_CameraAngle when a rotation ends. angle holds the opposite
    /// sign of the per-frame values Rotate dispatches, so a positive angle maps to rightAngle (-90)
    /// and a negative one to leftAngle (90).
    /// </summary>
    private const float rightAngle = -90f;
    private const float leftAngle = 90f;

    /// <summary>
    /// Rotate and Scale set rotated and scaled, and Default clears them after about 0.1 s with no
    /// fingers down. While either is set, Move ignores one-finger drags.
    /// </summary>
    public static bool rotated;
    public static bool scaled;
    /// <summary>
    /// Set on a one-finger Began and cleared on Ended or Canceled. Until it is set, Move checks
    /// whether the finger is over UI, and Moved frames are ignored.
    /// </summary>
    public static bool movedBegin;

    private Vector3 stikDirectionOld;
    private Touch touchZero;
    private Touch touchOne;
    private Touch touchMove;
    private Vector2 touchMovePrevPos;
    /// <summary>
    /// Reference point for pan deltas. It is reset on Began, after each dispatched move and on
    /// Stationary frames.
    /// </summary>
    private Vector2 touchMovePosOld;

    /// <summary>
    /// Threshold the accumulated angle must reach after a recent scale before the view snaps to a
    /// full ±90 turn. Below it, the raw angle is sent instead.
    /// </summary>
    private float controllRotateAngle = 20;
    private float angle;
    /// <summary>
    /// Timers that Default adds Time.deltaTime to. Once one passes 0.1 s, the matching rotated or
    /// scaled flag is cleared.
    /// </summary>
    private float timeToEndRotate;
    private float timeToEndScale;
    private bool wasRotate;
    private int tryRotate;
    /// <summary>
    /// Count consecutive moved frames in which the other gesture dominates. Once a count exceeds 3,
    /// MultyGesture switches priority to that gesture.
    /// </summary>
    private int tryScale;

    /// <summary>
    /// Set on every two-finger frame, which makes Move return straight away. It is cleared when a
    /// gesture ends or a Default timer runs out.
    /// </summary>
    private bool DoubleTouch;

    private ScaleFastTouchPriority _scalePriority;

    public MainContextInput(MonoBehaviour contextView) : base(contextView) { }

    /// <summary>
    /// After one drag passes the start threshold, every later Moved frame dispatches even tiny
    /// deltas until the touch ends or is canceled.
    /// </summary>
    public static bool moved = false;

    public override strange.extensions.context.api.IContext Start()
    {
        return base.Start();
    }

    /// <summary>
    /// UpdateInput runs before E_AppUpdate is dispatched, so camera events from this frame's
    /// touches go out first.
    /// </summary>
    public void Update()
    {

        if (dispatcher != null)
        {
            UpdateInput();
            dispatcher.Dispatch(EventGlobal.E_AppUpdate, Time.deltaTime);
        }
        else
        {
            Log.Error("Update ERROR!!! dispatcher == null");
        }
    }

    public void FixedUpdate()
    {
        if (dispatcher != null)
        {
            dispatcher.Dispatch(EventGlobal.E_AppFixedUpdate, Time.deltaTime);
        }
        else
        {
            Log.Error("FixedUpdate ERROR!!! dispatcher == null");
        }
    }

    public void LateUpdate()
    {
        if (dispatcher != null)
        {
            dispatcher.Dispatch(EventGlobal.E_AppLateUpdate, Time.deltaTime);
        }
        else
        {
            Log.Error("LateUpdate ERROR!!! dispatcher == null");
        }
    }

    [Inject]
    public CharacterBuildModel charModel { get; private set; }

    /// <summary>
    /// Pausing asks OneSignal for the ids and schedules notifications in the IdsAvailable callback.
    /// Resuming clears OneSignal notifications.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            Log.Write("=======================================================");
            Log.Write("Waiting for callback pause...");
            OneSignal.IdsAvailable(IdsAvailable);
        }
        else
        {
            Log.Write("---------------CLEARING NOTIFICATIONS pause----------------------");
            OneSignal.ClearOneSignalNotifications();
        }
    }

    /// <summary>
    /// Losing focus schedules notifications at once by calling IdsAvailable directly rather than
    /// through OneSignal. It then saves progress, but only outside the tutorial and outside the
    /// scenes main and mainEmpty.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Log.Write("-------------CLEARING NOTIFICATIONS focus---------------");
            OneSignal.ClearOneSignalNotifications();
        }
        else
        {
            Log.Write("=======================================================");
            Log.Write("Waiting for callback focus...");
            IdsAvailable("TEST", "TEST2");
            if (CharacterBuildModel.instance != null)
            {
                if (!CharacterBuildModel.instance.isTutorial)
                {
                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "main" && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "mainEmpty")
                    {
                        Log.Write("SVE DATE_________________");
                        SaveLoadDelete.LastSavedDate = DateTime.UtcNow;
                        Log.Write("Зберігаю ХП = " + CharacterBuildModel.instance.HP);
                        // The live character is copied into the user's record at
                        // lastPlayedCharacterId before E_SaveProgress, so the save holds the
                        // current HP and fields.
                        SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
                        dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                        Log.Write("Save Progress");
                    }
                }
            }
            else
            {
                Log.Write("CharacterBuildModel == null");
            }
        }
    }

    /// <summary>
    /// Clears OneSignal notifications, then schedules one notification for each pending timer. The
    /// PVP and daily timers are skipped for premium users, and the subscription reminder is sent
    /// only to them.
    /// </summary>
    void IdsAvailable(string userID, string pushToken)
    {
        OneSignal.ClearOneSignalNotifications();
        Log.Write("Counting notifications awailable");
        bool premium = false;
        DateTime currentDate = DateTime.Now;
        // premium becomes true only if subscriptionBuyingDate is not empty, parses, and lies in
        // the future. A parse exception is swallowed and leaves premium false.
        try
        {
            if (SaveLoadDelete._user.subscriptionBuyingDate != string.Empty)
            {
                DateTime lastPremDate = DateTime.Parse(SaveLoadDelete._user.subscriptionBuyingDate);
                if (lastPremDate > currentDate)
                    premium = true;
            }
        }
        catch
        { }
        if (!premium)
        {
            // Balance values come with defaults of 3 points and 1800 s per point. leftMinutes
            // holds seconds and is passed to AddSeconds.
            int maxPvpPoints = BalanceManager.Instance.GetI("PVP.Point.MaxCount", 3);
            int PvpPointsPerSeconds = BalanceManager.Instance.GetI("PVP.Points.PointRestore", 1800);
            int leftMinutes = 0;

            // Refreshes the shared instance from the injected model before pvpPoints and
            // lastPvpChargeTime are read.
            if (charModel != null && CharacterBuildModel.instance != null)
                CharacterBuildModel.instance.UpdateField(charModel);
        
            if (CharacterBuildModel.instance != null && CharacterBuildModel.instance.pvpPoints < maxPvpPoints)
            {
                try
                {
                    if (CharacterBuildModel.instance.lastPvpChargeTime != string.Empty)
                    {
                        DateTime lastPvpChargeTime = DateTime.Parse(CharacterBuildModel.instance.lastPvpChargeTime);
                        if (currentDate < lastPvpChargeTime.AddSeconds(PvpPointsPerSeconds))
                        {
                            // Example: the last charge was 600 s ago with a 1800 s restore, so
                            // 1200 s remain for the point in progress.
                            int lastMinutes = (int)(lastPvpChargeTime.AddSeconds(PvpPointsPerSeconds) - currentDate).TotalSeconds; 
                            if (lastMinutes > 0)
                            {
                                leftMinutes += lastMinutes;
                            }
                        }
                    }
                    else
                    {
                        Log.Error("cant parse pvp point, cause it's empty('')");
                    }
                }
                catch
                {}
                // Each further missing point adds a full restore period. With max 3 and 1 point,
                // 1200 + 1800 × (3 − 1 − 1) = 3000 s.
                if (maxPvpPoints - CharacterBuildModel.instance.pvpPoints > 1)
                {
                    leftMinutes += PvpPointsPerSeconds * (maxPvpPoints - CharacterBuildModel.instance.pvpPoints - 1);
                }

                if (leftMinutes > 0)
                {
                    MakeNotifcation(userID, "Cyberunity: PVP", LocalizationManager.instance.GetLocalizationText("push.event.pvp"), DateTime.Now.AddSeconds(leftMinutes));
                }
            }       
        }
        // Upgrade start times are compared with UTC, while the PVP, daily and subscription checks
        // use local time.
        currentDate = DateTime.UtcNow;

        // With no inventory or no character, this returns, which skips the upgrade, daily,
        // regeneration and subscription notifications.
        if (SaveLoadDelete._user.inventory.Count == 0 || CharacterBuildModel.instance == null)
            return;

        // The inventory list is indexed by lastPlayedCharacterId, the same index the character
        // list uses.
        CharacterInventoryModel inventory = SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId];

        if (inventory != null)
        {
            int leftMinutes = 0;
            // For each item in upgrade, every item_in_upgrade entry whose key equals the item's
            // systemName schedules a notification at its start time plus secondsToUpdate. A bad
            // date string skips only that entry.
            foreach (CharacterItemModel item in inventory.item_lists)
            {
                if (item.inUpgrade)
                {
                    foreach(SaveObjectStringString use in CharacterBuildModel.instance.item_in_upgrade)
                    {
                        if (item.systemName == use.key)
                        {
                            try
                            {
                                DateTime dt = DateTime.Parse(use.value);
                                int lastMinutes = (int)(dt.AddSeconds(item.secondsToUpdate) - currentDate).TotalSeconds;
                                if (lastMinutes > 0)
                                {
                                    MakeNotifcation(userID, "Cyberunity: Upgrade", LocalizationManager.instance.GetLocalizationText("push.event.upgrade"), DateTime.Now.AddSeconds(lastMinutes));
                                }
                            }
                            catch
                            { }
                        }
                    }
                }
            }
        }

        if(!premium)
        {
            currentDate = DateTime.Now;
            for (int i = 0; i < CharacterBuildModel.instance.dailies_in_update.Count; i++)
            {
                // Recovery is read in minutes from the balance key "<daily key>.recovery", with a
                // default of 180. Example: a daily started 100 minutes ago has 80 minutes left, so
                // the notification fires in 4800 s.
                int dailyRecovery = BalanceManager.Instance.GetI(CharacterBuildModel.instance.dailies_in_update[i].key + ".recovery", 180);
                try
                {
                    DateTime dt = DateTime.Parse(CharacterBuildModel.instance.dailies_in_update[i].value);
                    if (currentDate < dt.AddMinutes(dailyRecovery))
                    {
                        int lastMinutes = (int)(dt.AddMinutes(dailyRecovery) - currentDate).TotalSeconds;
                        if (lastMinutes > 0)
                        {
                            MakeNotifcation(userID, "Cyberunity: Daily", LocalizationManager.instance.GetLocalizationText("push.event.daily"), DateTime.Now.AddSeconds(lastMinutes));
                        }
                    }
                }
                catch
                {
                }
            }
        }

        // Already granted AddedHP counts toward the total. E_GetHPCoef is dispatched first so its
        // listeners can update HPRecoverCoef before it is read, and a negative coefficient falls
        // back to 10.
        if (CharacterBuildModel.instance.HP + SaveLoadDelete.AddedHP < CharacterBuildModel.instance.MaxHP)
        {
            dispatcher.Dispatch(EventGlobal.E_GetHPCoef);
            var coef = CharacterBuildModel.instance.HPRecoverCoef;
            if (coef < 0)
                coef = 10;
            Log.Write("COEF:" + coef + " hp:" + CharacterBuildModel.instance.HP + " maxHP:" + CharacterBuildModel.instance.MaxHP);
            // Example: MaxHP 100, HP 40, AddedHP 10 and coef 2 give (100 − 40 − 10) / 2 = 25, used
            // as seconds.
            int lastMinutes = (int)((CharacterBuildModel.instance.MaxHP - CharacterBuildModel.instance.HP - SaveLoadDelete.AddedHP) / coef);
            if (lastMinutes > 0)
            {
                MakeNotifcation(userID, "Cyberuniy: Regeneration", LocalizationManager.instance.GetLocalizationText("push.event.regen"), DateTime.Now.AddSeconds(lastMinutes));
            }
        }
        // premium means the date already parsed above. The reminder is set for one day before that
        // date, and only if that moment is still ahead.
        if (premium)
        {
            DateTime dt = DateTime.Parse(SaveLoadDelete._user.subscriptionBuyingDate);

            if (dt.AddDays(-1) > DateTime.Now)
            {
                MakeNotifcation(userID, "Cyberunity: Subscription", LocalizationManager.instance.GetLocalizationText("push.event.subscription"), dt.AddDays(-1));
            }
        }
    }

    /// <summary>
    /// Converts the absolute time into a delay from now and passes only that delay, the title and
    /// the description to NotificationManager, with white colour and the bell icon.
    /// </summary>
    void MakeNotifcation(string _playerID, string _title, string _description, DateTime _time, Sprite _icon = null)
    {
        Color iconColor = Color.cyan;

        NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds((_time - DateTime.Now).TotalSeconds), _title, _description, Color.white, Assets.SimpleAndroidNotifications.NotificationIcon.Bell);

        Log.Write("=!=!=!=!=!=!=!=!=SENDING NOTIFICATION " + _title + " when:" + _time + "=!=!=!=!=!=!=!=!=");
    }

    public void UpdateInput()
    {

        // Escape is checked before the control and skill-state checks, so the back event fires
        // even while touch control is blocked.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Log.Write("Escape Key EVENT");
            dispatcher.Dispatch(EventGlobal.E_AppBackButton);
        }

        if (GameManager.blockControl)
            return;

        if (MenuView.instance != null)
        {
            if (MenuView.instance.paralelWorlButtonState == MenuView.ParalelWorldButtonState.SkillActivate || MenuView.instance.paralelWorlButtonState == MenuView.ParalelWorldButtonState.SKillWaiting)
            {
                return;
            }
        }

        // In the scene main, touches are ignored for any finger count. Three or more fingers fall
        // to Default like zero does.
        switch (Input.touchCount)
        {
            case 2:
                {
                    var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

                    if (scene.name == "main")
                        return;

                    DoubleTouch = true;
                    moved = false;
                    movedBegin = false;
                    touchZero = Input.GetTouch(0);
                    touchOne = Input.GetTouch(1);
                    MultyGesture();
                }
                break;
            case 1:
                {
                    var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

                    if (scene.name == "main")
                        return;

                    // Runs on every one-finger frame, so it resets gesture priority and dispatches
                    // E_CameraAngle with the current angle each time before the pan is handled.
                    AfterEndMultyGesture();
                    dispatcher.Dispatch(EventGlobal.E_CameraStabilizationRotate);

                    touchMove = Input.GetTouch(0);
                    Move();
                }
                break;
            default:
                {
                    var scene=UnityEngine.SceneManagement.SceneManager.GetActiveScene();

                    if (scene.name == "main")
                        return;
                    Default();
                }
                break;
        }
    }
    /// <summary>
    /// Static gesture choice that stays NONE until the first moved two-finger frame. It is reset
    /// whenever a gesture ends or no fingers are down.
    /// </summary>
    public static MultyPrioruty _MultyPriority { get; private set; }
    private void MultyGesture()
    {
        bool touched = true;
        if (touchZero.phase == TouchPhase.Moved || touchOne.phase == TouchPhase.Moved)
        {
            // Calculate fills pinchDistanceDelta and turnAngleDelta for this frame. Pinch wins
            // when its size is more than 7 times the turn: a pinch of 14 against a turn of 1.5
            // gives 14 > 10.5, so SCALE.
            DetectTouchMovement.Calculate();
            if (_MultyPriority == MultyPrioruty.NONE)
            {
                if (Mathf.Abs(DetectTouchMovement.pinchDistanceDelta) > Mathf.Abs(DetectTouchMovement.turnAngleDelta) * 7)
                {
                    _MultyPriority = MultyPrioruty.SCALE;
                }
                else
                {
                    _MultyPriority = MultyPrioruty.ROTATE;
                }
            }
            switch (_MultyPriority)
            {
                case MultyPrioruty.SCALE:
                    if (Mathf.Abs(DetectTouchMovement.pinchDistanceDelta) > 0)
                    {
                        Scale();
                    }
                    break;
                case MultyPrioruty.ROTATE:
                    if (Mathf.Abs(DetectTouchMovement.turnAngleDelta) > 0)
                    {
                        Rotate();
                    }
                    break;
            }


            // The same dominance test runs every moved frame to build the switch counters. A
            // gesture changes only after four frames in a row favour the other one, which stops
            // jitter between the two.
            if (Mathf.Abs(DetectTouchMovement.pinchDistanceDelta) > Mathf.Abs(DetectTouchMovement.turnAngleDelta) * 7)
            {
                tryRotate = 0;
                tryScale++;
            }
            else
            {
                tryScale = 0;
                tryRotate++;
            }
            switch (_MultyPriority)
            {
                case MultyPrioruty.SCALE:
                    if (tryRotate > 3)
                    {
                        _MultyPriority = MultyPrioruty.ROTATE;
                        tryRotate = 0;
                        tryScale = 0;
                    }
                    break;

                case MultyPrioruty.ROTATE:
                    if (tryScale > 3)
                    {
                        _MultyPriority = MultyPrioruty.SCALE;
                        tryRotate = 0;
                        tryScale = 0;
                    }
                    break;
            }
        }
        else if (touchZero.phase == TouchPhase.Ended || touchOne.phase == TouchPhase.Ended || touchZero.phase == TouchPhase.Canceled || touchOne.phase == TouchPhase.Canceled)
        {
            AfterEndMultyGesture();
            dispatcher.Dispatch(EventGlobal.E_CameraStabilizationRotate);
        }

        // Set on every two-finger frame and cleared in Default, so CameraController sees whether
        // two fingers are down.
        CameraController.TwiseTap = true;
              
    }
    /// <summary>
    /// Without a recent scale, any nonzero angle snaps a full quarter turn. After a scale, the
    /// angle must reach ±20 to snap, so an angle of 12 is sent back as 12 rather than -90. In both
    /// cases angle and the rotate timer are zeroed.
    /// </summary>
    private void AfterEndMultyGesture()
    {
        _MultyPriority = MultyPrioruty.NONE;
        tryRotate = 0;
        tryScale = 0;
        if (!scaled)
        {
            DoubleTouch = false;
            if (angle > 0)
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, rightAngle);
            }
            else if (angle < 0)
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, leftAngle);
            }
            else
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, angle);
                // When nothing was rotated and nothing scaled, the back-button event is also
                // dispatched with 4 as its argument.
                dispatcher.Dispatch(EventGlobal.E_AppBackButton,4);
            }
            wasRotate = false;
            angle = 0;
            timeToEndRotate = 0;
        }
        else
        {
            DoubleTouch = false;
            if (angle >= controllRotateAngle)
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, rightAngle);
            }
            else if (angle <= -controllRotateAngle)
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, leftAngle);
            }
            else
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, angle);
            }
            wasRotate = false;
            angle = 0;
            timeToEndRotate = 0;
        }
    }
    /// <summary>
    /// Runs when no finger or three or more fingers are down. A pending rotation is finished first,
    /// then the 0.1 s timers clear rotated and scaled so one-finger panning can resume.
    /// </summary>
    private void Default()
    {
        _MultyPriority = MultyPrioruty.NONE;
        tryRotate = 0;
        tryScale = 0;
        // Without a recent scale, angle 0 counts as positive and snaps to rightAngle.
        if (wasRotate && !scaled)
        {
            wasRotate = false;
            if (angle >= 0)
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, rightAngle);
            }
            else if (angle < 0)
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, leftAngle);
            }
            else
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, angle);
            }
            angle = 0;
            timeToEndRotate = 0;
        }
        else if (wasRotate)//повернуть при резком закрутке экрана
        {
            wasRotate = false;
            if (angle >= controllRotateAngle)
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, rightAngle);
            }
            else if (angle <= -controllRotateAngle)
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, leftAngle);
            }
            else
            {
                dispatcher.Dispatch(EventGlobal.E_CameraAngle, angle);
            }
            angle = 0;
        }

        //сбросить таймер повтоного вращения
        if (rotated)
        {
            timeToEndRotate += Time.deltaTime;
            if (timeToEndRotate > 0.1)// при истечении времени вращения и когда провели 2мя пальцами закончить вращение
            {
                DoubleTouch = false;
                timeToEndRotate = 0;
                rotated = false;
            }
        }
        //сбросить таймер повтоного масштабирования
        if (scaled)
        {
            timeToEndScale += Time.deltaTime;
            if (timeToEndScale > 0.1f)
            {
                DoubleTouch = false;
                wasRotate = false;
                scaled = false;
                timeToEndScale = 0;
            }
        }

        CameraController.TwiseTap = false;
    }
    /// <summary>
    /// Pans only when no two-finger gesture is active or still cooling down, and only in tutorial
    /// modes NONE or Move_Touch. A touch that begins over UI is ignored unless the tutorial is
    /// Move_Touch.
    /// </summary>
    private void Move()
    {
        if (DoubleTouch)
        {
            return;
        }

        if (!movedBegin)
        {
            if (GlobalData._tutorialMode != TutorialMode.Move_Touch && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touchMove.fingerId))
            {
                return;
            }
        }

        if (rotated || scaled)
        {
            return;
        }

        if (GlobalData._tutorialMode == TutorialMode.NONE || GlobalData._tutorialMode == TutorialMode.Move_Touch)
        {
            switch (touchMove.phase)
            {
                case TouchPhase.Began:
                    {
                        touchMovePosOld = touchMove.position;
                        touchMovePrevPos = touchMove.position;
                        movedBegin = true;
                    }
                    break;
                case TouchPhase.Moved:
                    {
                        if (!movedBegin)
                        {
                            return;
                        }
                       
                        // k scales with screen width: a 1024-wide screen gives k = 12, so a drag
                        // longer than 12 px starts the pan, and a 2048-wide screen needs more than
                        // 24 px. Deltas are negated so the camera moves against the finger.
                        float k = Screen.width / 1024f * 12;
                        if (new Vector3(-(touchMove.position.x - touchMovePosOld.x) / k, 0, -(touchMove.position.y - touchMovePosOld.y) / k).magnitude > 1 || moved)
                        {
                            moved = true;
                            stikDirectionOld = new Vector3(-(touchMove.position.x - touchMovePosOld.x) / k, 0, -(touchMove.position.y - touchMovePosOld.y) / k);
                            dispatcher.Dispatch(EventGlobal.E_CameraMove, stikDirectionOld);
                           
                            // The reference is reset after each dispatch, so every E_CameraMove
                            // carries only the movement since the last one.
                            touchMovePosOld = touchMove.position;
                           
                        }

                    }
                    break;
                case TouchPhase.Stationary:
                    {
                        // A finger that pauses moves the reference to its current spot, so resting
                        // in place adds no movement.
                        touchMovePosOld = touchMove.position;
                    }
                    break;
                case TouchPhase.Ended:
                    touchMovePosOld = Vector2.zero;
                    moved = false;
                    movedBegin = false;
                    break;
                case TouchPhase.Canceled:
                    touchMovePosOld = Vector2.zero;
                    moved = false;
                    movedBegin = false;
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Works only in tutorial modes NONE or Scale_Touch. Last frame's finger positions come from
    /// FixTouchDelta, and the offset is positive when the fingers move together. A previous
    /// distance of 300 and a current one of 250 give 50 / 25 = 2.
    /// </summary>
    private void Scale()
    {
        if (GlobalData._tutorialMode != TutorialMode.NONE && GlobalData._tutorialMode != TutorialMode.Scale_Touch)
        {
            return;
        }

        Vector2 tochInFrameZero = touchZero.position - DetectTouchMovement.FixTouchDelta(touchZero);
        Vector2 tochInFrameOne = touchOne.position - DetectTouchMovement.FixTouchDelta(touchOne);
        float dist = (tochInFrameZero - tochInFrameOne).magnitude;
        float curDist = (touchZero.position - touchOne.position).magnitude;
        float offset = dist - curDist;

        float k = 25;

        scaled = true;
        dispatcher.Dispatch(EventGlobal.E_CameraScale, offset / k);
    }
    /// <summary>
    /// Works only in tutorial modes NONE or Rotate. Each frame dispatches the turn delta times 0.6
    /// and adds the negated value to angle: a delta of 5 sends 3 and changes angle by -3, which
    /// later picks the snap direction.
    /// </summary>
    private void Rotate()
    {
        float altCoef = 0.6f;
        if (GlobalData._tutorialMode != TutorialMode.NONE && GlobalData._tutorialMode != TutorialMode.Rotate)
        {
            return;
        }

        wasRotate = true;
        rotated = true;
        Vector3 dir = Vector3.zero;
        dir.x = -DetectTouchMovement.turnAngleDelta;
        angle += dir.x * altCoef;
        dispatcher.Dispatch(EventGlobal.E_CameraAngle, DetectTouchMovement.turnAngleDelta * altCoef);
    }
}
