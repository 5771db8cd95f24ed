/*
 * Builds and animates a radial action panel for the player whose turn it is. The panel has a
 * middle button that can move, attack, walk to a dialog, draw a quest path or stay blank, plus a
 * rotating ring of side buttons for skills and active items. ShowFlowerPanel closes any open ring,
 * sets the middle button through AddItem, creates side buttons through AddSkill and
 * AddInventoryItem, then starts LepsAnim to sort and fan them out. Drag handlers turn the ring,
 * and CloseFlowerPanel slides the buttons away and destroys them. These paths share the
 * sideButtons list, activeTile and two animation-idle flags that click handlers check before
 * acting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System;
using System.Linq;


/// <summary>
/// Awake stores this object in the static instance field, so a second instance in the scene would
/// overwrite the first one's registration.
/// </summary>
public class ActivePanelController : MonoBehaviour
{
    public static ActivePanelController instance;

    /// <summary>
    /// TileClicked resets this to true before it asks closed doors on the path to run
    /// DoorBehaviour.CanPathDoor. The move and move-to-dialog click handlers queue a Move only
    /// while it is true. When it is false the click still closes the panel, but the player does not
    /// move.
    /// </summary>
    public static bool CanPathDoor = true;

    /// <summary>
    /// These are the Time.timeScale values the speed button toggles between. The handler compares
    /// timeScale to them exactly, so when the scale holds any other value a click changes nothing.
    /// </summary>
    public const float SPEED_UP_MIN = 1f;
    public const float SPEED_UP_MAX = 1.5f;

    /// <summary>
    /// The angular step in degrees between neighbouring side buttons: after fan-out, button i rests
    /// at 90 - i*45. It is also the rotation of one ring step in switchLepsLeft and
    /// switchLepsRight, and CanWeBlinkToBack reuses it as the half-width of its cone behind the
    /// enemy.
    /// </summary>
    private const float OFFSET_ANGLE_SIDE_BUTTON = 45f;
    private const float SIDE_FACTOR = 2f;

    /// <summary>
    /// The unscaled seconds a press must last before Update treats it as a long press and shows the
    /// description. OnMove also uses it as the time window in which a wide swipe starts a five-slot
    /// fast switch.
    /// </summary>
    private const float CLAMPING_LEP_TIME = 0.3f;
    /// <summary>
    /// Both flags are true when the panel is idle. animationOpenStop is false while a LepsAnim
    /// coroutine fans buttons out, and animationCloseStop is false while a close coroutine slides
    /// them away. Click handlers, DragStart and ShowFlowerPanel wait or refuse while either flag is
    /// false.
    /// </summary>
    private bool animationOpenStop = true;
    private bool animationCloseStop = true;

    /// <summary>
    /// The tile the panel was opened for, set by TileClicked. The move-to-dialog paths replace it
    /// with the dialog's preferred tile. Click lambdas read the field when they run, so they act on
    /// whatever it holds at click time.
    /// </summary>
    public Tile activeTile;
    /// <summary>
    /// The tile that carries the dialog. It is kept apart from activeTile because the dialog paths
    /// swap activeTile for the preferred tile, and TileToDialog lookups still need the original
    /// tile.
    /// </summary>
    public Tile dialogTile;

    //prefabs
    public GameObject flower,
                      Midbutton,
                      LerpsGroup,
                      sideButtonPrefab,
                      Cap;

    public Sprite     AttackButton,
                      CantSeeButton,
                      MoveButton,
                      MoveToTerminalButton,
                      SkipButton,
                      CompasButton;

    public IngameObject enemyOnTile;
    public GameObject leftArrow,
                      rightArrow;
    public Button speedupButton;
    /// <summary>
    /// The Button component on Cap. Its enabled flag also works as a one-shot guard: the skip
    /// handler clears it on use, and LepsAnim or an empty-ring open sets it again.
    /// </summary>
    public Button skipButton { get; private set; }

    /// <summary>
    /// The side buttons in display order. Each created button enters once, either directly or
    /// through ViewCooldown, ViewActionPoints or ViewRange. SortButtons replaces the list, and the
    /// close and destroy paths empty it.
    /// </summary>
    List<GameObject> sideButtons = new List<GameObject>();
    /// <summary>
    /// The index of the first ring slot scrolled into place. It is 0 after opening. switchLepsLeft
    /// raises it up to sideButtons.Count - 3 and switchLepsRight lowers it to 0. recalcVisibleLeps
    /// and ShowArrow both read it.
    /// </summary>
    public int currRightLepIndex = 0;
    /// <summary>
    /// The progress of the ring step under way. Each step Slerps as this value grows from 0 past 1,
    /// and DragStart and the end of each step reset it to 0.
    /// </summary>
    public float rotationLerpCoef = 0f;
    /// <summary>
    /// OnMove sets this during a drag. LateUpdate or lateUnblock clears it. Move, attack, skill,
    /// item, dialog and skip clicks are ignored while it is set, so the release that ends a drag
    /// does not also fire a button.
    /// </summary>
    public bool LepMove
    {
        get; private set;
    }
    bool lepMoveEvent = false;
    /// <summary>
    /// While this tooltip is active, OnMove only flags LepMove and does not rotate the ring.
    /// </summary>
    public RectTransform toolTip;

    /// <summary>
    /// Gates the side ring. When false, ShowFlowerPanel adds no skill or item buttons and sets only
    /// the middle button.
    /// </summary>
    public bool EnableLepFlower
    {
        get
        {
            return enableLepFlower;
        }
        set
        {
            enableLepFlower = value;
        }
    }

    private bool enableLepFlower = true;
    /// <summary>
    /// True while the pointer is over a side button. The PointerEnter and PointerExit triggers that
    /// AddSkill and AddInventoryItem attach set and clear it.
    /// </summary>
    public bool overControl { get; private set; }
    /// <summary>
    /// True while switchLepsLeft or switchLepsRight runs. OnMove starts no one-slot step while it
    /// is set, and fastSwitch waits on it before and after its own run.
    /// </summary>
    public bool animFlag { get; private set; }
    
    /// <summary>
    /// Tints for side-button states. LepEnabledColor colours a fresh icon. DisableIconTextColor
    /// colours disabled or out-of-range icons and labels. ActionPointsColor colours icons on
    /// cooldown or short of points. DefaultColor is the middle button's usable background.
    /// </summary>
    Color32 LepEnabledColor = new Color32(0, 255, 255, 255);
    Color32 LepDisabledColor = new Color32(15, 154, 165, 255);
    Color32 DisableIconTextColor = new Color32(0, 113, 127, 255);
    Color32 CooldownImageColor = new Color32(20, 76, 81, 238);
    Color32 CooldownTextColor = new Color32(28, 210, 227, 133);
    Color32 CooldownTextOutlineColor = new Color32(7, 45, 49, 170);
    Color32    ActionPointsColor = new Color32(0, 170, 191, 255);
    Color32 DefaultColor = new Color32(0, 236, 255, 255);
    /// <summary>
    /// Text elements that TextBlink is currently flashing. Membership stops a second click from
    /// starting an overlapping blink on the same label.
    /// </summary>
    List<Text> blinkingElements = new List<Text>();

    /// <summary>
    /// Drag geometry. pressedPosition is the reference for one-slot steps and moves to currPosition
    /// at the end of each step, so a long drag needs a further 2 degrees of pointer travel around
    /// center for each extra slot. dragTime adds up frame time across drag events.
    /// </summary>
    Vector2 pressedPosition = Vector2.zero;
    Vector2 currPosition = Vector2.zero;
    Vector2 center = Vector2.zero;
    float dragTime = 0;

    /// <summary>
    /// Long-press state: the unscaled timer, whether a description is showing, the pressed object,
    /// and the model sent with E_UIShowClampingLep. The model is reused and overwritten on each
    /// long press.
    /// </summary>
    float clampingTime = 0.0f;
    bool showSkillDescription = false;
    GameObject clampingGameObject;
    bool clamping = false;
    ClampingLepModel clampingLepModel = new ClampingLepModel();

    /// <summary>
    /// The rotating container of the side buttons. Awake finds it by a fixed child path under the
    /// panel root's LepsMask child.
    /// </summary>
    GameObject LepGroup;
    /// <summary>
    /// The first child of Cap, which acts as a spinner. Update rotates it while an AI or the remote
    /// player is acting.
    /// </summary>
    GameObject capImage;
    /// <summary>
    /// The move destination when the clicked tile is impassible. MoveImpasibleTile and CanAddItem
    /// set it from FindClosestTileTowardsTile, and MoveInpasibleOnClick reads it.
    /// </summary>
    Tile tileNear;
    Tile tileNearDialog;
    /// <summary>
    /// The start and end rotations of the ring step under way. DragStart and the end of each step
    /// also reset startRotation.
    /// </summary>
    Quaternion startRotation;
    Quaternion endRotation;
    /// <summary>
    /// Parts of the middle button cached in Awake. The eyes icon shows when the target cannot be
    /// seen or is out of range. The Lep's descriptionKey and clampingLep flag drive the long-press
    /// description.
    /// </summary>
    Image eyesMidbutton;
    Lep lepMidbutton;

    /// <summary>
    /// When set, the middle button is blanked with Disable and no active items are offered. Skill
    /// buttons still follow their own checks.
    /// </summary>
    public bool EnableParallelWorld { get; set; }

    public void OverControl(UnityEngine.EventSystems.BaseEventData eventData)
    {
        overControl = true;
    }

    /// <summary>
    /// Refreshes the arrows when the pointer leaves, since the ring index may have changed while
    /// the pointer was over a button.
    /// </summary>
    public void OutOfControl(UnityEngine.EventSystems.BaseEventData eventData)
    {
        overControl = false;
        ShowArrow();
    }


    /// <summary>
    /// Starts the long-press timer that Update advances. The pressed object comes from
    /// eventData.selectedObject. If the event has no selected object, clampingGameObject is null
    /// and Update stops the timer without showing anything.
    /// </summary>
    public void OnPointerDown(UnityEngine.EventSystems.BaseEventData eventData)
    {
        showSkillDescription = false;
        clamping = true;
        clampingTime = 0.0f;
        clampingGameObject = eventData.selectedObject;
    }

    /// <summary>
    /// Ends a press and asks the UI to hide the long-press description. It passes the Lep of the
    /// pressed object or, failing that, the Lep of the event's selected object; lepTarget stays
    /// null when neither has one.
    /// </summary>
    public void OnPointerUp(UnityEngine.EventSystems.BaseEventData eventData)
    {
        clamping = false;
        Lep lepTarget = null;
        if (clampingGameObject != null)
        {
            lepTarget = clampingGameObject.GetComponent<Lep>();
        }
        else if (eventData != null && eventData.selectedObject != null)
        {
            lepTarget = eventData.selectedObject.GetComponent<Lep>();
        }

        MainContextView.DispatchStrangeEvent(EventGlobal.E_UIHideClampingLep, lepTarget);
    }

    bool fastSwitchFlag = false;
    /// <summary>
    /// Begins a ring drag. It is ignored while the panel is opening or closing. Otherwise it sets
    /// ControlBlocker.flowerAnimation, which lateUnblock or the end of LepsAnim clears later, and
    /// records the press point as the angle reference.
    /// </summary>
    public void DragStart(UnityEngine.EventSystems.BaseEventData eventData)
    {
        if (!animationCloseStop || !animationOpenStop)  return;

        ControlBlocker.instance.flowerAnimation = true;

        var PED = eventData as UnityEngine.EventSystems.PointerEventData;
        startRotation = LepGroup.GetComponent<RectTransform>().rotation;
        rotationLerpCoef = 0f;
        pressedPosition = PED.pressPosition;
        currPosition = PED.pressPosition;
        dragTime = 0f;
    }

    

    /// <summary>
    /// Handles each drag event to turn the ring. Angles come from get_angle around this panel's
    /// local position. deltaAngle is measured from the last rest point and deltaAngle_real from the
    /// original press. A swing of more than 50 degrees inside 0.3 s of drag time starts a five-slot
    /// fastSwitch. Otherwise each swing of 2 degrees or more starts a one-slot step when no step is
    /// running.
    /// </summary>
    public void OnMove(UnityEngine.EventSystems.BaseEventData eventData)
    {
        LepMove = true;//это запускается только при сдвиге

        if (toolTip.gameObject.activeSelf)
        {
            return;
        }

        ShowArrow();

        Log.Write("OnMove");
        if (!animationCloseStop || !animationOpenStop)
            return;

        // dragTime adds Time.deltaTime once per drag event, so drag events are ignored until 0.02
        // s of frame time has built up. A short jitter therefore neither rotates the ring nor
        // cancels a long press.
        dragTime += Time.deltaTime;
        if (dragTime < 0.02) return;

        // A real drag cancels the long-press timer, so no description appears in the middle of a
        // rotation.
        clamping = false;

        var PED = eventData as UnityEngine.EventSystems.PointerEventData;

        center = (Vector2)GetComponent<RectTransform>().localPosition;
        currPosition = PED.position;

        // Example: with center at the origin, a press directly right of it reads 90 and a pointer
        // directly above reads 180. The difference is -90, which is negative, so a leftward step
        // follows.
        var deltaAngle = (get_angle(center, pressedPosition) - get_angle(center, currPosition));
        var deltaAngle_real = (get_angle(center, PED.pressPosition) - get_angle(center, PED.position));

        Log.Write("deltaAngle = " + deltaAngle);
        Log.Write("deltaAngle_real = " + deltaAngle_real);

        const float FAST_SWITCH_THRESHOLD = 50f;
        const float FAST_SWITCH_METRICS = 30f;
        // An absolute value above 50 already lies beyond plus or minus 30, so one of the two inner
        // branches runs. fastSwitchFlag then blocks both outer branches until fastSwitch has
        // finished its five slots.
        if (!fastSwitchFlag && Mathf.Abs(deltaAngle_real) > FAST_SWITCH_THRESHOLD && dragTime < CLAMPING_LEP_TIME)
        {
            Log.Write("1");
            if (deltaAngle_real > FAST_SWITCH_METRICS)
            {
                fastSwitchFlag = true;
                StartCoroutine(fastSwitch("Right"));
            }
            else if (deltaAngle_real < -FAST_SWITCH_METRICS)
            {
                fastSwitchFlag = true;
                StartCoroutine(fastSwitch("Left"));
            }
        }
        else if (!fastSwitchFlag)
        {
            // Each call moves one slot. The animFlag check keeps a second step from starting while
            // the first one is still animating.
            const float LEP_MOVE_METRICS = 2f;

            if (!animFlag && Mathf.Abs(deltaAngle) >= LEP_MOVE_METRICS)
            {
                Log.Write("2");
                if (deltaAngle > LEP_MOVE_METRICS)
                {
                    StartCoroutine(switchLepsRight(1));
                    
                }
                else if (deltaAngle < -LEP_MOVE_METRICS)
                {
                    StartCoroutine(switchLepsLeft(1));
                    
                    }
            }
        }
    }

    /// <summary>
    /// Records the tapped tile and the object on it. For constrained but passable tiles, it then
    /// walks the player's path there and calls CanPathDoor on each door that is not open.
    /// CanPathDoor is reset to true first, so the previous tap's value does not carry over; a null
    /// path skips the door checks.
    /// </summary>
    public void TileClicked(Tile tile)
    {
        activeTile = tile;
        enemyOnTile = MapManager.instance.TileToIngameObject(activeTile);

        CanPathDoor = true;

        if (tile.constraint && !tile.impassible)
        {
            Player player = TurnManager.instance.GetCurrPlayer().GetComponent<Player>();
            if (player)
            {
                var path = MapManager.instance.getPath(player, tile, true);
                if(path != null)
                {
                    foreach(var tileP in path)
                    {
                        if (tileP && tileP.door)
                        {
                            DoorBehaviour door = tileP.door.GetComponent<DoorBehaviour>();
                            if (door)
                            {
                                if(door.state != DoorStatus.opened)
                                {
                                    door.CanPathDoor();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys every side button at once and empties the list. It runs no animation and leaves the
    /// animation flags alone.
    /// </summary>
    public void DestroyLep()
    {
        if (sideButtons.Count == 0) return;
        for (int i = 0; i < sideButtons.Count; i++)
        {
            if (sideButtons != null)
                Destroy(sideButtons[i]);
        }
        sideButtons.Clear();
    }



    /// <summary>
    /// Per-button flags passed by value into AddSkill, AddInventoryItem and ViewDisable, so changes
    /// made inside a callee do not reach the caller. disable greys the button and drops its use
    /// listener. tileConstaraint marks a tile-kind mismatch and suppresses the weapon-ray click and
    /// the eyes icon. disableRayButtonClick together with rayFeet makes a disabled button show a
    /// feet-level weapon ray when clicked. canUse and canSeeTarget decide the eyes icon.
    /// </summary>
    public struct LepViewData
    {
        public bool disable;
        public bool disableRayButtonClick;
        public bool rayFeet;
        public Lep lep;
        public bool canUse;
        public bool tileConstaraint;
        public bool canSeeTarget;
        public string buttonName;

        public TileHold tileHold;
    };

    
    /// <summary>
    /// The tile kind ShowFlowerPanel was last opened for. AddSkill reads it for its visibility
    /// checks, while lepData.tileHold drives the skill's allowed-tile check.
    /// </summary>
    TileHold currentTileHold;
    /// <summary>
    /// A coroutine that rebuilds the panel for the current player, where the order of steps
    /// matters. It closes the old ring and waits for animationCloseStop before touching
    /// sideButtons, wires the skip button and the middle button, adds skills and items, and only
    /// then starts LepsAnim, which sorts the list and fans it out. A current player that is not a
    /// UserPlayer only gets the close.
    /// </summary>
    public IEnumerator ShowFlowerPanel(TileHold _tileHold)
    {
        // Hides any long-press description still tied to the last pressed button, before that
        // button is destroyed by the close below.
        if (clampingGameObject != null)
        {
            var lep = clampingGameObject.GetComponent<Lep>();
            if (lep != null)
            {
                MainContextView.DispatchStrangeEvent(EventGlobal.E_UIHideClampingLep, lep);
            }
        }

        // If an animation is running, this waits 0.1 s once. The loop on animationCloseStop
        // further down is what makes sure the close has finished.
        if(!animationOpenStop || !animationCloseStop) yield return new WaitForSeconds(0.1f);


        var player = TurnManager.instance.GetCurrPlayer();

        UserPlayer currPlayer = player as UserPlayer;
        if (currPlayer == null)
        {
            if(gameObject.activeInHierarchy)
                StartCoroutine(CloseFlowerPanel());
            yield break;
        }

        if (gameObject.activeInHierarchy)
            StartCoroutine(CloseFlowerPanel());

        // Polls once per physics step until the close coroutine sets animationCloseStop.
        while (!animationCloseStop)
        {
            yield return new WaitForFixedUpdate();
        }


        // Each new ring starts scrolled to its first slot.
        currRightLepIndex = 0;

        transform.GetChild(0).gameObject.SetActive(true);

        // Skip only wires the Cap button and enables the action image. The middle button's content
        // comes from the switch below.
        AddItem("Skip", _tileHold);

        // Initialises the first three skill slots before any button reads their state.
        if (currPlayer.playerSkills != null)
        {
            var activeSkill = currPlayer.playerSkills[0].skill as ActiveSkill;
            if (activeSkill != null)
                activeSkill.Init();

            activeSkill = currPlayer.playerSkills[1].skill as ActiveSkill;
            if (activeSkill != null)
                activeSkill.Init();

            activeSkill = currPlayer.playerSkills[2].skill as ActiveSkill;
            if (activeSkill != null)
                activeSkill.Init();
        }

        currentTileHold = _tileHold;
        // Chooses the middle button by tile kind. An empty tile walks toward it (MoveToImposible).
        // The player's own tile shows the quest compass offline. An enemy gets an attack, a
        // walkable tile a move, and a dialog tile a walk to the dialog offline. Warrior_T2_1_Buff
        // or MoveDisabled blanks movement, or leaves it unset on walkable tiles. Online, own tiles
        // are blanked and dialog tiles get nothing.
        if (!EnableParallelWorld)
        {
            switch (_tileHold)
            {
                case TileHold.None:
                    if (currPlayer.getBuffSkillByName("Warrior_T2_1_Buff") == null && !currPlayer.MoveDisabled)
                    {

                        AddItem("MoveToImposible", _tileHold);


                    }
                    else
                    {

                        AddItem("Disable", TileHold.None);
                    }

                    break;
                case TileHold.Player:
                    if (!NetworkingDataCacheModel.instance.isNetworking)
                        AddItem("Compas", _tileHold);

                    else
                    {
                        AddItem("Disable", TileHold.None);
                    }

                    break;
                case TileHold.Enemy:
                    AddItem("Attack", _tileHold);

                    break;
                case TileHold.Tile:


                    // Like the other cases, that buff or a movement lock hides the Move button.
                    if (currPlayer.getBuffSkillByName("Warrior_T2_1_Buff") == null && !currPlayer.MoveDisabled)
                    {
                        AddItem("Move", _tileHold);
                    }

                    break;
                case TileHold.Dialog:
                    if (!NetworkingDataCacheModel.instance.isNetworking)
                    {
                        if (currPlayer.getBuffSkillByName("Warrior_T2_1_Buff") == null && !currPlayer.MoveDisabled)
                        {
                            AddItem("MoveToDialog", _tileHold);
                        }
                        else
                        {
                            AddItem("Disable", TileHold.None);
                        }
                    }
                    break;
            }
        }
        else
        {
            AddItem("Disable", TileHold.None);
        }
        // Each skill slot gets a side button when enableLepFlower is on and, in networked games,
        // only when the skill is marked activeInPVP. AddItem's Skill_n cases then apply the
        // per-skill checks.
        if (currPlayer.playerSkills[0].skill != null && enableLepFlower)
        {
            if (!NetworkingDataCacheModel.instance.isNetworking || (NetworkingDataCacheModel.instance.isNetworking && currPlayer.playerSkills[0].skill.activeInPVP))
                AddItem("Skill_1", _tileHold);

        }



        if (currPlayer.playerSkills[1].skill != null && enableLepFlower)
        {
            if (!NetworkingDataCacheModel.instance.isNetworking || (NetworkingDataCacheModel.instance.isNetworking && currPlayer.playerSkills[1].skill.activeInPVP))
                AddItem("Skill_2", _tileHold);
        }

        if (currPlayer.playerSkills[2].skill != null && enableLepFlower)
        {
            if (!NetworkingDataCacheModel.instance.isNetworking || (NetworkingDataCacheModel.instance.isNetworking && currPlayer.playerSkills[2].skill.activeInPVP))
                AddItem("Skill_3", _tileHold);
        }


        // Active items are offered only outside the parallel world. item.Init runs with the
        // clicked tile before any test. The type branches below either add a button and continue,
        // or fall through to the plain AddInventoryItem at the end of the loop.
        if (!EnableParallelWorld && enableLepFlower)
        {
            foreach (ActiveItem item in currPlayer.playerInventory.GetActiveItems())
            {
                LepViewData lepData = new LepViewData();
                item.Init(currPlayer, activeTile);
                // Kick is enabled only when its needMinAP is set (not -1), is affordable, and the
                // player lacks Warrior_T2_1_Buff. Each Kick path adds one button and skips the
                // general add. Example: needMinAP 2 with 1 point left gives a disabled Kick. If
                // the cast to KickActiveItem fails, the item takes the general path instead.
                if (item.itemName == "Kick")
                {
                    KickActiveItem _itemKick = item as KickActiveItem;
                    if (_itemKick != null)
                    {
                        Log.Write("_itemKick.needMinAP:" + _itemKick.needMinAP + " have:" + currPlayer.actionPoints);
                        if (_itemKick.needMinAP <= currPlayer.actionPoints && _itemKick.needMinAP != -1)
                        {
                            if (currPlayer.getBuffSkillByName("Warrior_T2_1_Buff") != null)
                            {
                                lepData.disable = true;
                                AddInventoryItem(item, lepData);
                            }
                            else
                            {
                                AddInventoryItem(item, lepData);
                            }
                        }
                        else
                        {
                            lepData.disable = true;
                            AddInventoryItem(item, lepData);
                        }
                        continue;
                    }
                }
                // For grenades, a Linecast from the clicked tile to the player's throw point on
                // the grenadeRayCast layers decides the result. A hit on a door, or on any
                // collider not named Tile, disables the button with a feet-level ray on click. The
                // exceptions are a hit on the player itself or on something tagged Enemy. Without
                // a throw point the item falls through to the general add.
                if (item is GrenadeAssaultActiveItem || item is GrenadeAssaultStunningActiveItem || item is GrenadeSmokeActiveItem || item is GrenadeStunningActiveItem)
                {
                    if (currPlayer.itemsPosition.grenadePosition != null)
                    {
                        IngameObject target = MapManager.instance.TileToIngameObject(activeTile);

                        bool disable = false;
                        RaycastHit hitInfo;
                        if (Physics.Linecast(activeTile.transform.position, currPlayer.itemsPosition.grenadePosition.position, out hitInfo, (int)currPlayer.itemsPosition.grenadeRayCast))
                        {
                            Log.Write("Linecast not null", "color=yellow");
                            DoorBehaviour door = hitInfo.transform.GetComponent<DoorBehaviour>();
                            DoorBehaviour doorRoot = hitInfo.transform.GetComponentInParent<DoorBehaviour>();
                            if (door != null || doorRoot != null || (hitInfo.collider != null && hitInfo.collider.name != "Tile"))
                            {
                                if (hitInfo.collider != null && hitInfo.collider.gameObject == currPlayer.gameObject)
                                {
                                    AddInventoryItem(item, lepData);
                                }
                                else if (hitInfo.collider != null && hitInfo.collider.tag != "Enemy")
                                {
                                    Log.Write("Hited to :" + hitInfo.collider.name + "and it's not enemy. sorry");
                                    lepData.disable = true;
                                    lepData.disableRayButtonClick = true;
                                    lepData.rayFeet = true;
                                    AddInventoryItem(item, lepData);
                                }
                                else
                                {
                                    AddInventoryItem(item, lepData);
                                }
                            }
                            else
                            {
                                AddInventoryItem(item, lepData);
                            }
                        }
                        else
                        {
                            AddInventoryItem(item, lepData);
                        }
                        continue;
                    }
                    Log.Write("currPlayer.itemsPosition.grenadePosition == null", "color=yellow");
                }
                else
               if (item is ShieldFullItem)
                {
                    if (currPlayer.getBuffSkillByName("ShieldFullBuff") != null)
                    {
                        lepData.disable = true;
                        AddInventoryItem(item, lepData);
                        continue;
                    }
                }
                else
                if (item is TeleportItem || item is HoloItem || item is SoulTeleportItem)
                {
                    if (activeTile != null)
                    {
                        GameRoom _room = GameRoom.GetRoomForPoint(activeTile.transform.position);
                        if (_room != null && !_room.GetIsActive())
                        {
                            lepData.disable = true;
                            lepData.disableRayButtonClick = true;
                            lepData.rayFeet = true;
                            AddInventoryItem(item, lepData);
                            continue;
                        }
                        if (currPlayer.getBuffSkillByName("Warrior_T2_1_Buff") != null)
                        {
                            lepData.disable = true;
                            AddInventoryItem(item, lepData);
                            continue;
                        }
                        var door = activeTile.door;
                        if(door != null)
                        {
                            lepData.disable = true;
                            lepData.disableRayButtonClick = true;
                            lepData.rayFeet = true;
                            AddInventoryItem(item, lepData);
                            continue;
                        }


                        if (currPlayer.itemsPosition.grenadePosition != null)
                        {
                            IngameObject target = MapManager.instance.TileToIngameObject(activeTile);

                            RaycastHit hitInfo;
                            if (Physics.Linecast(currPlayer.itemsPosition.grenadePosition.position, activeTile.transform.position, out hitInfo))
                            {

                                if (hitInfo.transform.tag == "DoorTrigger")
                                {
                                    lepData.disable = true;
                                    lepData.disableRayButtonClick = true;
                                    lepData.rayFeet = true;
                                    AddInventoryItem(item, lepData);
                                    continue;
                                }
                                
                            
                            }

                        }
                    }
                }

                // The general path for items that no branch above handled or that fell through.
                AddInventoryItem(item, lepData);

            }
        }

        // LepsAnim waits for any close still running, then sorts and fans out the buttons. The
        // call is skipped when this object is inactive, because StartCoroutine needs an active
        // GameObject.
        if (gameObject.activeInHierarchy)
            StartCoroutine(LepsAnim());


        ShowArrow();
    }

    /// <summary>
    /// When set, move and attack clicks go through even while an open or close animation is
    /// running.
    /// </summary>
    public bool DoubleClick { get; set; }
    /// <summary>
    /// Awake binds MoveAction and AttackAction to MoveDoubleClick and AttackDoubleClick. Each
    /// delegate rebuilds the middle button and then acts at once.
    /// </summary>
    public UnityAction MoveAction { get; private set; }
    public UnityAction AttackAction { get; private set; }
    public UnityAction DialogueAction { get; private set; }

    /// <summary>
    /// Registers the singleton, finds the ring container and the skip spinner, and hooks press and
    /// release on the middle button for long-press descriptions. It also binds the double-click
    /// delegates and sets up the speed toggle. LepGroup is found by a fixed child path, so the
    /// first child must contain a LepsMask whose first child is the ring.
    /// </summary>
    void Awake()
    {
        instance = this;

        LepGroup = transform.GetChild(0).FindChild("LepsMask").GetChild(0).gameObject;
        capImage = Cap.transform.GetChild(0).gameObject;
        skipButton = Cap.GetComponent<Button>();
        if (Midbutton != null)
        {
            eyesMidbutton = Midbutton.transform.FindChild("Eyes").GetComponent<Image>();
            lepMidbutton = Midbutton.GetComponent<Lep>();

            EventTrigger triggerMidleButton = Midbutton.AddComponent<EventTrigger>();
            AddEvents(triggerMidleButton, EventTriggerType.PointerDown, new UnityAction<BaseEventData>(OnPointerDown));
            AddEvents(triggerMidleButton, EventTriggerType.PointerUp, new UnityAction<BaseEventData>(OnPointerUp));
        }
        MoveAction = new UnityAction(MoveDoubleClick);
        AttackAction = new UnityAction(AttackDoubleClick);

        // Toggles Time.timeScale between 1 and 1.5. The label reads x2 at the higher speed and x1
        // at normal speed. The choice is stored under TimeScaleSeted and written out by
        // PlayerPrefs.Save right away.
        if (speedupButton != null)
        {
            speedupButton.onClick.RemoveAllListeners();
            speedupButton.onClick.AddListener(() => 
            {
                if (UnityEngine.Time.timeScale == SPEED_UP_MIN)
                {
                    if (speedupButton.transform.childCount > 0)
                    {
                        Text txt = speedupButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
                        if (txt != null)
                            txt.text = "x2";
                    }
                    UnityEngine.Time.timeScale = SPEED_UP_MAX;
                    PlayerPrefs.SetFloat("TimeScaleSeted", SPEED_UP_MAX);
                    PlayerPrefs.Save();
                }
                else if (UnityEngine.Time.timeScale == SPEED_UP_MAX)
                {
                    if (speedupButton.transform.childCount > 0)
                    {
                        Text txt = speedupButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
                        if (txt != null)
                            txt.text = "x1";
                    }
                    UnityEngine.Time.timeScale = SPEED_UP_MIN;
                    PlayerPrefs.SetFloat("TimeScaleSeted", SPEED_UP_MIN);
                    PlayerPrefs.Save();
                }
            });
        }
    }

    /// <summary>
    /// An immediate variant of the MoveToDialog middle-button setup. It prepares the button for the
    /// dialog found from the passed dialog and activeTile. If control is free and no animation
    /// runs, it opens the dialog when the player stands within 0.5 units of the preferred tile.
    /// Otherwise it queues a Move to the tile beside it, whose completion opens the dialog. With
    /// Warrior_T2_1_Buff active, nothing happens at all.
    /// </summary>
    public void DialogueDoubleClick(Dialog _dialogue)
    {
        Image midleButtonBackground = Midbutton.GetComponent<Image>();

        Player player = TurnManager.instance.GetCurrPlayer();
        if (player == null || player.getBuffSkillByName("Warrior_T2_1_Buff") != null)
        {
            Log.Write("player null or get buff skill by name != null");
            return;
        }

        Text actionPointsText = Midbutton.transform.FindChild("ActionPoints").GetComponent<Text>();
        Image actionImage = Midbutton.transform.FindChild("ActionImage").GetComponent<Image>();
        IngameObject target = MapManager.instance.TileToIngameObject(activeTile);
        bool canSeeTarget = player.CanSeeTarget(target, 0, 180, 0);
        lepMidbutton.descriptionKey = "ui.centralbutton.dialog";
        if (midleButtonBackground != null) { midleButtonBackground.color = DefaultColor; }

        eyesMidbutton.enabled = false;
        actionImage.enabled = true;

        var onClickEvent = Midbutton.GetComponent<Button>().onClick;
        onClickEvent.RemoveAllListeners();

        Dialog _dialog = _dialogue;
        dialogTile = activeTile;
        // The preferred tile is usable if it is passable, or if it is impassible but the player
        // already stands on it. Otherwise it counts as missing, and the button is greyed with the
        // terminal icon.
        Tile preftile = _dialog.GetPrefTile();
        if (preftile != null)
        {
            if (preftile.impassible && player.onTile == preftile)
            {

            }
            else if (preftile.impassible)
                preftile = null;
        }

        if (preftile != null)
        {
            // activeTile becomes the preferred tile, while dialogTile keeps the tile the dialog
            // was found on for later TileToDialog lookups.
            activeTile = preftile;
        }
        else
        {
            actionImage.color = DisableIconTextColor;
            actionPointsText.color = DisableIconTextColor;

            actionImage.sprite = MoveToTerminalButton;
            Log.Write("SOMETHING WRONG WITH PREF TILE!");
            return;
        }

        // tileNearDialog, the tile FindClosestTileTowardsTile returns for the preferred tile, is
        // both the Move destination and the end of the path whose length the label shows.
        tileNearDialog = MapManager.instance.FindClosestTileTowardsTile(activeTile);


        actionPointsText.color = Color.black;

        // From here on nothing more happens while control is blocked, the middle button is
        // long-pressed, it is the enemy's PvP turn, or the ring is being dragged. The colours and
        // tiles set above stay as they are.
        if (GameManager.blockControl || lepMidbutton.clampingLep || ControlBlocker.instance.pvpEnemyTurn || LepMove)
        {
            Log.Write("CONTROLL BLOCKED OR MID BUTTON CLAMPING! :C");
            return;
        }

        SFXManager.PlaySFX("UIpressNeutral");

        // During an open or close animation the action is skipped but the label below is still
        // written. A missing dialog or preferred tile returns before the label is written.
        if (animationCloseStop && animationOpenStop)
        {
            if (MapManager.instance.TileToDialog(dialogTile) != null && MapManager.instance.TileToDialog(dialogTile).GetPrefTile() != null)
            {

                // A squared distance under 0.25 means closer than 0.5 units. For example, an
                // offset of (0.3, 0, 0.3) gives 0.18, so the dialog opens directly without a move.
                if (Vector3.SqrMagnitude(TurnManager.instance.GetCurrPlayer().transform.position - MapManager.instance.TileToDialog(dialogTile).GetPrefTile().transform.position) < 0.25f)
                {
                    MapManager.instance.TileToDialog(dialogTile).OpenDialog();
                } else 
                if (CanPathDoor)
                {
                    player.actionsManager.AddAction(new Move(player, tileNearDialog, () =>
                    {
                        MapManager.instance.TileToDialog(dialogTile).OpenDialog();
                    }));
                }
    

            }
            else
            {
                return;
            }


        }
       

        // The label shows the path length in tiles to tileNearDialog, or 0 when the player is
        // already at the preferred tile. An unreachable target leaves the label empty.
        if (TurnManager.instance.GetCurrPlayer() != null && MapManager.instance.TileToDialog(dialogTile) != null && MapManager.instance.TileToDialog(dialogTile).GetPrefTile() && Vector3.SqrMagnitude(TurnManager.instance.GetCurrPlayer().transform.position - MapManager.instance.TileToDialog(dialogTile).GetPrefTile().transform.position) < 0.25f)
        {
            actionPointsText.text = "0";
        }
        else
        {
            var path = MapManager.instance.getPath(player, tileNearDialog);
            if (path != null)
            {
                actionPointsText.text = MapManager.instance.getPath(player, tileNearDialog).Count.ToString();
            }
            else
            {
                actionPointsText.text = String.Empty;
            }
        }
        actionImage.gameObject.SetActive(true);
        actionImage.sprite = MoveToTerminalButton;
        actionImage.color = Color.cyan;
        Midbutton.name = "MoveButton";
    }

    void Update()
    {

        // For a long press, unscaled time keeps the 0.3 s threshold the same at either speed
        // setting. Once the threshold is reached, the timer stops and the Lep is flagged
        // clampingLep so its click handler ignores the release. The localized description is then
        // dispatched. A missing pressed object returns from Update for this frame.
        if(clamping)
        {
            clampingTime += Time.unscaledDeltaTime;

            showSkillDescription = false;

            if (clampingTime >= CLAMPING_LEP_TIME)
            {
                clamping = false;
                string skillDescriptionLocalization = String.Empty;
                if (clampingGameObject == null)
                    return;
                var lep = clampingGameObject.GetComponent<Lep>();
                if (lep != null)
                {
                    skillDescriptionLocalization = lep.descriptionKey;
                    lep.clampingLep = true;
                }

                showSkillDescription = true;
                if (!String.IsNullOrEmpty(skillDescriptionLocalization))
                {


                    clampingLepModel.text = LocalizationManager.instance.GetLocalizationText(skillDescriptionLocalization);
                }
                else
                    clampingLepModel.text = String.Empty;

                clampingLepModel.lepGO = clampingGameObject;
                MainContextView.DispatchStrangeEvent(EventGlobal.E_UIShowClampingLep, clampingLepModel);
            }
        }

        // When a current player exists without a main player, the rest of the update is skipped.
        if (TurnManager.instance != null && TurnManager.instance.GetMainPlayer() == null && TurnManager.instance.GetCurrPlayer() != null) {
            return;
        }
        Player currentPlayer = TurnManager.instance.GetCurrPlayer();
        // The middle and side buttons are set non-interactable while the current player has queued
        // actions or is AI-driven. They are set interactable again on each frame where neither
        // holds.
        if (currentPlayer != null && currentPlayer.actionsManager != null && currentPlayer.actionsManager.actionsBuffer != null)
        {
            if (currentPlayer.actionsManager.actionsBuffer.Count > 0 || currentPlayer.thisAI != null)
            {
                Midbutton.GetComponent<Button>().interactable = false;
                Button sidebutton = null;
                foreach (GameObject go in sideButtons)
                {
                    if (go != null)
                    {
                        sidebutton = go.GetComponent<Button>();
                        if (sidebutton != null)
                        {
                            sidebutton.interactable = false;
                        }
                    }
                }
            }
            else
            {
                Midbutton.GetComponent<Button>().interactable = true;
                Button sidebutton = null;
                foreach (GameObject go in sideButtons)
                {
                    if (go != null)
                    {
                        sidebutton = go.GetComponent<Button>();
                        if (sidebutton != null)
                        {
                            sidebutton.interactable = true;
                        }
                    }
                }
            }
        }


        //  BASE UNBLOCK
        if ((GameManager.blockControl || (ControlBlocker.instance != null && ControlBlocker.instance.pvpEnemyTurn)) && Input.GetMouseButtonUp(0)
            || ControlBlocker.instance != null && ControlBlocker.instance.pvpEnemyTurn)
        {
            // This runs when a click is released while control is blocked, and on every frame of
            // the enemy's PvP turn, because && binds tighter than ||. Each run starts a
            // lateUnblock that clears flowerAnimation and LepMove 0.1 s later.
            if (gameObject.activeInHierarchy)
                StartCoroutine(lateUnblock());
        }

        if (currentPlayer != null)
        { 
            // The skip spinner turns at 120 degrees per scaled second, and the Cap button is
            // locked, while an AI or, online, the other player's character is acting. Otherwise
            // the button is unlocked and the spinner's rotation is written back to a fixed value.
            if (currentPlayer.thisAI != null || (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking && currentPlayer.NetworkingPlayerNumber != NetworkingDataCacheModel.instance.PlayerNumber))
            {
                if (Cap.GetComponent<Button>() != null)
                    Cap.GetComponent<Button>().interactable = false;
                capImage.SetActive(true);
                capImage.transform.Rotate(new Vector3(0, 0, -120) * Time.deltaTime);

            }
            else {
                if (Cap.GetComponent<Button>() != null)
                    Cap.GetComponent<Button>().interactable = true;

                capImage.transform.rotation = new Quaternion(0, 0, 0, 0);
            }
        }
        else
        {
            if (Cap.GetComponent<Button>() != null)
                Cap.GetComponent<Button>().interactable = true;


            capImage.transform.rotation = new Quaternion(0, 0, 0, 0);
        }
    }

    /// <summary>
    /// Clears LepMove in the frame the left button is released. This happens after Update-time
    /// click handling in that frame has already seen the flag set.
    /// </summary>
    void LateUpdate()
    {
        if(LepMove && !Input.GetMouseButton(0))
            LepMove = false;
    }



    /// <summary>
    /// Tells whether some passable neighbour of the target tile lies behind the enemy on it. It
    /// returns false when there is no player, no tile or no object on the tile. AddSkill uses the
    /// result to hide Warrior_T3_3.
    /// </summary>
    private bool CanWeBlinkToBack(Player player)
    {
        if (player == null)
            return false;

        if (activeTile == null)
            return false;

        IngameObject target = MapManager.instance.TileToIngameObject(activeTile);
        if (target == null)
            return false;

        GameObject enemy = MapManager.instance.TileToIngameObject(activeTile).gameObject;
        if (enemy == null)
            return false;

        // Neighbours come from the map grid at the tile's indexList coordinates. Vector3.Angle
        // lies between 0 and 180, so a neighbour counts when its direction from the enemy is less
        // than 45 degrees from the enemy's back (-forward). Example: a tile straight behind gives
        // 0 and passes; one at the side gives 90 and fails.
        foreach (Tile tileToCheck in MapManager.instance.map[(int)activeTile.indexList.x][(int)activeTile.indexList.y].neighbors)
        {
            if (tileToCheck.impassible)
                continue;

            float angle = Vector3.Angle(-enemy.transform.forward, tileToCheck.transform.position - enemy.transform.position);
            if(angle > -45 && angle < OFFSET_ANGLE_SIDE_BUTTON)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 1 skills - cooldown - action points - range - staf
    /// </summary>
    private void SortButtons()
    {
        // Rebuilds sideButtons in groups, each keeping the original relative order. The order is
        // ready skills, then ready items, then cooldown skills and items, then those short of
        // points, then tile-kind mismatches, then everything else such as disabled or out-of-range
        // buttons. Kick counts as a skill. A button without a Lep component is left out of the new
        // list. Example: [range skill, cooldown item, ready skill, ready item] becomes [ready
        // skill, ready item, cooldown item, range skill].
        List<GameObject> sortedButtons = new List<GameObject>();
        List<Lep> leps = new List<Lep>();

        Lep lep = null;

        for (int i = 0; i < sideButtons.Count; i++)
        {
            lep = sideButtons[i].GetComponent<Lep>();
            if (lep != null)
            {
                leps.Add(lep);
            }
        }

        //1
        for (int i = 0; i < leps.Count; i++)
        {
            if (leps[i].thisSkill && !leps[i].cooldown && !leps[i].actionPoints && !leps[i].range && !leps[i].disable && //от менее важного к более важному
                !leps[i].tileHold)
            {
                sortedButtons.Add(leps[i].gameObject);
                leps[i] = null;
            }
        }
        for (int i = 0; i < leps.Count; i++)
        {
            if (leps[i] != null)
            {
                if (leps[i].thisActiveItem && !leps[i].cooldown && !leps[i].actionPoints && !leps[i].range && !leps[i].disable && //от менее важного к более важному
                   !leps[i].tileHold)
                {
                    sortedButtons.Add(leps[i].gameObject);
                    leps[i] = null;
                }
            }
        }

        //2
        for (int i = 0; i < leps.Count; i++)
        {
            if (leps[i] != null)
            {
                if (leps[i].thisSkill && leps[i].cooldown)
                {
                    sortedButtons.Add(leps[i].gameObject);
                    leps[i] = null;
                }
            }
        }
        for (int i = 0; i < leps.Count; i++)
        {
            if (leps[i] != null)
            {
                if (leps[i].thisActiveItem && leps[i].cooldown)
                {
                    sortedButtons.Add(leps[i].gameObject);
                    leps[i] = null;
                }
            }
        }

        //3
        for (int i = 0; i < leps.Count; i++)
        {
            if (leps[i] != null)
            {
                if (leps[i].thisSkill && leps[i].actionPoints)
                {
                    sortedButtons.Add(leps[i].gameObject);
                    leps[i] = null;
                }
            }
        }
        for (int i = 0; i < leps.Count; i++)
        {
            if (leps[i] != null)
            {
                if (leps[i].thisActiveItem && leps[i].actionPoints)
                {
                    sortedButtons.Add(leps[i].gameObject);
                    leps[i] = null;
                }
            }
        }

        //4
        for (int i = 0; i < leps.Count; i++)
        {
            if (leps[i] != null)
            {
                if (leps[i].thisSkill && leps[i].tileHold)
                {
                    sortedButtons.Add(leps[i].gameObject);
                    leps[i] = null;
                }
            }
        }
        for (int i = 0; i < leps.Count; i++)
        {
            if (leps[i] != null)
            {
                if (leps[i].thisActiveItem && leps[i].tileHold)
                {
                    sortedButtons.Add(leps[i].gameObject);
                    leps[i] = null;
                }
            }
        }

        for (int i = 0; i < leps.Count; i++)
        {
            if (leps[i] != null)
            {
                sortedButtons.Add(leps[i].gameObject);
                leps[i] = null;
            }
        }

        sideButtons = new List<GameObject>(sortedButtons);
    }

    /// <summary>
    /// Keeps a window of seven buttons active, from two slots before currRightLepIndex to four
    /// slots after it, and deactivates the rest. Example: index 3 hides 0, shows 1 to 7 and hides 8
    /// onward. At index 0 the window holds slots 0 to 4.
    /// </summary>
    private void recalcVisibleLeps()
    {
        for (int i = 0; i < currRightLepIndex - 2 && i < sideButtons.Count; i++)
            sideButtons[i].SetActive(false);

        for (int i = currRightLepIndex - 2; i < currRightLepIndex + 5 && i < sideButtons.Count; i++)
        {
            if(i >= 0)
                sideButtons[i].SetActive(true);
        }

        for (int i = currRightLepIndex + 5; i < sideButtons.Count; i++)
            sideButtons[i].SetActive(false);
    }

    /// <summary>
    /// Returns the pointer's angle around center in degrees, in the range 0 to 360. Straight below
    /// reads 0, right reads 90, above reads 180 and left reads 270. Atan gives -90 to 90, which is
    /// shifted by 90 on the right half and 270 on the left half. A zero dx is handled first to
    /// avoid dividing by zero. Example: dx 1 and dy 1 give 45 + 90 = 135.
    /// </summary>
    float get_angle(Vector2 center, Vector2 point)
    {
        var dx = point.x - center.x;
        var dy = point.y - center.y;
        if (dx == 0)
            return dy > 0 ? 180 : 0;
        var res = Mathf.Atan(dy / dx) * 180 / Mathf.PI;
        res = dx > 0 ? res + 90 : res + 270;
        return res;
    }

    /// <summary>
    /// Tests line of sight from the player's LookFromPosition toward the active tile. The target
    /// point is the tile's x and z at the height of LookFromPosition's local y. Any collider within
    /// the player-to-tile distance plus 0.3 returns false; for example, a tile 4 units away is
    /// checked over 4.3 units.
    /// </summary>
    bool CanSeeActiveTile()
    {
        Player mainPlayer = TurnManager.instance.GetCurrPlayer();

        Vector3 startPos = mainPlayer.LookFromPosition.position;
        Vector3 targetPos = new Vector3(activeTile.transform.position.x, mainPlayer.LookFromPosition.localPosition.y, activeTile.transform.position.z) - startPos;

        Ray ray = new Ray(startPos, targetPos);

        RaycastHit hit;


        if (!Physics.Raycast(ray, out hit, Vector3.Distance(mainPlayer.transform.position, activeTile.transform.position) + 0.3f))
        {
            return true;

        }

        return false;

    }


    /// <summary>
    /// Creates a side button for an active item, using the icon from
    /// Textures/UI/Items/&lt;itemName&gt;. It then takes the first matching look in this order:
    /// cooldown, too few points, too far, out of range. Only a button that passes all of these gets
    /// a use listener. A disabled button skips these looks, gets the listener, and then loses it in
    /// ViewDisable.
    /// </summary>
    private void AddInventoryItem(ActiveItem item, LepViewData lepData)
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        GameObject itemButton = null;
        itemButton = InstancePrefab("Textures/UI/Items/" + item.itemName, item.itemActionPoints);

        Lep lep = itemButton.GetComponent<Lep>();
        lep.descriptionKey = item.descriptionLocalizationKey;

        lepData.lep = lep;

        if (item.itemName == "Kick")
        {
            lep.thisSkill = true;
        }
        else
        {
            lep.thisActiveItem = true;
        }

        // The item must list the clicked tile's own _tileHold. Otherwise it is flagged for the
        // fourth sort group and disabled as a tile-kind mismatch, which suppresses the eyes icon
        // and the weapon-ray click.
        if (!item.itemForTile.Contains(activeTile._tileHold))
        {
            lep.tileHold = true;
            lepData.disable = true;
            lepData.tileConstaraint = true;
        }
        else if (activeTile._tileHold == TileHold.None)
        {
            // An item allowed on empty tiles is still disabled on an impassible one. Since
            // tileConstaraint stays false, ViewDisable shows its eyes icon.
            if (activeTile.impassible)
            {
                lep.tileHold = true;
                lepData.disable = true;
            }
        }

        EventTrigger triggerMainButton = itemButton.AddComponent<EventTrigger>();
        AddEvents(triggerMainButton, EventTriggerType.PointerEnter, new UnityAction<BaseEventData>(OverControl));
        AddEvents(triggerMainButton, EventTriggerType.PointerExit, new UnityAction<BaseEventData>(OutOfControl));
        AddEvents(triggerMainButton, EventTriggerType.Drag, new UnityAction<BaseEventData>(OnMove));
        AddEvents(triggerMainButton, EventTriggerType.BeginDrag, new UnityAction<BaseEventData>(DragStart));
        AddEvents(triggerMainButton, EventTriggerType.PointerDown, new UnityAction<BaseEventData>(OnPointerDown));
        AddEvents(triggerMainButton, EventTriggerType.PointerUp, new UnityAction<BaseEventData>(OnPointerUp));

        var onClickEvent = itemButton.GetComponent<Button>().onClick;
        onClickEvent.RemoveAllListeners();

        ShowActionPoints(itemButton, item.itemActionPoints);

        // The cooldown look ends the method. ViewCooldown adds the button to sideButtons, and its
        // click blinks the counter instead of using the item.
        if (item.cooldown > 0 && !lepData.disable)
        {
            lep.cooldown = true;
            ViewCooldown(itemButton, item.cooldown, item.cooldownMax);
            return;
        }

        ViewClearCooldown(itemButton);

        if (player.actionPoints < item.itemActionPoints && !lepData.disable)
        {
            lep.actionPoints = true;
            ViewActionPoints(itemButton);
            return;
        }
        // Kick's point shortage is checked even on a disabled button, and the method returns
        // before ViewDisable. A disabled Kick that also lacks points therefore keeps the points
        // look.
        if(item.itemName == "Kick" && player.actionPoints < item.itemActionPoints) //Не хватает очков действия для пинка
        {
            lep.actionPoints = true;
            ViewActionPoints(itemButton);
            return;
        }
        // Distance here is taken over the full 3D difference. A useDistance
        // of 0 or less means no limit in this check. Exceeding it is shown the same way as lacking
        // action points.
        if (!lepData.disable && item.useDistance > 0 && Vector3.SqrMagnitude((player.transform.position - activeTile.transform.position)) > item.useDistance * item.useDistance)
        {
            lep.actionPoints = true;
            ViewActionPoints(itemButton);
            return;
        }
        // Any item with a positive useDistance that is beyond range has already returned above, so
        // this test only changes the outcome when useDistance is 0 or less. With 0, any nonzero
        // distance counts as out of range, unless the player targets their own tile with an item
        // allowed on Player tiles.
        if (!lepData.disable && !lepData.disable && !item.itemForTile.Contains(TileHold.None) && Vector3.SqrMagnitude((player.transform.position - activeTile.transform.position)) > item.useDistance * item.useDistance)
        {
            if (!(activeTile == player.onTile && item.itemForTile.Contains(TileHold.Player)))
            {
                lep.range = true;
                ViewRange(itemButton);
                return;
            }
        }

        // The click uses the item on activeTile. It is ignored after a long press, during an open
        // or close animation, while control is blocked, on the enemy's PvP turn, or while the ring
        // is being dragged. Every item except Kick is then removed from the saved character data
        // and inventory, progress is saved, and the panel closes.
        onClickEvent.AddListener(() =>
        {

            if (!CharacterBuildModel.instance.isTutorial)
            {
                Log.Write("Current Step Count = " + RatingModel.instance.currentStepCount);
            }

            if (lep.clampingLep)
                return;

            if (animationCloseStop && animationOpenStop)
            {
                if (GameManager.blockControl || ControlBlocker.instance.pvpEnemyTurn || LepMove)
                    return;


                SFXManager.PlaySFX("UIpressNeutral");

                item.Use(player, activeTile);

                if (item.itemName != "Kick")
                {
                    CharacterItemModel temp = WeaponsManager.instance.GetItemByPrefab(item.itemName);
                    
                    if (temp == null)
                        Log.Error("Cant find CharacterItemModel for" + item.itemName);
                    else
                    {
                        // The saved inventory is changed only when lastPlayedCharacterId is a
                        // valid index into the inventory list. Any exception while updating the
                        // character model is logged and does not stop the inventory removal below.
                        if (SaveLoadDelete._user.lastPlayedCharacterId >= 0 && SaveLoadDelete._user.lastPlayedCharacterId < SaveLoadDelete._user.inventory.Count)
                        {
                            UserPlayer currPlayer = player as UserPlayer;
                            if (currPlayer != null)
                            {
                                try
                                {
                                    CharacterBuildModel currCharModel = CharacterBuildModel.instance;
                                    if (currCharModel.activeItems.Contains(item.itemName))
                                        currCharModel.activeItems.Remove(item.itemName);

                                    SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(currCharModel);
                                }
                                catch
                                {
                                    Log.Error("Can't find active item " + item.itemName + " currPlayer.playerInventory");
                                }
                            }
                            SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].RemoveItem(temp);

                            MainContextView.DispatchStrangeEvent(EventGlobal.E_SaveProgress);
                        }
                    }
                }

                if (gameObject.activeInHierarchy)
                    StartCoroutine(CloseFlowerPanel());

            }

        });

        // ViewDisable runs last and clears every listener, including the use listener added just
        // above.
        if (lepData.disable)
        {
            lep.disable = true;
            ViewDisable(itemButton, lepData);
        }

        // Only buttons that reach this point get the cyan root tint here; the cooldown, points and
        // range paths returned earlier.
        itemButton.GetComponent<Image>().color = Color.cyan;
        sideButtons.Add(itemButton);
    }

    /// <summary>
    /// Creates the side button for skill slot skillNum, which counts from 1. Several skills get no
    /// button at all: non-Tech_T1_3 skills for a CyberEngineer, plus the Warrior_T3_3, Kinekt_T3_1,
    /// weapon-type, summon and Psy_T1_3 checks below. A created button takes the first matching
    /// look: cooldown, too few points, out of range, otherwise usable.
    /// </summary>
    private void AddSkill(int skillNum, LepViewData lepData)//if lepData.disabled == true is side lep
    {
        bool tileConstraintDisable = false;
        bool tileUsedDisable = false;
        Player player = TurnManager.instance.GetCurrPlayer();
        int skillID = skillNum - 1;
        var activeTiles = player.playerSkills[skillID].skill.skillForTile;

        // Example: a skill allowed only on Enemy tiles that is opened on a walkable Tile is
        // disabled as a tile-kind mismatch and sorted into the fourth group.
        if (!activeTiles.Contains(lepData.tileHold))
        {
            lepData.disable = true;
            tileConstraintDisable = true;
            lepData.tileConstaraint = true;
        }

        // For a CyberEngineer, every skill except Tech_T1_3 is left without a button.
        if (player.playerClassName == ClasesStateEnum.CyberEngineer && !(player.playerSkills[skillID].skill is Tech_T1_3))
            return;

        // Summon skills count the target as seen, so they stay usable on enemy tiles and, if
        // disabled for another reason, show no eyes icon.
        if (player.playerSkills[skillID].skill.skillType == Skill.SkillType.Summon)
        {
            lepData.canSeeTarget = true;
        }
        lepData.canUse = true;

        // A skill becomes unusable, and so disabled, when a walkable target tile is out of sight
        // or an enemy target cannot be seen. The two checks use currentTileHold, not
        // lepData.tileHold.
        if (!CanSeeActiveTile() && currentTileHold == TileHold.Tile)
        {
            lepData.canUse = false;
        }
        if (!lepData.canSeeTarget && currentTileHold == TileHold.Enemy)
        {
            lepData.canUse = false;
        }

        if (!lepData.canUse)
        {
            lepData.disable = true;
        }


        // Warrior_T3_3 gets no button unless CanWeBlinkToBack finds a free tile behind the enemy.
        if (player.playerSkills[skillID].skill.skillName == "Warrior_T3_3")
        {
            if (!CanWeBlinkToBack(player))
                return;
        }

        // Kinekt_T3_1 needs HP above a fraction of MaxHP, with 0.2 as the default fraction.
        // Example: MaxHP 100 gives (int)20, so HP 20 or less hides the button and HP 21 shows it.
        if (player.playerSkills[skillID].skill.skillName == "Kinekt_T3_1")
        {
            if (player.resultParams.HP <= (int)(player.resultParams.MaxHP * BalanceManager.Instance.GetF("MilitaryKinetic.Skill.T3.HPconsumptionPerc", 0.2f)))
                return;
        }

        var activeSkill = player.playerSkills[skillID].skill as ActiveSkill;
        // Skills tied to a weapon type get no button while a FireArm of another type is equipped.
        // A weapon that is not a FireArm passes this check.
        if(activeSkill != null && activeSkill.weaponTypeToUseSkill != FireArm.ClassWeaponType.any)
        {
            FireArm w = player.playerInventory.currentWeapon as FireArm;
            if (w != null)
            {
                if (activeSkill.weaponTypeToUseSkill != w.weaponType)
                    return;
            }
        }

        // Applies the weapon-type rule again. It only applies to active skills while the current
        // weapon is a FireArm.
        if ((player.playerSkills[skillID].skill as ActiveSkill) != null && (player.playerSkills[skillID].skill as ActiveSkill).weaponTypeToUseSkill != FireArm.ClassWeaponType.any &&
            (player.playerInventory.currentWeapon as FireArm) != null &&
            (player.playerSkills[skillID].skill as ActiveSkill).weaponTypeToUseSkill != (player.playerInventory.currentWeapon as FireArm).weaponType)
        {
            return;
        }

        // Summon skills need a free tile from FindTileForSummon. SummonSkill types need an
        // existing summon, or the player must itself have an owner.
        if (player.playerSkills[skillID].skill.skillType == Skill.SkillType.Summon && MapManager.instance.FindTileForSummon(player) == null)
        {
            return;
        }

        if(player.playerSkills[skillID].skill.skillType == Skill.SkillType.SummonSkill && player.summons.Count == 0 && player.owner == null)
        {
            return;
        }

        // Psy_T1_3 is hidden while its remaining cooldown is above MediumMaster.Skill.T1.cooldown,
        // which defaults to 4. For example, 5 hides it, while 4 shows it with the cooldown look.
        if (player.playerSkills[skillID].skill.skillName == "Psy_T1_3" && player.playerSkills[skillID].cooldown > BalanceManager.Instance.GetI("MediumMaster.Skill.T1.cooldown", 4))
        {
            return;
        }


        GameObject skillButton = null;
        // Tech_T3_1_shot starts with a label of 10. ShowActionPoints below then overwrites the
        // label with the skill's own actionPoints.
        if (player.playerSkills[skillID].skill is Tech_T3_1_shot)
        {
            skillButton = InstancePrefab("Textures/UI/Skills/" + player.playerSkills[skillID].skill.GetType().FullName, 10);
        }
        else
        {
            skillButton = InstancePrefab("Textures/UI/Skills/" + player.playerSkills[skillID].skill.GetType().FullName, player.playerSkills[skillID].skill.actionPoints);
        }

        Lep lep = skillButton.GetComponent<Lep>();
        lep.thisSkill = true;

        lepData.lep = lep;
        // The created button is stored on the skill as its Lep object.
        player.playerSkills[skillID].skill.Lep = skillButton;

        if (lep != null)
        {
            lep.descriptionKey = player.playerSkills[skillID].skill.descriptionLocalizationKey;
        }

        // Only the allowed-tile mismatch sorts the skill into the tile-kind group.
        // Visibility-based disabling does not set this flag.
        lep.tileHold = tileConstraintDisable;

        EventTrigger triggerMainButton = skillButton.AddComponent<EventTrigger>();
        AddEvents(triggerMainButton, EventTriggerType.PointerEnter, new UnityAction<BaseEventData>(OverControl));
        AddEvents(triggerMainButton, EventTriggerType.PointerExit, new UnityAction<BaseEventData>(OutOfControl));
        AddEvents(triggerMainButton, EventTriggerType.Drag, new UnityAction<BaseEventData>(OnMove));
        AddEvents(triggerMainButton, EventTriggerType.BeginDrag, new UnityAction<BaseEventData>(DragStart));
        AddEvents(triggerMainButton, EventTriggerType.PointerDown, new UnityAction<BaseEventData>(OnPointerDown));
        AddEvents(triggerMainButton, EventTriggerType.PointerUp, new UnityAction<BaseEventData>(OnPointerUp));

        var onClickEvent = skillButton.GetComponent<Button>().onClick;


        onClickEvent.RemoveAllListeners();


        ShowActionPoints(skillButton, player.playerSkills[skillID].skill.actionPoints);


        // The cooldown look applies only to enabled buttons. A remaining cooldown larger than the
        // skill's maximum is cut down to the maximum, except for Warrior_T2_1. Example: 2 of 4
        // fills the mask to 0.5 and shows 2.
        if (!lepData.disable && player.playerSkills[skillID].cooldown > 0)
        {
            lep.cooldown = true;

            if(player.playerSkills[skillID].cooldown > player.playerSkills[skillID].skill.cooldown && player.playerSkills[skillID].skill.skillName != "Warrior_T2_1")
			{
				player.playerSkills[skillID].cooldown = player.playerSkills[skillID].skill.cooldown;
			}


            ViewCooldown(skillButton, player.playerSkills[skillID].cooldown, player.playerSkills[skillID].skill.cooldown);
            return;
        }

        ViewClearCooldown(skillButton);

        // Example: a skill costing 3 points with 2 points left takes the points look and sorts
        // into the third group.
        if (!lepData.disable && player.actionPoints < player.playerSkills[skillID].skill.actionPoints)
        {
            lep.actionPoints = true;
            ViewActionPoints(skillButton);
            return;
        }

        ActiveSkill active = player.playerSkills[skillID].skill as ActiveSkill;
        float dist = active.SkillRange;

        // The comparison is against the full 3D distance. Example: SkillRange 5 against a tile 6
        // units away compares 25 with 36, so the range look is used.
        if (!lepData.disable && dist * dist < Vector3.SqrMagnitude(player.transform.position - activeTile.transform.position))
        {
            lep.range = true;
            ViewRange(skillButton);
            return;
        }

        // A usable Tech_T3_1_shot button flashes yellow every 0.2 s until the button is destroyed.
        if (player.playerSkills[skillID].skill is Tech_T3_1_shot)
        {
            StartCoroutine(LepBlink(skillButton.transform.FindChild("Icon").gameObject));
        }

        // The click uses the skill on activeTile, draws its random roll, queues the skill as the
        // player's next action and closes the panel. It is ignored while a description is showing,
        // after a long press, during an open or close animation, while control is blocked, on the
        // enemy's PvP turn, or while the ring is being dragged.
        onClickEvent.AddListener(() =>
        {
            if (showSkillDescription || lep.clampingLep)
                return;

            if (!CharacterBuildModel.instance.isTutorial)
            {
                Log.Write("Current Step Count = " + RatingModel.instance.currentStepCount);
            }

            if (animationCloseStop && animationOpenStop)
            {
                if (GameManager.blockControl || ControlBlocker.instance.pvpEnemyTurn || LepMove)
                    return;

                SFXManager.PlaySFX("UIpressNeutral");
                (player.playerSkills[skillID].skill as ActiveSkill).use(player, activeTile);
                player.playerSkills[skillID].skill.rand = UnityEngine.Random.Range(0f, 1f);
                player.actionsManager.AddAction(player.playerSkills[skillID].skill);
                StartCoroutine(CloseFlowerPanel());

            }

        });


        skillButton.GetComponent<Image>().color = Color.cyan;
        sideButtons.Add(skillButton);

        // Here the button is listed before ViewDisable runs; either order leaves a single entry in
        // sideButtons.
        if (lepData.disable)
        {
            lep.disable = true;
            ViewDisable(skillButton, lepData);
        }

        // The parallel-world Lep skills replace the points label with a border and icon tinted in
        // the skill's ColorIcon.
        if (player.playerSkills[skillID].skill is Pw_T1_Lep)
        {
            var border = skillButton.transform.FindChild("Cooldown").FindChild("border").GetComponent<Image>();
            border.enabled = true;
            border.color = player.playerSkills[skillID].skill.ColorIcon;
            var icon = skillButton.transform.FindChild("Icon").GetComponent<Image>();
            icon.color = player.playerSkills[skillID].skill.ColorIcon;
            skillButton.transform.FindChild("ActionPoints").gameObject.SetActive(false);
        }
        else if (player.playerSkills[skillID].skill is Pw_T2_Lep)
        {
            var border = skillButton.transform.FindChild("Cooldown").FindChild("border").GetComponent<Image>();
            border.enabled = true;
            border.color = player.playerSkills[skillID].skill.ColorIcon;
            var icon = skillButton.transform.FindChild("Icon").GetComponent<Image>();
            icon.color = player.playerSkills[skillID].skill.ColorIcon;
            skillButton.transform.FindChild("ActionPoints").gameObject.SetActive(false);
        }
        else if (player.playerSkills[skillID].skill is Pw_T3_Lep)
        {
            var border = skillButton.transform.FindChild("Cooldown").FindChild("border").GetComponent<Image>();
            border.enabled = true;
            border.color = player.playerSkills[skillID].skill.ColorIcon;
            var icon = skillButton.transform.FindChild("Icon").GetComponent<Image>();
            icon.color = player.playerSkills[skillID].skill.ColorIcon;
            skillButton.transform.FindChild("ActionPoints").gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Builds a display-only skill button. Unlike AddSkill, it runs no cooldown, range, visibility
    /// or per-skill check and adds no use listener. AddItemView passes disable set, so ViewDisable
    /// greys the button. With its other flags at their defaults, ViewDisable also shows the eyes
    /// icon and, on an enemy tile, makes a click show the weapon ray.
    /// </summary>
    private void AddSkillView(int skillNum, LepViewData lepData)//if lepData.disabled == true is side lep
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        int skillID = skillNum - 1;

        GameObject skillButton = null;

        skillButton = InstancePrefab("Textures/UI/Skills/" + player.playerSkills[skillID].skill.GetType().FullName, player.playerSkills[skillID].skill.actionPoints);

        Lep lep = skillButton.GetComponent<Lep>();
        lepData.lep = lep;
        player.playerSkills[skillID].skill.Lep = skillButton;
        if (lep != null)
        {
            lep.descriptionKey = player.playerSkills[skillID].skill.descriptionLocalizationKey;
        }

        var onClickEvent = skillButton.GetComponent<Button>().onClick;


        onClickEvent.RemoveAllListeners();


        ViewClearCooldown(skillButton);



        skillButton.GetComponent<Image>().color = Color.cyan;
        sideButtons.Add(skillButton);

        if (lepData.disable)
        {
            lep.disable = true;
            ViewDisable(skillButton, lepData);
        }

        if (player.playerSkills[skillID].skill is Pw_T1_Lep)
        {
            var border = skillButton.transform.FindChild("Cooldown").FindChild("border").GetComponent<Image>();
            border.enabled = true;
            border.color = player.playerSkills[skillID].skill.ColorIcon;
            var icon = skillButton.transform.FindChild("Icon").GetComponent<Image>();
            icon.color = player.playerSkills[skillID].skill.ColorIcon;
            skillButton.transform.FindChild("ActionPoints").gameObject.SetActive(false);
        }
        else if (player.playerSkills[skillID].skill is Pw_T2_Lep)
        {
            var border = skillButton.transform.FindChild("Cooldown").FindChild("border").GetComponent<Image>();
            border.enabled = true;
            border.color = player.playerSkills[skillID].skill.ColorIcon;
            var icon = skillButton.transform.FindChild("Icon").GetComponent<Image>();
            icon.color = player.playerSkills[skillID].skill.ColorIcon;
            skillButton.transform.FindChild("ActionPoints").gameObject.SetActive(false);
        }
        else if (player.playerSkills[skillID].skill is Pw_T3_Lep)
        {
            var border = skillButton.transform.FindChild("Cooldown").FindChild("border").GetComponent<Image>();
            border.enabled = true;
            border.color = player.playerSkills[skillID].skill.ColorIcon;
            var icon = skillButton.transform.FindChild("Icon").GetComponent<Image>();
            icon.color = player.playerSkills[skillID].skill.ColorIcon;
            skillButton.transform.FindChild("ActionPoints").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets up the middle button, the Cap skip button, or one skill side button, depending on
    /// buttonName. It looks up the target and its visibility once for every name, then branches.
    /// The middle-button cases clear the button's old listeners before adding new ones, so whatever
    /// case runs last decides what the middle button does.
    /// </summary>
    private void AddItem(string buttonName, TileHold currentTile)
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        IngameObject target = MapManager.instance.TileToIngameObject(activeTile);
        // When the third slot holds Tech_T3_1_shot, visibility is checked against the skill's own
        // targetGO instead of the object on the clicked tile.
        if (buttonName == "Skill_3" && player.playerSkills[2].skill.skillName == "Tech_T3_1_shot")
        {
            target = (player.playerSkills[2].skill as Tech_T3_1_shot).targetGO.GetComponent<IngameObject>();
        }
        bool canSeeTarget = player.CanSeeTarget(target, 0, 180, 0);
        Text actionPointsText = Midbutton.transform.FindChild("ActionPoints").GetComponent<Text>();
        Image actionImage = Midbutton.transform.FindChild("ActionImage").GetComponent<Image>();
        Image midleButtonBackground = Midbutton.GetComponent<Image>();
        switch (buttonName)
        {
            // For an impassible or empty target, MoveImpasibleTile walks toward the nearest
            // reachable tile, or turns the button into the quest compass if no such tile exists.
            case "MoveToImposible":
                MoveImpasibleTile(player, actionPointsText, actionImage, midleButtonBackground);
                break;
            case "MoveToDialog":
                // This follows the same steps as DialogueDoubleClick, but the dialog opens only
                // when the button is clicked. A tile without a dialog returns with the button
                // cleared of listeners.
                lepMidbutton.descriptionKey = "ui.centralbutton.dialog";
                if (midleButtonBackground != null) { midleButtonBackground.color = DefaultColor; }

                eyesMidbutton.enabled = false;
                actionImage.enabled = true;

                var onClickEventDialog = Midbutton.GetComponent<Button>().onClick;
                onClickEventDialog.RemoveAllListeners();

                Dialog _dialog = MapManager.instance.TileToDialog(activeTile);
                if (_dialog == null)
                    return;
                dialogTile = activeTile;
                Tile preftile = _dialog.GetPrefTile();
                if (preftile != null)
                {
                    if (preftile.impassible && player.onTile == preftile)
                    {

                    }
                    else if (preftile.impassible)
                        preftile = null;
                }

                if (preftile != null)
                {
                    activeTile = preftile;
                }
                else
                {
                    actionImage.color = DisableIconTextColor;
                    actionPointsText.color = DisableIconTextColor;

                    actionImage.sprite = MoveToTerminalButton;
                    return;
                }
                tileNearDialog = MapManager.instance.FindClosestTileTowardsTile(activeTile);
                actionPointsText.color = Color.black;

                // When clicked, the dialog opens if the player is within 0.5 units of the
                // preferred tile; otherwise a Move to tileNearDialog is queued and its completion
                // opens the dialog. The handler then clears the weapon ray and closes the panel.
                // Clicks are ignored after a long press, while control is blocked, on the enemy's
                // PvP turn, or while the ring is being dragged.
                onClickEventDialog.AddListener(() =>
                {
                    if (lepMidbutton.clampingLep || GameManager.blockControl || ControlBlocker.instance.pvpEnemyTurn || LepMove)
                        return;

                    SFXManager.PlaySFX("UIpressNeutral");

                    if (animationCloseStop && animationOpenStop)
                    {
                        if (!CharacterBuildModel.instance.isTutorial)
                        {
                            Log.Write("Current Step Count = " + RatingModel.instance.currentStepCount);
                        }

                        if (Vector3.SqrMagnitude(TurnManager.instance.GetCurrPlayer().transform.position - MapManager.instance.TileToDialog(dialogTile).GetPrefTile().transform.position) < 0.25f)
                        {
                            MapManager.instance.TileToDialog(dialogTile).OpenDialog();
                        }
                        else if (CanPathDoor)
                        {
                            player.actionsManager.AddAction(new Move(player, tileNearDialog, () =>
                            {
                                    MapManager.instance.TileToDialog(dialogTile).OpenDialog();
                            }));
                        }

                        // The weapon ray is cleared even when CanPathDoor kept the move from being
                        // queued.
                        TurnManager.instance.GetCurrPlayer().GetComponent<WeapponRay>().Clear();
                        StartCoroutine(CloseFlowerPanel());
                    }
                });

                if (TurnManager.instance.GetCurrPlayer() != null && MapManager.instance.TileToDialog(dialogTile) != null && MapManager.instance.TileToDialog(dialogTile).GetPrefTile() && Vector3.SqrMagnitude(TurnManager.instance.GetCurrPlayer().transform.position - MapManager.instance.TileToDialog(dialogTile).GetPrefTile().transform.position) < 0.25f)
                {
                    actionPointsText.text = "0";
                }
                else
                {
                    List<Tile> path = MapManager.instance.getPath(player, tileNearDialog);
                    if (path != null)
                    {
                        actionPointsText.text = MapManager.instance.getPath(player, tileNearDialog).Count.ToString();
                    }
                    else
                    {
                        actionPointsText.text = String.Empty;
                    }
                }
                actionImage.gameObject.SetActive(true);
                actionImage.sprite = MoveToTerminalButton;
                actionImage.color = Color.cyan;
                Midbutton.name = "MoveButton";
                break;
            case "Move":
                // The label shows the path length in tiles to activeTile, or stays empty when
                // getPath returns null. A click queues a Move there only while CanPathDoor holds,
                // and closes the panel in either case.
                lepMidbutton.descriptionKey = "ui.centralbutton.move";
                if (midleButtonBackground != null) { midleButtonBackground.color = DefaultColor; }

                eyesMidbutton.enabled = false;
                actionImage.enabled = true;
                
                actionPointsText.color = Color.black;

                var path2 = MapManager.instance.getPath(player, activeTile);
                if (path2 != null)
                {
                    actionPointsText.text = MapManager.instance.getPath(player, activeTile).Count.ToString();
                }
                else
                {
                    actionPointsText.text = String.Empty;
                }

                Midbutton.GetComponent<Button>().onClick.RemoveAllListeners();
                Midbutton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (GameManager.blockControl || lepMidbutton.clampingLep || ControlBlocker.instance.pvpEnemyTurn || LepMove)
                        return;

                    SFXManager.PlaySFX("UIpressNeutral");
                    // DoubleClick lets the move through even during an open or close animation;
                    // otherwise both animation flags must be idle.
                    if (DoubleClick || (animationCloseStop && animationOpenStop))
                    {
                        if (!CharacterBuildModel.instance.isTutorial)
                        {
                            Log.Write("Current Step Count = " + RatingModel.instance.currentStepCount);
                        }

                        if (CanPathDoor)
                        {
                            player.actionsManager.AddAction(new Move(player, activeTile));
                        }
                        StartCoroutine(CloseFlowerPanel());
                    }
                });
                actionImage.gameObject.SetActive(true);
                actionImage.sprite = MoveButton;
                actionImage.color = Color.cyan;
                Midbutton.name = "MoveButton";


                break;
            case "Attack":
                Attack(player, canSeeTarget, actionPointsText, actionImage, midleButtonBackground);
                break;
            case "Skill_1":
                LepViewData lepData = new LepViewData();
                lepData.canSeeTarget = canSeeTarget;
                lepData.tileHold = currentTile;

                // Warrior_T1_3 stays enabled only if every enemy is at least
                // Agent.Skill.T1.minDistance away, with a default of 5. The loop stops at the
                // first closer enemy. Example: enemies at 6, 7 and 4 units give num 2 against 3
                // enemies, so the skill is disabled. With no enemies, 0 equals 0 and the skill
                // stays enabled.
                if (player.playerSkills[0].skill.skillName == "Warrior_T1_3")
                {
                    var enemies = GameObject.FindGameObjectsWithTag(player.enemyTag);
                    if (enemies != null)
                    {
                        int num = 0;
                        for (int i = 0; i < enemies.Length; i++)
                        {
                            float BKminDistance = BalanceManager.Instance.GetF("Agent.Skill.T1.minDistance", 5f);
                            if (Vector3.SqrMagnitude(player.transform.position - enemies[i].transform.position) >= BKminDistance * BKminDistance)
                                num++;
                            else
                                break;
                        }

                        if (num == enemies.Length)
                        {
                            AddSkill(1, lepData);
                        } else
                        {
                            lepData.disable = true;
                            AddSkill(1, lepData);
                        }
                    }
                }
                else if (player.getBuffSkillByName("Warrior_T1_1_Buff") != null || player.getBuffSkillByName("Warrior_T1_3_Buff") != null)
                {
                    lepData.disable = true;
                    AddSkill(1, lepData);
                }
                else
                {
                    AddSkill(1, lepData);
                }


                break;
            case "Skill_2":
                LepViewData lepData2 = new LepViewData();
                lepData2.canSeeTarget = canSeeTarget;
                lepData2.tileHold = currentTile;

                // Psy_T2_3 is disabled against static objects and drones. Any other skill in slot
                // 2 is disabled while Kinekt_T2_3_Buff is active.
                if (player.playerSkills[1].skill.skillName == "Psy_T2_3")
                {
                    if (target != null)
                    {
                        if (target.staticObject || target.IsDrone)
                        {
                            lepData2.disable = true;
                            AddSkill(2, lepData2);
                        } else
                            AddSkill(2, lepData2);
                    } else
                        AddSkill(2, lepData2);
                }
                else if (player.getBuffSkillByName("Kinekt_T2_3_Buff") != null)
                {
                    lepData2.disable = true;
                    AddSkill(2, lepData2);
                }
                else
                {
                    AddSkill(2, lepData2);
                }


                break;
            case "Skill_3":
                LepViewData lepData3 = new LepViewData();
                lepData3.canSeeTarget = canSeeTarget;
                lepData3.tileHold = currentTile;

                AddSkill(3, lepData3);
                break;
            case "Compas":
                // The compass asks the QuestMark on the LevelLogic object to draw its path. It
                // does nothing if either is missing.
                lepMidbutton.descriptionKey = "ui.centralbutton.quest";
                eyesMidbutton.enabled = false;
                var onClickEvent4 = Midbutton.GetComponent<Button>().onClick;
                onClickEvent4.RemoveAllListeners();
                onClickEvent4.AddListener(() =>
                {
                    if (lepMidbutton.clampingLep)
                        return;
                    SFXManager.PlaySFX("UIpressNeutral");
                    GameObject go = GameObject.Find("LevelLogic");
                    if (go != null)
                    {
                        QuestMark qm = go.GetComponent<QuestMark>();
                        if (qm != null)
                            qm.DrawPath();
                    }
                });
                Midbutton.name = "CompasButton";
                actionImage.color = Color.cyan;
                actionImage.sprite = CompasButton;
                actionImage.gameObject.SetActive(true);
                actionPointsText.text = string.Empty;
                break;
            case "Skip":
                // Rewires the Cap skip button; the middle button is left as it is.
                actionImage.enabled = true;
                Button skipB = Cap.GetComponent<Button>();
                if (skipB == null)
                    return;

                var onClickSkip = skipB.onClick;
                onClickSkip.RemoveAllListeners();

                onClickSkip.AddListener(() =>
                {
                    // skipButton.enabled works as a one-shot guard here. It is cleared below and
                    // set again only when the next panel finishes opening, so a second skip click
                    // in the meantime is ignored.
                    if (GameManager.blockControl || !skipButton.enabled || ControlBlocker.instance.pvpEnemyTurn || LepMove)
                        return;

                    SFXManager.PlaySFX("UIpressNeutral");

                    if (animationCloseStop && animationOpenStop)
                    {
                        if (TurnManager.instance.GetCurrPlayer().thisAI != null)
                            return;

                        if (!CharacterBuildModel.instance.isTutorial)
                        {
                            Log.Write("Current Step Count = " + RatingModel.instance.currentStepCount);
                        }

                        GameObject mainPlayer = TurnManager.instance.GetMainPlayer();
                        if (mainPlayer != null)
                        {
                            if (!NetworkingDataCacheModel.instance.isNetworking)
                            {
                                Player playerMain = mainPlayer.GetComponent<Player>();
                                // Offline, when the main player skips with fewer than 12
                                // parallel-world points, the remaining action points are
                                // dispatched with E_ParalelWorldAddPoints.
                                if (playerMain != null && player == playerMain && MenuView.instance.paraleleWorldPoints < 12)
                                {
                                    MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldAddPoints, player.actionPoints);
                                }
                            }
                        }

                        Log.Write("ActionPoints" + player.actionPoints);
                        skipButton.enabled = false;
                        player.actionsManager.AddAction(new Idle(player));
                        TurnManager.instance.GetCurrPlayer().GetComponent<WeapponRay>().Clear();

                        // The panel closes online, or offline when there is no next player or the
                        // next player is tagged Enemy. Otherwise the panel stays as it is after
                        // the skip.
                        if (NetworkingDataCacheModel.instance.isNetworking)
                            StartCoroutine(CloseFlowerPanel());
                        else
                        {
                            Player nextPlayer = TurnManager.instance.GetNextTurnPlayer();
                            if (nextPlayer == null || (nextPlayer != null && nextPlayer.tag == "Enemy"))
                                StartCoroutine(CloseFlowerPanel());
                        }
                    }
                });
                break;
            case "Disable":
                // Blanks the middle button: no listener, no action image and an empty label.
                eyesMidbutton.enabled = false;
                Midbutton.GetComponent<Button>().onClick.RemoveAllListeners();
                actionImage.enabled = false;
                actionPointsText.text = null;
                break;
        }
    }

    /// <summary>
    /// Answers whether a middle-button action is possible without building any button. It still
    /// changes state: MoveToImposible stores tileNear and hides the eyes icon, MoveToDialog stores
    /// dialogTile, and Attack shows a weapon ray when the target cannot be seen. Names outside the
    /// switch return false.
    /// </summary>
    private bool CanAddItem(string buttonName, TileHold currentTile)
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        IngameObject target = MapManager.instance.TileToIngameObject(activeTile);
        if (buttonName == "Skill_3" && player.playerSkills[2].skill.skillName == "Tech_T3_1_shot")
        {
            target = (player.playerSkills[2].skill as Tech_T3_1_shot).targetGO.GetComponent<IngameObject>();
        }
        bool canSeeTarget = player.CanSeeTarget(target, 0, 180, 0);
        switch (buttonName)
        {
            case "MoveToImposible":
                eyesMidbutton.enabled = false;

                tileNear = MapManager.instance.FindClosestTileTowardsTile(activeTile);
                if (tileNear == null || player == null)
                    return false;

                List<Tile> path = MapManager.instance.getPath(player, tileNear);
                if (path == null || path.Count == 0)
                    return false;
                else
                    return true;
            case "MoveToDialog":
                Dialog _dialog = MapManager.instance.TileToDialog(activeTile);
                if (_dialog == null)
                    return false;
                dialogTile = activeTile;
                Tile preftile = _dialog.GetPrefTile();
                if (preftile != null)
                {
                    if (preftile.impassible && player.onTile == preftile)
                    {

                    }
                    else if (preftile.impassible)
                        preftile = null;
                }

                if (preftile != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            case "Move":
                List<Tile> p = MapManager.instance.getPath(player, activeTile);
                if (p != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case "Attack":
                if (!canSeeTarget)
                {
                    WeaponRayModel wrm = new WeaponRayModel(activeTile);
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_ShowWeaponRayForCurrentPlayer, wrm);
                }

                // angle holds the squared distance to the tile. The method returns true for any
                // visible target in range. Points and tile passability only affect the first
                // branch, which also returns true. Example: attackRange 6 gives 36, so a visible
                // target 5 units away (25) returns true and one 7 units away (49) returns false.
                float angle = Vector3.SqrMagnitude((activeTile.transform.position - player.transform.position));

                if (player.actionPoints >= player.playerInventory.currentWeapon.ActionPoints && canSeeTarget && activeTile.impassible
                    && angle <= TurnManager.instance.GetCurrPlayer().resultParams.attackRange * TurnManager.instance.GetCurrPlayer().resultParams.attackRange)
                {
                    return true;
                }
                else
                if (!canSeeTarget || angle > TurnManager.instance.GetCurrPlayer().resultParams.attackRange * TurnManager.instance.GetCurrPlayer().resultParams.attackRange)
                {
                    return false;
                }
                else
                {
                    return true;
                }
        }

        return false;
    }

    /// <summary>
    /// Same as the MoveToDialog case of CanAddItem, but it finds the dialog on the given tile.
    /// Every other name returns false.
    /// </summary>
    private bool CanAddDialogueItem(string buttonName, Tile tile, TileHold currentTile)
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        IngameObject target = MapManager.instance.TileToIngameObject(activeTile);
        if (buttonName == "Skill_3" && player.playerSkills[2].skill.skillName == "Tech_T3_1_shot")
        {
            target = (player.playerSkills[2].skill as Tech_T3_1_shot).targetGO.GetComponent<IngameObject>();
        }
        bool canSeeTarget = player.CanSeeTarget(target, 0, 180, 0);
        switch (buttonName)
        {
            case "MoveToDialog":
                Dialog _dialog = MapManager.instance.TileToDialog(tile);
                if (_dialog == null)
                    return false;
                else
                {
                    Log.Write("DIALOGUE NOT NULL!");
                }

                // dialogTile is set from activeTile, not from the tile argument.
                dialogTile = activeTile;
                Tile preftile = _dialog.GetPrefTile();
                if (preftile != null)
                {
                    if (preftile.impassible && player.onTile == preftile)
                    {
                        Log.Write("PREF TILE IS OK!");
                    }
                    else if (preftile.impassible)
                        preftile = null;
                }

                if (preftile != null)
                {
                }
                else
                {
                    Log.Write("PREF TILE IS NULL..SAD ENOUGH!");
                    return false;
                }

                Log.Write("RETURNING TRUE!");
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Adds one EventTrigger entry for the given event type. It returns false and adds nothing when
    /// the trigger or callback is null.
    /// </summary>
    private bool AddEvents(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> call)
    {
        if (trigger == null || call == null)
            return false;

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(call);
        trigger.triggers.Add(entry);
        return true;
    }

    /// <summary>
    /// Hides the cooldown border and resets its text and fill when the button has a Cooldown child.
    /// </summary>
    private void ViewClearCooldown(GameObject itemButton)
    {
        if (itemButton == null)
            return;
        Transform cooldown = itemButton.transform.FindChild("Cooldown");
        if (cooldown != null)
        {
            cooldown.FindChild("border").GetComponent<Image>().enabled = false;
            cooldown.FindChild("CooldownText").GetComponent<Text>().text = string.Empty;
            cooldown.FindChild("Mask").FindChild("Image").GetComponent<Image>().fillAmount = 0f;
        }
    }

    /// <summary>
    /// Shows the cooldown state: a border, a mask filled to cooldown divided by cooldownMax, the
    /// remaining count, a white background and an ActionPointsColor icon. The points label is
    /// emptied. A click plays a sound, raises the cooldown tutorial event, and blinks the counter
    /// when no animation runs.
    /// </summary>
    private void ViewCooldown(GameObject itemButton, int cooldown, int cooldownMax)
    {
        if (itemButton == null)
            return;
        Transform cooldownT = itemButton.transform.FindChild("Cooldown");
        if (cooldownT != null)
        {
            cooldownT.FindChild("border").GetComponent<Image>().enabled = true;
            // Example: a remaining cooldown of 1 of 3 gives a fill of about 0.33 and the text 1.
            cooldownT.FindChild("Mask").FindChild("Image").GetComponent<Image>().fillAmount = (float)cooldown / (float)cooldownMax;
            cooldownT.FindChild("CooldownText").GetComponent<Text>().text = cooldown.ToString();
        }
        itemButton.transform.FindChild("Background").GetComponent<Image>().color = Color.white;
        itemButton.transform.FindChild("ActionPoints").GetComponent<Text>().text = string.Empty;
        itemButton.transform.FindChild("Icon").GetComponent<Image>().color = ActionPointsColor;

        // Callers have already cleared onClick, so this blink listener is the only one on a
        // cooldown button.
        var onClickSkip = itemButton.GetComponent<Button>().onClick;

        onClickSkip.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");

            MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialCooldown, new UITutorialModel("TutorialCooldown", 11));

            if (animationCloseStop && animationOpenStop)
            {
                StartCoroutine(TextBlink(itemButton.transform.FindChild("Cooldown").FindChild("CooldownText").GetComponent<Text>()));
            }
        });


        // This is where a cooldown button enters sideButtons; both callers return right after
        // calling this method.
        sideButtons.Add(itemButton);
    }

    /// <summary>
    /// Shows the points-shortage look: a white background and an ActionPointsColor icon. A click
    /// blinks the points label when no animation runs. The button is appended to sideButtons here.
    /// </summary>
    private void ViewActionPoints(GameObject itemButton)
    {
        if (itemButton == null)
            return;
        itemButton.transform.FindChild("Background").GetComponent<Image>().color = Color.white;
        itemButton.transform.FindChild("Icon").GetComponent<Image>().color = ActionPointsColor;

        var onClickSkip = itemButton.GetComponent<Button>().onClick;

        onClickSkip.AddListener(() =>
        {

            SFXManager.PlaySFX("UIpressNeutral");

            if (animationCloseStop && animationOpenStop)
            {
                StartCoroutine(TextBlink(itemButton.transform.FindChild("ActionPoints").GetComponent<Text>()));
            }
        });


        sideButtons.Add(itemButton);
    }

    /// <summary>
    /// Shows the out-of-range look: a white background, the eyes icon, a greyed and emptied points
    /// label, and a greyed icon. A click only plays a sound. The button is appended to sideButtons
    /// here.
    /// </summary>
    private void ViewRange(GameObject itemButton)
    {
        if (itemButton == null)
            return;
        Transform background = itemButton.transform.FindChild("Background");
        if (background != null)
        {
            Image backIm = background.GetComponent<Image>();
            if (backIm != null)
            {
                backIm.color = Color.white;
            }

            Transform eyes = background.FindChild("Eyes");
            if (eyes != null)
            {
                Image eyesIm = eyes.GetComponent<Image>();
                if (eyesIm != null)
                {
                    eyesIm.enabled = true;
                }
            }
        }

        Transform apTrans = itemButton.transform.FindChild("ActionPoints");
        if (apTrans != null)
        {
            Text ap = apTrans.GetComponent<Text>();
            if (ap != null)
            {
                ap.color = DisableIconTextColor;
                ap.text = String.Empty;
            }
        }

        Transform iconTrans = itemButton.transform.FindChild("Icon");
        if (iconTrans != null)
        {
            iconTrans.GetComponent<UnityEngine.UI.Image>().color = DisableIconTextColor;
        }

        var onClickSkip = itemButton.GetComponent<Button>().onClick;

        onClickSkip.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
        });

        sideButtons.Add(itemButton);
    }


    /// <summary>
    /// Writes the points cost into the button's label in black. Negative costs are shown as 0.
    /// </summary>
    private void ShowActionPoints(GameObject itemButton, int actionPoints)
    {
        if (itemButton == null)
            return;
        if (actionPoints < 0)
        {
            actionPoints = 0;
        }
        Transform actionPointsText = itemButton.transform.FindChild("ActionPoints");
        if (actionPointsText != null)
        {
            Text apText = actionPointsText.GetComponent<Text>();
            if (apText != null)
            {
                apText.enabled = true;
                apText.color = Color.black;
                apText.text = actionPoints.ToString();//Amount of ActionPoints needed
            }
        }
    }

    /// <summary>
    /// Instantiates a side button under LerpsGroup, loads its icon sprite from Resources at
    /// spritePath, and writes the cost label. It returns null for a null or empty path.
    /// </summary>
    private GameObject InstancePrefab(string spritePath, int actionPoints)
    {
        if (String.IsNullOrEmpty(spritePath))
        {
            return null;
        }

        GameObject itemButton = Instantiate(sideButtonPrefab);
        itemButton.transform.SetParent(LerpsGroup.transform, true);
        // The start position matches the lepStartPos that LepsAnim lerps from.
        itemButton.GetComponent<RectTransform>().localPosition = new Vector3(126f, 155f, 0f);
        itemButton.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        itemButton.transform.FindChild("ActionPoints").GetComponent<Text>().text = actionPoints.ToString();

        itemButton.transform.FindChild("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>(spritePath);
        itemButton.transform.FindChild("Icon").GetComponent<Image>().color = LepEnabledColor;
        return itemButton;
    }

    /// <summary>
    /// Greys out a button and replaces its click behaviour. All listeners are removed. A
    /// ray-showing listener is added back only for an unseen enemy target, or when
    /// disableRayButtonClick is set, and in both cases only when tileConstaraint is false. The
    /// points label, background, eyes icon, main icon and cooldown display are then reset to the
    /// disabled look.
    /// </summary>
    private void ViewDisable(GameObject itemButton, LepViewData lepData)
    {
        if (itemButton == null)
            return;
        Button skillButton = itemButton.GetComponent<Button>();
        Text apText = itemButton.transform.FindChild("ActionPoints").GetComponent<Text>();
        if (skillButton != null)
        {
            skillButton.onClick.RemoveAllListeners();

            // An unusable button on an enemy tile whose target cannot be seen shows a plain weapon
            // ray when clicked. Item buttons marked disableRayButtonClick show the ray with its
            // feet setting.
            if (!lepData.canUse && activeTile._tileHold == TileHold.Enemy && !lepData.canSeeTarget
                && !lepData.tileConstaraint)
            {
                skillButton.onClick.AddListener(() =>
                {
                    WeaponRayModel wrm = new WeaponRayModel(activeTile);
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_ShowWeaponRayForCurrentPlayer, wrm);
                });
            }
            else if (lepData.disableRayButtonClick && !lepData.tileConstaraint)
            {
                skillButton.onClick.AddListener(() =>
                {
                    WeaponRayModel wrm = new WeaponRayModel(activeTile);
                    wrm.feet = lepData.rayFeet;
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_ShowWeaponRayForCurrentPlayer, wrm);
                });
            }
        }

        if (apText != null)
        {
            apText.color = DisableIconTextColor;
            apText.text = String.Empty;
        }
            Transform background = itemButton.transform.FindChild("Background");
        Transform icon = itemButton.transform.FindChild("Icon");

        if (background != null)
        {
            Image backIm = background.GetComponent<Image>();
            if (backIm != null)
            {
                backIm.color = Color.white;
            }
            Transform eyes = background.transform.FindChild("Eyes");
            if (eyes != null)
            {
                Image eyesIm = eyes.GetComponent<Image>();
                if (eyesIm != null)
                {
                    // The eyes icon is hidden when the target is seen. It is shown when the button
                    // is unusable for a reason other than a tile-kind mismatch. Otherwise it keeps
                    // its current state.
                    if (lepData.canSeeTarget)
                    {
                        eyesIm.enabled = false;
                    }
                    else if (!lepData.canUse && !lepData.tileConstaraint)
                    {
                        eyesIm.enabled = true;
                    }
                
                }
            }
        }

        
            // The icon lookup is not null-checked, so every button passed here needs an Icon
            // child.
            icon.GetComponent<UnityEngine.UI.Image>().color = DisableIconTextColor;
            Transform cooldown = itemButton.transform.FindChild("Cooldown");


            if (cooldown != null)
            {
                cooldown.FindChild("border").GetComponent<Image>().enabled = false;
                cooldown.FindChild("Mask").FindChild("Image").GetComponent<Image>().fillAmount = 0;
                cooldown.FindChild("CooldownText").GetComponent<Text>().text = null;
            }
    }

    /// <summary>
    /// The left arrow shows when the ring is scrolled past its first slot. The right arrow hides
    /// once exactly three slots remain. Both arrows are hidden when there are three buttons or
    /// fewer. Example: 5 buttons at index 2 gives 5 - 2 = 3, so only the left arrow shows.
    /// </summary>
    private void ShowArrow()
    {
        leftArrow.SetActive(currRightLepIndex > 0);
        rightArrow.SetActive(sideButtons.Count - currRightLepIndex != 3);
        if (sideButtons.Count <= 3)
        {
            DisableArrow();
        }
    }

    public void DisableArrow()
    {
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);
    }


    /// <summary>
    /// Reports the name the middle button would get for a tile kind without building any button. It
    /// returns null when the button would be blank, when the current player is not a UserPlayer, or
    /// in the parallel world. Player tiles and kinds outside the switch also return null. Checks go
    /// through CanAddItem, so they update tileNear or dialogTile and may show a weapon ray.
    /// </summary>
    public string GetMiddleButtonName(TileHold _tileHold)
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        UserPlayer currPlayer = player as UserPlayer;
        if (currPlayer == null)
        {
            return null;
        }
        if (!EnableParallelWorld)
        {
            switch (_tileHold)
            {
                case TileHold.None:
                    if (currPlayer.getBuffSkillByName("Warrior_T2_1_Buff") == null && !currPlayer.MoveDisabled)
                    {

                        var canMoveNear = CanAddItem("MoveToImposible", _tileHold);
                        return canMoveNear ? "MoveButton" : null;
                    } else
                    {
                        return null;
                    }
                case TileHold.Enemy:
                    var canAttack = CanAddItem("Attack", _tileHold);
                    return canAttack ? "AttackButton" : null;
                case TileHold.Tile:
                    if (currPlayer.getBuffSkillByName("Warrior_T2_1_Buff") == null && !currPlayer.MoveDisabled)
                    {
                        var canMove = CanAddItem("Move", _tileHold);
                        return canMove ? "MoveButton" : null;
                    } else
                    {
                        return null;
                    }
                case TileHold.Dialog:
                    if (currPlayer.getBuffSkillByName("Warrior_T2_1_Buff") == null && !currPlayer.MoveDisabled)
                    {
                        var canMoveToDialog = CanAddItem("MoveToDialog", _tileHold);
                        // Dialog tiles report Move rather than MoveButton.
                        return canMoveToDialog ? "Move" : null;
                    }
                    else
                    {
                        return null;
                    }
            }

        } else
        {
            return null;
        }

            
        return null;
    }

    /// <summary>
    /// The dialog-only counterpart of GetMiddleButtonName. It checks the dialog on the given tile
    /// through CanAddDialogueItem and returns null for every other tile kind.
    /// </summary>
    public string GetMiddleButtonNameDialogue(Tile tile, TileHold _tileHold)
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        UserPlayer currPlayer = player as UserPlayer;
        if (currPlayer == null)
        {
            return null;
        }
        if (!EnableParallelWorld)
        {
            switch (_tileHold)
            {
                case TileHold.Dialog:
                    if (currPlayer.getBuffSkillByName("Warrior_T2_1_Buff") == null && !currPlayer.MoveDisabled)
                    {
                        var canMoveToDialog = CanAddDialogueItem("MoveToDialog", tile, _tileHold);
                        return canMoveToDialog ? "Move" : null;
                    }
                    else
                    {
                        return null;
                    }
            }

        }
        else
        {
            return null;
        }
        return null;
    }




    /// <summary>
    /// Builds a view-only panel for an attack on an enemy. It uses unscaled time, so the close and
    /// open also run while Time.timeScale is 0. The middle button shows the attack icon and the
    /// weapon cost with no click action. Skill slots get greyed AddSkillView buttons, and items are
    /// not shown.
    /// </summary>
    public IEnumerator ShowFlowerPanelAttack()
    {
        if (!animationOpenStop || !animationCloseStop)
            yield return null;

        if (gameObject.activeInHierarchy)
            StartCoroutine(CloseUnscaledTimeFlowerPanel());


        while (!animationCloseStop)
        {
            yield return null;
        }

        currRightLepIndex = 0;

        transform.GetChild(0).gameObject.SetActive(true);

        // Skip runs before the player check; it only resets the middle button and sets the weapon
        // cost label when a player exists.
        AddItemView("Skip", TileHold.Player);

        Player player = TurnManager.instance.GetCurrPlayer();
        UserPlayer currPlayer = player as UserPlayer;
        if (currPlayer == null)
        {
            yield break;
        }

        var _tileHold = TileHold.Enemy;
      
        if (currPlayer.playerSkills != null)
        {
            var activeSkill = currPlayer.playerSkills[0].skill as ActiveSkill;
            if (activeSkill != null)
                activeSkill.Init();

            activeSkill = currPlayer.playerSkills[1].skill as ActiveSkill;
            if (activeSkill != null)
                activeSkill.Init();

            activeSkill = currPlayer.playerSkills[2].skill as ActiveSkill;
            if (activeSkill != null)
                activeSkill.Init();
        }
        AddItemView("Attack", _tileHold);

        if (currPlayer.playerSkills[0].skill != null)
        {
            AddItemView("Skill_1", _tileHold);
        }
        if (currPlayer.playerSkills[1].skill != null)
        {
            AddItemView("Skill_2", _tileHold);
        }
        if (currPlayer.playerSkills[2].skill != null)
        {
            AddItemView("Skill_3", _tileHold);
        }


        if (gameObject.activeInHierarchy)
            StartCoroutine(LepsAnimUnscaleTime());


        ShowArrow();
    }

    /// <summary>
    /// Resets the middle button for view-only display. It clears listeners, enables the action
    /// image, writes the current weapon's cost, and applies a cyan icon with a black label. Then it
    /// applies the named sprite, or adds a disabled skill view for Skill_n. Because every call
    /// starts with this reset, later calls override the middle button's label and colours.
    /// </summary>
    public void AddItemView(string buttonName, TileHold currentTile)
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        Text actionPointsText = Midbutton.transform.FindChild("ActionPoints").GetComponent<Text>();
        Image actionImage = Midbutton.transform.FindChild("ActionImage").GetComponent<Image>();
        actionImage.enabled = true;
        actionImage.gameObject.SetActive(true);
        Midbutton.GetComponent<Button>().onClick.RemoveAllListeners();

        
        if (player != null)
        {
            Weapons weapon = player.playerInventory.currentWeapon;
            if (weapon != null)
            {
                actionPointsText.text = weapon.ActionPoints.ToString();
            }
        }

        actionImage.color = Color.cyan;
        actionPointsText.color = Color.black;

         // Every skill built through this view starts disabled. Its tile kind is the one passed
         // in.
         LepViewData lepData = new LepViewData();
         lepData.disable = true;
         lepData.tileHold = currentTile;

        switch (buttonName)
        {
            case "MoveToImposible":
                actionImage.sprite = MoveButton;
                Midbutton.name = "MoveButton";
                break;
            case "MoveToDialog":
                actionImage.sprite = MoveToTerminalButton;
                Midbutton.name = "MoveButton";
                break;
            case "Move":
                actionImage.sprite = MoveButton;
                Midbutton.name = "MoveButton";
                break;
            case "Attack":
                actionImage.sprite = AttackButton;
                Midbutton.name = "AttackButton";
                break;
            case "Skill_1":
                AddSkillView(1, lepData);
                break;
            case "Skill_2":
                AddSkillView(2, lepData);
                break;
            case "Skill_3":
                AddSkillView(3, lepData);
                break;
            case "Compas":
                Midbutton.name = "CompasButton";
                actionImage.sprite = CompasButton;
                break;
            case "Skip":
                break;
            case "Disable":
                Midbutton.GetComponent<Button>().onClick.RemoveAllListeners();
                actionImage.enabled = false;
                actionPointsText.text = null;
                lepMidbutton.descriptionKey = String.Empty;
                break;
        }
    }

    /// <summary>
    /// Copies the icon's local rotation onto the eyes image under the background, so the eyes line
    /// up with the icon.
    /// </summary>
    private void EyesRotation(GameObject button, Transform background)
    {
        if (button == null || background == null)
            return;
        Transform eyes = background.FindChild("Eyes");
        Transform icon = null;
        if (eyes != null)
        {
            icon = button.transform.Find("Icon");
            if (icon != null)
            {
                eyes.transform.localRotation = icon.localRotation;
            }
        }
    }

    /// <summary>
    /// Aligns the eyes icon of each non-null side button after the fan-out or a ring step.
    /// </summary>
    private void SetEyesRotation(List<GameObject> sideButtons)
    {
        if (sideButtons != null)
        {
            Transform background = null;
            for (int i = 0; i < sideButtons.Count; i++)
            {
                if (sideButtons[i] != null)
                {
                    background = sideButtons[i].transform.FindChild("Background");
                    if (background != null)
                    {
                        EyesRotation(sideButtons[i], background);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Fans out a new ring. It waits for any close to finish, sorts the buttons, then moves every
    /// button from (126, 155) to (-97, 105). After that it rotates button i from 90 to 90 - i*45
    /// degrees around the flower's other axes. An empty ring only re-enables the middle and skip
    /// buttons and clears the flags.
    /// </summary>
    private IEnumerator LepsAnim()
    {
        while (!animationCloseStop)
        {
            yield return new WaitForEndOfFrame();
        }


        SortButtons();

        ControlBlocker.instance.flowerAnimation = true;
        animationOpenStop = false;

        // With no side buttons, the open finishes at once, and the middle and skip buttons become
        // usable again.
        if (sideButtons.Count == 0)
        {
            Midbutton.GetComponent<Button>().interactable = true;
            skipButton.enabled = true;
            ControlBlocker.instance.flowerAnimation = false;
            animationOpenStop = true;
            yield break;
        }

        float lerpCoef_1 = 0f;
        float lerpCoef_2 = 0f;

        float Speed = 13f;
        Vector2 lepStartPos = new Vector2(126f, 155f);
        Vector2 lepEndPos = new Vector2(-97f, 105f);

        while (true)
        {
            // Speed 13 per scaled second covers the move in about 0.08 s. At 60 fps that is
            // roughly 0.22 per frame, so the loop breaks on the fifth frame, once past 1.
            // Vector2.Lerp clamps t, so the last frame lands exactly on the end point.
            lerpCoef_1 += Time.deltaTime * Speed;
            for (int i = 0; i != sideButtons.Count; i++)
            {
                var currButton = sideButtons[i];

                currButton.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(lepStartPos, lepEndPos, lerpCoef_1);
            }
            if (lerpCoef_1 > 1f)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }


        var startRotation = new Vector3(flower.transform.eulerAngles.x, flower.transform.eulerAngles.y, 90f);


        while (true)
        {

            lerpCoef_2 += Time.deltaTime * Speed;

            for (int i = 0; i != sideButtons.Count; i++)
            {
                var currButton = sideButtons[i];
                // Example: buttons 0 to 3 end at Z angles of 90, 45, 0 and -45. Quaternion.Slerp
                // clamps t, so overshooting 1 does not rotate past the target.
                var endRotation = new Vector3(flower.transform.eulerAngles.x, flower.transform.eulerAngles.y, 90 - (i) * OFFSET_ANGLE_SIDE_BUTTON);
                currButton.GetComponent<RectTransform>().rotation = Quaternion.Slerp(Quaternion.Euler(flower.transform.eulerAngles.x, flower.transform.eulerAngles.y, 90f), Quaternion.Euler(endRotation), lerpCoef_2);

            }
            if (lerpCoef_2 > 1f)
            {
                SetEyesRotation(sideButtons);
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        // Only after both phases are the flags released and the buttons made interactable. The
        // skip button's enabled flag is restored here, which re-arms the skip handler.
        animationOpenStop = true;
        ControlBlocker.instance.flowerAnimation = false;
        foreach (GameObject go in sideButtons)
        {
            go.GetComponent<Button>().interactable = true;
        }
        Midbutton.GetComponent<Button>().interactable = true;
        skipButton.enabled = true;
    }

    /// <summary>
    /// The unscaled-time copy of LepsAnim, used by the view-only attack panel. Unlike LepsAnim, it
    /// does not restore the skip button's enabled flag or align the eyes icons.
    /// </summary>
    private IEnumerator LepsAnimUnscaleTime()
    {
        while (!animationCloseStop)
        {
            yield return null;
        }


        SortButtons();

        ControlBlocker.instance.flowerAnimation = true;
        animationOpenStop = false;

        if (sideButtons.Count == 0)
        {
            Midbutton.GetComponent<Button>().interactable = true;
            ControlBlocker.instance.flowerAnimation = false;
            animationOpenStop = true;
            yield break;
        }

        float lerpCoef_1 = 0f;
        float lerpCoef_2 = 0f;

        float Speed = 13f;
        Vector2 lepStartPos = new Vector2(126f, 155f);
        Vector2 lepEndPos = new Vector2(-97f, 105f);

        while (true)
        {
            lerpCoef_1 += Time.unscaledDeltaTime * Speed;
            for (int i = 0; i != sideButtons.Count; i++)
            {
                var currButton = sideButtons[i];

                currButton.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(lepStartPos, lepEndPos, lerpCoef_1);
            }
            if (lerpCoef_1 > 1f)
            {
                break;
            }

            yield return null;
        }


        var startRotation = new Vector3(flower.transform.eulerAngles.x, flower.transform.eulerAngles.y, 90f);


        while (true)
        {

            lerpCoef_2 += Time.unscaledDeltaTime * Speed;

            for (int i = 0; i != sideButtons.Count; i++)
            {
                var currButton = sideButtons[i];
                var endRotation = new Vector3(flower.transform.eulerAngles.x, flower.transform.eulerAngles.y, 90 - (i) * OFFSET_ANGLE_SIDE_BUTTON);
                currButton.GetComponent<RectTransform>().rotation = Quaternion.Slerp(Quaternion.Euler(flower.transform.eulerAngles.x, flower.transform.eulerAngles.y, 90f), Quaternion.Euler(endRotation), lerpCoef_2);

            }
            if (lerpCoef_2 > 1f)
            {
                break;
            }

            yield return null;
        }

        animationOpenStop = true;
        ControlBlocker.instance.flowerAnimation = false;
        foreach (GameObject go in sideButtons)
        {
            go.GetComponent<Button>().interactable = true;
        }
        Midbutton.GetComponent<Button>().interactable = true;
    }


    /// <summary>
    /// Waits 0.1 scaled seconds, then clears ControlBlocker.flowerAnimation and LepMove if a
    /// ControlBlocker exists.
    /// </summary>
    IEnumerator lateUnblock()
    {
        yield return new WaitForSeconds(0.1f);
        if (ControlBlocker.instance != null)
        {
            ControlBlocker.instance.flowerAnimation = false;
            LepMove = false;
        }
    }

    /// <summary>
    /// Runs a five-slot ring turn in the given direction once no other step is running. It waits
    /// for that turn to finish before clearing fastSwitchFlag, so OnMove cannot start another fast
    /// switch in the meantime.
    /// </summary>
    IEnumerator fastSwitch(string direction)
    {
        Log.Write("fastSwitch");

        while (animFlag)
        {
            yield return new WaitForEndOfFrame();
        }

        animFlag = true;
        switch (direction)
        {
            case "Left":
                StartCoroutine(switchLepsLeft(5));
                break;
            case "Right":
                StartCoroutine(switchLepsRight(5));
                break;
        }

        while (animFlag)
        {
            yield return new WaitForEndOfFrame();
        }

        fastSwitchFlag = false;
        lepMoveEvent = false;
    }

    /// <summary>
    /// Turns the ring back one slot per pass, up to times slots, and stops early at index 0. Each
    /// slot rotates LepGroup by -45 degrees, plays the click sound and recalculates which buttons
    /// are visible. On exit, the drag reference moves to the current pointer so further dragging
    /// measures from here.
    /// </summary>
    IEnumerator switchLepsRight(int times)
    {
        Log.Write("switchLepsRight");
        animFlag = true;
        for (int i = 0; i < times; i++)
        {
            if (currRightLepIndex == 0)
            {
                startRotation = LepGroup.transform.rotation;
                rotationLerpCoef = 0f;
                pressedPosition = currPosition;
                animFlag = false;
                SetEyesRotation(sideButtons);
                yield break;
            }
            currRightLepIndex--;

            startRotation = LepGroup.transform.rotation;
            endRotation = Quaternion.Euler(new Vector3(startRotation.eulerAngles.x, startRotation.eulerAngles.y, startRotation.eulerAngles.z - OFFSET_ANGLE_SIDE_BUTTON));
            rotationLerpCoef = 0f;

            // Speed jumps tenfold past 0.3. Example: at 60 fps each frame adds about 0.067, so
            // about five frames reach 0.3, and then roughly two frames of 0.67 finish the step.
            while (rotationLerpCoef <= 1f)
            {
                float multiplier = 1f;
                if (rotationLerpCoef > 0.3f)
                {
                    multiplier = 10f;
                }

                rotationLerpCoef += Time.deltaTime * 4f * multiplier;
                LepGroup.GetComponent<RectTransform>().rotation = Quaternion.Slerp(startRotation, endRotation, rotationLerpCoef);

                yield return new WaitForEndOfFrame();
            }

            // The click sound and visibility update happen once per completed slot.
            GetComponent<AudioSource>().Play();
            recalcVisibleLeps();
        }
        startRotation = LepGroup.transform.rotation;
        rotationLerpCoef = 0f;
        pressedPosition = currPosition;
        animFlag = false;
        SetEyesRotation(sideButtons);
    }

    IEnumerator switchLepsLeft(int times)
    {
        Log.Write("switchLepsLeft");
        animFlag = true;
        for (int i = 0; i < times; i++)
        {
            // The ring stops when three slots remain to the right. Example: with 5 buttons, index
            // 2 is the last reachable position.
            if (currRightLepIndex >= sideButtons.Count - 3)
            {
                startRotation = LepGroup.transform.rotation;
                rotationLerpCoef = 0f;
                pressedPosition = currPosition;
                animFlag = false;
                SetEyesRotation(sideButtons);
                yield break;
            }
            currRightLepIndex++;

            startRotation = LepGroup.transform.rotation;
            endRotation = Quaternion.Euler(new Vector3(startRotation.eulerAngles.x, startRotation.eulerAngles.y, startRotation.eulerAngles.z + OFFSET_ANGLE_SIDE_BUTTON));
            rotationLerpCoef = 0f;

            while (rotationLerpCoef <= 1f)
            {
                float multiplier = 1f;
                if (rotationLerpCoef > 0.3f)
                {
                    multiplier = 10f;
                }

                rotationLerpCoef += Time.deltaTime * 4f * multiplier;
                LepGroup.GetComponent<RectTransform>().rotation = Quaternion.Slerp(startRotation, endRotation, rotationLerpCoef);

                yield return new WaitForEndOfFrame();
            }

            GetComponent<AudioSource>().Play();
            recalcVisibleLeps();
        }
        startRotation = LepGroup.transform.rotation;
        rotationLerpCoef = 0f;
        pressedPosition = currPosition;
        animFlag = false;
        SetEyesRotation(sideButtons);
    }

    /// <summary>
    /// Closes the ring. It clears the arrows and weapon rays, waits for any open animation to end,
    /// and locks the buttons. Then it slides the first four children of each button down to (0,
    /// -280) one button after another, and finally destroys the buttons and hides the panel root.
    /// animationCloseStop stays false for the whole run, which ShowFlowerPanel and LepsAnim wait
    /// on.
    /// </summary>
    public IEnumerator CloseFlowerPanel()
    {
        DisableArrow();

        MainContextView.DispatchStrangeEvent(EventGlobal.E_ClearAllWeaponRay);

        if (sideButtons.Count == 0)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            animationCloseStop = true;
            yield break;
        }

        // Marks the close as running before waiting on the open, so ShowFlowerPanel cannot rebuild
        // while this close is still in progress.
        animationCloseStop = false;

        if (!animationOpenStop)
        {
            while (!animationOpenStop)
                yield return new WaitForEndOfFrame();
        }

        Button buttonGO = null;
        foreach (GameObject go in sideButtons.ToArray())
        {
            if (go != null)
            {
                buttonGO = go.GetComponent<Button>();
                if (buttonGO != null)
                {
                    buttonGO.interactable = false;
                }
            }
        }


        var initPos = new Vector2(0, 0);
        var lepEndPos = new Vector2(0f, -280f);


        // Buttons animate in sequence, not together. At speed 18 each one takes about 0.06 scaled
        // seconds, so 6 buttons take roughly 0.35 s. Because scaled deltaTime is used, the slide
        // does not advance at timeScale 0.
        float speed = 18f;
        foreach (GameObject go in sideButtons.ToArray())
        {
            if (go == null)
                continue;
            float lerpCoef = 0f;

            while (true)
            {
                if (go == null)
                    break;
                lerpCoef += speed * Time.deltaTime;
                go.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(initPos, lepEndPos, lerpCoef);
                go.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(initPos, lepEndPos, lerpCoef);
                go.transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(initPos, lepEndPos, lerpCoef);
                go.transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(initPos, lepEndPos, lerpCoef);

                if (lerpCoef > 1f)
                {
                    break;
                }

                yield return new WaitForEndOfFrame();
            }

        }

        // All buttons are destroyed only after every slide has finished, and the list is emptied
        // so the next open starts fresh.
        foreach (GameObject go in sideButtons.ToArray())
        {
            Destroy(go);
            
        }
        sideButtons.Clear();


        transform.GetChild(0).gameObject.SetActive(false);



        animationCloseStop = true;
    }

    /// <summary>
    /// The unscaled-time copy of CloseFlowerPanel, used by the view-only attack panel. It does not
    /// hide the arrows or clear weapon rays.
    /// </summary>
    public IEnumerator CloseUnscaledTimeFlowerPanel()
    {
        if (sideButtons.Count == 0)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            animationCloseStop = true;
            yield break;
        }

        animationCloseStop = false;

        if (!animationOpenStop)
        {
            while (!animationOpenStop)
                yield return null;
        }

        foreach (GameObject go in sideButtons.ToArray())
        {
            go.GetComponent<Button>().interactable = false;
        }

        var initPos = new Vector2(0, 0);
        var lepEndPos = new Vector2(0f, -280f);


        float speed = 18f;
        foreach (GameObject go in sideButtons.ToArray())
        {
            if (go == null)
                continue;
            float lerpCoef = 0f;

            while (true)
            {
                if (go == null)
                    break;
                // Uses unscaled deltaTime, so this loop also advances at timeScale 0.
                lerpCoef += speed * Time.unscaledDeltaTime;
                go.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(initPos, lepEndPos, lerpCoef);
                go.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(initPos, lepEndPos, lerpCoef);
                go.transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(initPos, lepEndPos, lerpCoef);
                go.transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(initPos, lepEndPos, lerpCoef);

                if (lerpCoef > 1f)
                {
                    break;
                }

                yield return null;
            }

        }

        foreach (GameObject go in sideButtons.ToArray())
        {
            Destroy(go);
        }
        sideButtons.Clear();


        transform.GetChild(0).gameObject.SetActive(false);



        animationCloseStop = true;
    }

    /// <summary>
    /// Hides the arrows and destroys every side button at once, without animation. It leaves the
    /// animation flags and the panel root as they are.
    /// </summary>
    public void RollUp()
    {
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);


        if (sideButtons == null)
            return;
        for (int i = 0; i < sideButtons.Count; i++)
        {
            if (sideButtons[i] != null)
                Destroy(sideButtons[i]);
        }
        sideButtons.Clear();
    }

    /// <summary>
    /// Коротший флаг. Мигание элемента текста в сайдбаттоне.
    /// </summary>
    /// <param name="textElement">Элемент текста на просчет.</param>
    /// <returns></returns>
    private IEnumerator TextBlink(Text textElement)
    {
        // Flashes a label grey twice, 0.2 scaled seconds per phase, then restores its colour and
        // active state. A label already blinking is skipped, so repeated clicks do not stack
        // blinks.
        if (blinkingElements.Contains(textElement))
            yield break;

        blinkingElements.Add(textElement);

        bool wasInactive = false;
        if (!textElement.gameObject.activeSelf)
        {
            textElement.gameObject.SetActive(true);
            wasInactive = true;
        }

        Color textElementColor = textElement.color;
        // The text may be destroyed along with its button during a wait. Each null check therefore
        // drops destroyed entries from blinkingElements and stops.
        if (textElement == null)
        {
            blinkingElements.RemoveAll(o => o == null);
            yield break;
        }
        textElement.color = new Color32(200, 200, 200, 255);
        yield return new WaitForSeconds(0.2f);
        if (textElement == null)
        {
            blinkingElements.RemoveAll(o => o == null);
            yield break;
        }
        textElement.color = textElementColor;
        yield return new WaitForSeconds(0.2f);
        if (textElement == null)
        {
            blinkingElements.RemoveAll(o => o == null);
            yield break;
        }
        textElement.color = new Color32(200, 200, 200, 255);
        yield return new WaitForSeconds(0.2f);
        if (textElement == null)
        {
            blinkingElements.RemoveAll(o => o == null);
            yield break;
        }
        textElement.color = textElementColor;

        if (wasInactive)
        {
            textElement.gameObject.SetActive(false);
        }

        blinkingElements.Remove(textElement);
    }

    /// <summary>
    /// Toggles an image between its starting colour and yellow every 0.2 scaled seconds. It stops
    /// only when the element is destroyed, which happens when the ring is closed.
    /// </summary>
    private IEnumerator LepBlink(GameObject Element)
    {
        Color otherColor = Color.yellow;
        Color textElementColor = Element.GetComponent<Image>().color;

        while (true)
        {
            if (Element == null)
                yield break;
            if (Element.GetComponent<Image>().color == textElementColor)
            {
                Element.GetComponent<Image>().color = otherColor;
            }
            else
            {
                Element.GetComponent<Image>().color = textElementColor;
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Sets up the middle button for a target that cannot itself be entered. The destination is
    /// tileNear, the tile FindClosestTileTowardsTile returns. If no such tile exists or it is
    /// impassible, the button becomes the quest compass instead. If no path to tileNear exists, the
    /// guide line is hidden and no new listener is added.
    /// </summary>
    private void MoveImpasibleTile(Player player, Text actionPointsText, Image actionImage, Image midleImage)
    {
        lepMidbutton.descriptionKey = "ui.centralbutton.move";
        if (midleImage != null) { midleImage.color = DefaultColor; }

        eyesMidbutton.enabled = false;
        actionImage.enabled = true;

        tileNear = MapManager.instance.FindClosestTileTowardsTile(activeTile);
        // tileNear is computed here, so MoveInpasibleOnClick moves toward the tile chosen at setup
        // time.
        if (tileNear == null || player == null || tileNear.impassible)        {
            {
                lepMidbutton.descriptionKey = "ui.centralbutton.quest";
                eyesMidbutton.enabled = false;
                Midbutton.GetComponent<Button>().onClick.RemoveAllListeners();
                var onClickEvent4 = Midbutton.GetComponent<Button>().onClick;
                onClickEvent4.RemoveAllListeners();
                onClickEvent4.AddListener(() =>
                {
                    if (lepMidbutton.clampingLep)
                        return;
                    SFXManager.PlaySFX("UIpressNeutral");
                    GameObject go = GameObject.Find("LevelLogic");
                    if (go != null)
                    {
                        QuestMark qm = go.GetComponent<QuestMark>();
                        if (qm != null)
                            qm.DrawPath();
                    }
                });
                Midbutton.name = "CompasButton";
                actionImage.color = Color.cyan;
                actionImage.sprite = CompasButton;
                actionImage.gameObject.SetActive(true);
                actionPointsText.text = string.Empty;
                Log.Write("Impassible!", "color=red", "size=20");
                MapManager.instance.HideLine();
                return;
             }

        }
         else
         {
            actionPointsText.color = Color.black;

             var path = MapManager.instance.getPath(player, tileNear);
             if (path == null || path.Count == 0)
             {
                 MapManager.instance.HideLine();
                return;
             }
             else
             {
                // Each door on the path that is not open is asked to run CanPathDoor, the same
                // check TileClicked makes for constrained tiles.
                foreach (var item in path)
                {
                    if (item.door != null)
                    {
                        if (item.door.GetComponent<DoorBehaviour>().state != DoorStatus.opened)
                        {
                            item.door.GetComponent<DoorBehaviour>().CanPathDoor();
                        }
                    }
                }


                 actionPointsText.text = path.Count.ToString();

                 // When the destination is not next to the target, a NavMesh path from tileNear to
                 // the target's sampled position is drawn. The line is drawn only if its first and
                 // last corners lie more than 1 unit apart (a squared distance above 1).
                 if (!activeTile.neighbors.Contains(tileNear))
                 {
                     NavMeshPath path1 = new NavMeshPath();
                     NavMeshHit hit;
                     if (NavMesh.SamplePosition(activeTile.transform.position, out hit, MapManager.instance.navMeshAproximateDistance, -1))
                     {
                         var correctedposition = hit.position;
                         NavMesh.CalculatePath(tileNear.transform.position, correctedposition, -1, path1);


                         if (path1.corners.Length > 1 && Vector3.SqrMagnitude(path1.corners[0] - path1.corners[path1.corners.Length - 1]) > 1)
                         {
                             MapManager.instance.ShowLine(MapManager.instance.linePathImposible, path1, MapManager.instance._pointPathImposible);
                         }
                     }
                 }
             }

         }


        // The tile cursor is placed on the reachable destination, while its extra buttons are set
        // for the original target.
        MapManager.instance.tileCursor.SetData(tileNear);

        MapManager.instance.tileCursor.SetAdditionalButtons(activeTile);

        var onClickEvent = Midbutton.GetComponent<Button>().onClick;
        onClickEvent.RemoveAllListeners();
        onClickEvent.AddListener(() =>
        {
            MoveInpasibleOnClick(player);
        });

        actionImage.gameObject.SetActive(true);
        actionImage.sprite = MoveButton;
        actionImage.color = Color.cyan;
        Midbutton.name = "MoveButton";
    }

    /// <summary>
    /// Moves toward tileNear. It is ignored while control is blocked, after a long press, with no
    /// player, on the enemy's PvP turn, or while the ring is being dragged. Unlike the other
    /// handlers, this one also counts a step in RatingModel outside the tutorial.
    /// </summary>
    void MoveInpasibleOnClick(Player player)
    {
        if (GameManager.blockControl || lepMidbutton.clampingLep || player == null || ControlBlocker.instance.pvpEnemyTurn || LepMove)
            return;

        SFXManager.PlaySFX("UIpressNeutral");

        if (DoubleClick || (animationCloseStop && animationOpenStop))
        {
            if (!CharacterBuildModel.instance.isTutorial)
            {
                RatingModel.instance.currentStepCount++;
                Log.Write("Current Step Count = " + RatingModel.instance.currentStepCount);
            }


            if (CanPathDoor)
            {
                player.actionsManager.AddAction(new Move(player, tileNear));
            }

            TurnManager.instance.GetCurrPlayer().GetComponent<WeapponRay>().Clear();
            StartCoroutine(CloseFlowerPanel());
        }
    }

    /// <summary>
    /// Rebuilds the middle button for a move toward the nearest reachable tile and triggers the
    /// click at once. MoveAction is bound to this in Awake.
    /// </summary>
    private void MoveDoubleClick()
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        Text actionPointsText = Midbutton.transform.FindChild("ActionPoints").GetComponent<Text>();
        Image actionImage = Midbutton.transform.FindChild("ActionImage").GetComponent<Image>();
        Image midleButtonBackground = Midbutton.GetComponent<Image>();

        MoveImpasibleTile(player, actionPointsText, actionImage, midleButtonBackground);

        MoveInpasibleOnClick(player);
    }

    /// <summary>
    /// Rebuilds the attack button for the active tile and attacks at once. The attack itself still
    /// checks only action points and the usual blocks, not visibility or range. AttackAction is
    /// bound to this in Awake.
    /// </summary>
    private void AttackDoubleClick()
    {
        Player player = TurnManager.instance.GetCurrPlayer();
        Text actionPointsText = Midbutton.transform.FindChild("ActionPoints").GetComponent<Text>();
        Image actionImage = Midbutton.transform.FindChild("ActionImage").GetComponent<Image>();
        Image midleButtonBackground = Midbutton.GetComponent<Image>();

        IngameObject target = MapManager.instance.TileToIngameObject(activeTile);
        bool canSeeTarget = player.CanSeeTarget(target, 0, 180, 0);
        Attack(player, canSeeTarget, actionPointsText, actionImage, midleButtonBackground);

        AttackOnClick(player);
    }

    /// <summary>
    /// Sets up the attack middle button with the current weapon's cost. It is fully usable only
    /// with enough points, a visible target, an impassible tile and squared distance within
    /// attackRange squared. Otherwise the background turns white, and a target that is unseen or
    /// out of range shows the eyes icon with an empty label. An unseen target's click shows the
    /// weapon ray instead of attacking.
    /// </summary>
    private void Attack(Player player, bool canSeeTarget, Text actionPointsText, Image actionImage, Image midleImage)
    {
        lepMidbutton.descriptionKey = "ui.centralbutton.attack";

        eyesMidbutton.enabled = false;
        actionImage.enabled = true;

        actionPointsText.text = player.playerInventory.currentWeapon.ActionPoints.ToString();
        actionImage.sprite = AttackButton;
        actionImage.color = Color.cyan;
        actionImage.gameObject.SetActive(true);


        var onClick = Midbutton.GetComponent<Button>().onClick;

        onClick.RemoveAllListeners();
        float angle = Vector3.SqrMagnitude((activeTile.transform.position - player.transform.position));

        // Example: attackRange 6 allows a squared distance up to 36. A visible enemy 5 units away
        // (25) is usable; one 7 units away (49) is not.
        if (player.actionPoints >= player.playerInventory.currentWeapon.ActionPoints && canSeeTarget && activeTile.impassible
            && angle <= TurnManager.instance.GetCurrPlayer().resultParams.attackRange * TurnManager.instance.GetCurrPlayer().resultParams.attackRange)
        {
            if (midleImage != null) { midleImage.color = DefaultColor; }
            actionPointsText.color = Color.black;

            onClick.AddListener(() =>
            {
                AttackOnClick(player);
            });
        }
        else
        {
            if (midleImage != null) { midleImage.color = Color.white; }


            if (!canSeeTarget || angle > TurnManager.instance.GetCurrPlayer().resultParams.attackRange * TurnManager.instance.GetCurrPlayer().resultParams.attackRange)
            {
                eyesMidbutton.enabled = true;
                actionPointsText.text = String.Empty;
            }

            actionImage.color = ActionPointsColor;
            actionPointsText.color = Color.black;

            if (!canSeeTarget)
                onClick.AddListener(() =>
                {
                    WeaponRayModel wrm = new WeaponRayModel(activeTile);
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_ShowWeaponRayForCurrentPlayer, wrm);
                });
        }

        Midbutton.name = "AttackButton";
    }

    /// <summary>
    /// Resolves and queues an attack on the active tile. It is ignored under the usual blocks and
    /// does nothing without enough points for the current weapon. Hit chance and damage are
    /// computed here, before the action is queued, and the panel closes afterwards.
    /// </summary>
    private void AttackOnClick(Player player)
    {
        if (GameManager.blockControl || lepMidbutton.clampingLep || ControlBlocker.instance.pvpEnemyTurn || LepMove)
            return;

        SFXManager.PlaySFX("UIpressNeutral");

        if (DoubleClick ||  (animationCloseStop && animationOpenStop))
        {
            if (!CharacterBuildModel.instance.isTutorial)
            {
                Log.Write("Current Step Count = " + RatingModel.instance.currentStepCount);
            }

            if (player.actionPoints >= player.playerInventory.currentWeapon.ActionPoints)
            {
                float resultChance = player.CalculateResultAttackChance(MapManager.instance.TileToIngameObject(activeTile));
                float rand = UnityEngine.Random.Range(0f, 1f);

                bool miss = false;

                // The attack misses when the roll exceeds the hit chance. Example: a chance of 0.7
                // with a roll of 0.8 misses, while a roll of 0.7 hits. Random.Range with floats
                // can return both ends of the range.
                if (rand > resultChance)
                {
                    miss = true;
                }

                AttackInfo attackInfo = new AttackInfo();
                player.playerInventory.currentWeapon.ResultDamage(ref attackInfo, player, MapManager.instance.TileToIngameObject(activeTile));

                // A player driven by the Tech_T1_3 summon AI queues a DroneAttack. Every other
                // player queues a regular Attack with the same miss, damage and crit values.
                if (player.thisAI != null && player.thisAI.summon_name == "Tech_T1_3")
                {
                    player.actionsManager.AddAction(new DroneAttack(player, activeTile, miss, attackInfo.damage, attackInfo.crit));
                }
                else
                {
                    player.actionsManager.AddAction(new Attack(player, activeTile, miss, attackInfo.damage, attackInfo.crit));
                }

                TurnManager.instance.GetCurrPlayer().GetComponent<WeapponRay>().Clear();
                StartCoroutine(CloseFlowerPanel());
            }
        }
    }
}
