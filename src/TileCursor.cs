/*
 * Drives a 3D cursor that sits over a selected map tile, tints itself by what the tile holds, and
 * shows a world-space canvas with move cost, enemy HP/SP and hit chance, cover markers and two
 * active-item buttons. SetData is the main entry: it sorts the tile into an attack, dialog, move
 * or fallback case, sets colours and widgets, starts the enemy-panel coroutines, then places the
 * cursor and raycasts for cover. Awake must run before any other call, because it caches the child
 * transforms and renderer that every other method uses. The lastTile and latePlayer fields carry
 * state between calls, and each SetData stops the coroutines of the previous one.
 * CheckForAwailableActiveItems fills the grenade and teleport buttons through HasGrenade and
 * HasTeleport, and their clicks go to UseActiveItem, which spends the item and saves.
 */
using CameraTBS;
using strange.extensions.context.api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Expects a Renderer on the same object and a first child whose hierarchy holds
/// ActionsPoint/EnemyUI and ActionsPoint/AP, because Awake and SetData look these up by path.
/// </summary>
public class TileCursor : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake and used for every placement and raycast origin; it is public so other code
    /// can read it, but it is hidden from the inspector because Awake always overwrites it.
    /// </summary>
    [HideInInspector]
    public Transform myTransform;

    /// <summary>
    /// Added to the tile position every time the cursor or the item imitator is placed, so it sets
    /// the cursor's height above a tile.
    /// </summary>
    [SerializeField]
    private Vector3 offsetPosition;
    /// <summary>
    /// SetData writes the tint to sharedMaterial, so the colour change reaches every renderer that
    /// uses the same material asset, not just this cursor.
    /// </summary>
    private Renderer meshRenderer;
    private Tile target;

    public bool Shield { get; private set; }

    /// <summary>
    /// Each shield image has a first child Image whose fillAmount ShowShield sets to 1.0 for high
    /// cover or 0.5 for low cover.
    /// </summary>
    [SerializeField]
    private Image ShieldRight;
    [SerializeField]
    private Image ShieldLeft;
    [SerializeField]
    private Image ShieldForward;
    [SerializeField]
    private Image ShieldBack;

    /// <summary>
    /// Shows the path length for move and dialog targets; SetActionPoints blanks it when there is
    /// no path.
    /// </summary>
    [SerializeField]
    private Text ActionPoints;
    [SerializeField]
    private LineRenderer LinePath;
    private Transform cameraTransform;
    private Vector3 actionPointsAngle;
    /// <summary>
    /// First child of the cursor; Hide deactivates it and SetData reactivates it unless
    /// BlockShowCanvas is set.
    /// </summary>
    public Transform CanvasTransform { get; private set; }

    /// <summary>
    /// Set by SetData and read later by SetDataAnimation to find the enemy whose shield value
    /// decides whether SP is shown.
    /// </summary>
    public Tile currTile;

    /// <summary>
    /// Every SetData branch turns these off; only SetDataAnimation turns them back on, in sequence,
    /// for an attack target.
    /// </summary>
    [Header("Enemy UI Elements:")]
    public GameObject Back;
    public GameObject HP;
    public GameObject SP;
    public GameObject ACC;
    public GameObject Aim;

    #region Active Items parameters
    /// <summary>
    /// Awake replaces any inspector value with a new empty object and moves itemsParent under it,
    /// so the item buttons follow this imitator rather than the cursor.
    /// </summary>
    [Header("Active items parts:")]
    public Transform itemsCursorImitator;
    public Transform itemsParent;
    public Transform itemsCanvas;
    public Image leftItem;
    public Image leftItemIcon;
    public Text leftItemCount;
    public Image rightItem;
    public Image rightItemIcon;
    public Text rightItemCount;
    #endregion

    /// <summary>
    /// Found by path in Awake; UpdateActionPointsUI turns it to face the centre of the camera view.
    /// </summary>
    private Transform CursorUI_EnemyUI;
    /// <summary>
    /// Holds an enemy whose own HP canvas was hidden while the cursor shows its stats; Hide and the
    /// next SetData turn that canvas back on and clear this field.
    /// </summary>
    public IngameObject latePlayer;
    /// <summary>
    /// Baseline Y of the ActionsPoint panel, read once in Awake; the attack branch always adds its
    /// height offset to this baseline, so repeated selections do not stack the offset.
    /// </summary>
    private float initCanvasPosY;
    /// <summary>
    /// When true, SetData leaves the canvas in whatever active state it already has instead of
    /// activating it.
    /// </summary>
    public bool BlockShowCanvas { get; set; }
    [SerializeField]
    private bool autoHide = true;

    /// <summary>
    /// WaitForUpdateInfo compares its tile with this field and stops refreshing as soon as another
    /// tile has been selected.
    /// </summary>
    private Tile lastTile; //Need for prevent delayed SetData invokations

    private bool show = true;
    /// <summary>
    /// The setter toggles only the mesh and the action point text; the canvas is switched
    /// separately by Hide and SetData.
    /// </summary>
    public bool Show
    {
        get { return show; }

        set
        {
            show = value;
            meshRenderer.enabled = show;
            ActionPoints.enabled = show;
        }
    }

    /// <summary>
    /// The order matters: meshRenderer must be set before Show = false because the setter uses it,
    /// and CanvasTransform must be set before Hide, which deactivates it.
    /// </summary>
    void Awake()
    {
        // FindChild returns null when a name is missing, so a changed hierarchy makes the second
        // lookup throw here.
        CursorUI_EnemyUI = transform.GetChild(0).FindChild("ActionsPoint").FindChild("EnemyUI");

        // Read before any SetData call moves the panel, so it holds the prefab's own height.
        initCanvasPosY = transform.GetChild(0).FindChild("ActionsPoint").GetComponent<RectTransform>().anchoredPosition3D.y;
        myTransform = transform;
        meshRenderer = GetComponent<Renderer>();
        Show = false;
        HideAllShield();
        cameraTransform = Camera.main.transform;
        CanvasTransform = transform.GetChild(0);
        Hide();
        // A fresh empty GameObject is created per cursor to act as the parent of the item buttons,
        // starting at the cursor position.
        GameObject x = new GameObject();
        itemsCursorImitator = x.transform;
        itemsCursorImitator.position = myTransform.position;
        // After this reparenting, moving the cursor no longer moves the item buttons; SetData and
        // SetAdditionalButtons move the imitator instead.
        itemsParent.parent = itemsCursorImitator;
    }



    /// <summary>
    /// Undoes what SetData shows: hides the canvas, mesh, action point text and both item buttons,
    /// and gives a remembered enemy its own HP canvas back.
    /// </summary>
    public void Hide()
    {
        CanvasTransform.gameObject.SetActive(false);
        // The enemy's HP canvas was hidden by the attack branch of SetData; it is restored before
        // the reference is dropped so it does not stay hidden.
        if (latePlayer != null)
        {
            latePlayer.HP_Canvas.SetActive(true);
        }
        latePlayer = null;
        Show = false;
        leftItem.gameObject.SetActive(false);
        rightItem.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays four phases one after another, each advancing lerpCoef by frame time times its speed,
    /// so a phase lasts about 1/speed seconds: spin-in 0.2 s, settle 0.1 s, bar fill 0.125 s, text
    /// fade about 0.14 s. With unScaleDeltaTime it uses unscaled time, so it still runs when
    /// Time.timeScale is 0.
    /// </summary>
    private IEnumerator SetDataAnimation(bool unScaleDeltaTime = false)
    {
        float backSpeed = 5;
        float backAngle = 120;
        float horizontalLineFillSpeed = 8;
        float colorGainSpeed = 7;

        // The attack branch only starts this coroutine when the tile maps to an object, and that
        // object's shield value is read after the first two phases.
        IngameObject player = MapManager.instance.TileToIngameObject(currTile);
        GameObject hp_HorizontalLine = HP.transform.FindChild("horizontalLine").gameObject;
        GameObject sp_HorizontalLine = SP.transform.FindChild("horizontalLine").gameObject;
        // Both bars start empty so the fill phase grows them from zero.
        hp_HorizontalLine.GetComponent<Image>().fillAmount = 0;
        sp_HorizontalLine.GetComponent<Image>().fillAmount = 0;

        GameObject hp_Text = HP.transform.FindChild("Text").gameObject;
        GameObject sp_Text = SP.transform.FindChild("Text").gameObject;
        GameObject acc_Text = ACC.transform.FindChild("Text").gameObject;

        // Text starts fully transparent red and the last phase raises only the alpha.
        hp_Text.GetComponent<Text>().color = new Color32(255, 0, 0, 0);
        sp_Text.GetComponent<Text>().color = new Color32(255, 0, 0, 0);
        acc_Text.GetComponent<Text>().color = new Color32(255, 0, 0, 0);

        // Back and Aim start at 0.3 scale and turned 120 degrees, the start values of the first
        // phase.
        Back.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        Aim.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        Back.transform.localRotation = Quaternion.Euler(0, 0, backAngle);
        Aim.transform.localRotation = Quaternion.Euler(0, 0, backAngle);

        Back.SetActive(true);
        Aim.SetActive(true);
        float lerpCoef = 0;
        while (lerpCoef < 1)
        {
            // Rotation and scale share one coefficient; at lerpCoef 0.5 the elements are at 60
            // degrees and scale 0.7.
            Back.transform.localRotation = Quaternion.Euler(Vector3.Lerp(new Vector3(0, 0, backAngle), new Vector3(0, 0, 0), lerpCoef));
            Aim.transform.localRotation = Quaternion.Euler(Vector3.Lerp(new Vector3(0, 0, backAngle), new Vector3(0, 0, 0), lerpCoef));
            Back.transform.localScale = Vector3.Lerp(new Vector3(0.3f, 0.3f, 0.3f), new Vector3(1.1f, 1.1f, 1.1f), lerpCoef);
            Aim.transform.localScale = Vector3.Lerp(new Vector3(0.3f, 0.3f, 0.3f), new Vector3(1.1f, 1.1f, 1.1f), lerpCoef);
            // At 60 frames per second deltaTime is about 0.0167, so lerpCoef grows by about 0.083
            // per frame and this phase takes about 12 frames.
            lerpCoef += (!unScaleDeltaTime ? Time.deltaTime : Time.unscaledDeltaTime) * backSpeed;
            yield return new WaitForEndOfFrame();
        }

        // The loop exits once lerpCoef reaches 1 without applying that value, so the final pose is
        // set exactly here.
        Back.transform.localRotation = Quaternion.Euler(0, 0, 0);
        Aim.transform.localRotation = Quaternion.Euler(0, 0, 0);
        lerpCoef = 0;
        while (lerpCoef < 1)
        {

            // Settles from the 1.1 overshoot back to 1.0 at twice the first phase's speed.
            Back.transform.localScale = Vector3.Lerp(new Vector3(1.1f, 1.1f, 1.1f), new Vector3(1.0f, 1.0f, 1.0f), lerpCoef);
            Aim.transform.localScale = Vector3.Lerp(new Vector3(1.1f, 1.1f, 1.1f), new Vector3(1.0f, 1.0f, 1.0f), lerpCoef);
            lerpCoef += (!unScaleDeltaTime ? Time.deltaTime : Time.unscaledDeltaTime) * backSpeed * 2;
            yield return new WaitForEndOfFrame();
        }
        Back.transform.localScale = Vector3.one;

        // Started from inside this coroutine but on the same component, so the blink runs until
        // StopAllCoroutines in the next SetData or until the component stops.
        StartCoroutine(aimBlink(unScaleDeltaTime));

        HP.SetActive(true);
        ACC.SetActive(true);

        // SP appears only when the enemy has shield points; its bar and text still animate below
        // even while it stays hidden.
        if (player.resultParams.shieldHP > 0)
        {
            SP.SetActive(true);
        }

        lerpCoef = 0;
        while (lerpCoef < 1)
        {
            // The same coefficient drives both bars, so HP and SP fill in step.
            hp_HorizontalLine.GetComponent<Image>().fillAmount = lerpCoef;
            sp_HorizontalLine.GetComponent<Image>().fillAmount = lerpCoef;
            lerpCoef += (!unScaleDeltaTime ? Time.deltaTime : Time.unscaledDeltaTime) * horizontalLineFillSpeed;
            yield return new WaitForEndOfFrame();
        }
        hp_HorizontalLine.GetComponent<Image>().fillAmount = 1;
        sp_HorizontalLine.GetComponent<Image>().fillAmount = 1;

        lerpCoef = 0;
        while (lerpCoef < 1)
        {
            // Alpha follows the coefficient as a byte; at lerpCoef 0.5 it is 127.
            hp_Text.GetComponent<Text>().color = new Color32(255, 0, 0, (byte)(lerpCoef * 255));
            sp_Text.GetComponent<Text>().color = new Color32(255, 0, 0, (byte)(lerpCoef * 255));
            acc_Text.GetComponent<Text>().color = new Color32(255, 0, 0, (byte)(lerpCoef * 255));
            lerpCoef += (!unScaleDeltaTime ? Time.deltaTime : Time.unscaledDeltaTime) * colorGainSpeed;
            yield return new WaitForEndOfFrame();
        }
        hp_Text.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
        sp_Text.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
        acc_Text.GetComponent<Text>().color = new Color32(255, 0, 0, 255);
    }

    /// <summary>
    /// Loops forever, fading Aim out over about 0.1 s, holding it clear for 0.1 s, fading it back
    /// in, then holding it for 0.3 s; which half runs is chosen by comparing the image's current
    /// colour with the captured one.
    /// </summary>
    private IEnumerator aimBlink(bool unScaleDeltaTime = false)
    {
        float animSpeed = 10;

        Color otherColor = Color.clear;
        // Captured once, so the colour Aim has when the blink starts is the colour it returns to
        // on each cycle.
        Color ElementColor = Aim.GetComponent<Image>().color;
        while (true)
        {
            // The exact colours set at the end of each half are what make this equality test pick
            // the other half on the next pass.
            if (Aim.GetComponent<Image>().color == ElementColor)
            {
                float lerpCoef = 0;
                while (lerpCoef < 1)
                {
                    // Only alpha is interpolated, from the element's alpha toward 0 because
                    // otherColor is Color.clear; red, green and blue stay fixed.
                    Aim.GetComponent<Image>().color = new Color32((byte)(ElementColor.r * 255), (byte)(ElementColor.g * 255), (byte)(ElementColor.b * 255), (byte)Mathf.Lerp(ElementColor.a * 255, otherColor.a * 255, lerpCoef));
                    lerpCoef += (!unScaleDeltaTime ? Time.deltaTime : Time.unscaledDeltaTime) * animSpeed;
                    yield return new WaitForEndOfFrame();
                }

                // Setting the exact target colour after the loop makes the next comparison fail,
                // so the fade-in half runs next.
                Aim.GetComponent<Image>().color = otherColor;
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                float lerpCoef = 0;
                while (lerpCoef < 1)
                {
                    Aim.GetComponent<Image>().color = new Color32((byte)(ElementColor.r * 255), (byte)(ElementColor.g * 255), (byte)(ElementColor.b * 255), (byte)Mathf.Lerp(otherColor.a * 255, ElementColor.a * 255, lerpCoef));
                    lerpCoef += (!unScaleDeltaTime ? Time.deltaTime : Time.unscaledDeltaTime) * animSpeed;
                    yield return new WaitForEndOfFrame();
                }

                // Restores the exact captured colour so the next comparison matches and the
                // fade-out half runs again.
                Aim.GetComponent<Image>().color = ElementColor;
                yield return new WaitForSeconds(0.3f);
            }
        }
    }

    /// <summary>
    /// Decides what the tile means for the current player and sets up the cursor to match; null
    /// input changes nothing, and the two under-control cases return before the cursor is moved.
    /// </summary>
    public void SetData(Tile tile, bool unScaleDeltaTime = false)
    {
        if (tile == null)
            return;

        Log.Write(tile.indexList + " is tile selected " + tile.gridPosition, "color=green", "size=20");

        // Recorded first so any refresh coroutine still waiting on an earlier tile sees a mismatch
        // and stops.
        lastTile = tile;

        Show = true;
        // Stops every coroutine this component runs: the enemy animation, the blink, the HP/SP
        // refresh and any panel-closing coroutine started by UseActiveItem.
        StopAllCoroutines();

        currTile = tile;

        #region Fix for turret dissapearance
        // An enemy HP canvas hidden on the previous selection is shown again before this tile may
        // hide another one.
        if (latePlayer != null)
        {
            if (latePlayer.HP_Canvas != null)
            {
                latePlayer.HP_Canvas.SetActive(true);
                latePlayer = null;
                Show = true;
            }
        }
        #endregion

        gameObject.GetComponent<Renderer>().enabled = true;

        // The canvas is switched on even for the branches that then hide all of its widgets.
        if (!BlockShowCanvas)
            CanvasTransform.gameObject.SetActive(true);

        Color co;

        // Only the fallback branch sets this, and ShowShield then hides every cover marker.
        bool isRed = false;

        var actionsPointsUI = transform.GetChild(0).FindChild("ActionsPoint").gameObject;

        Vector3 screenPos = Camera.main.WorldToScreenPoint(tile.transform.position);
        #region Can go there or no
        // True only for a tile with a character whose AIPlayer is Neutral and which has a dialog;
        // it keeps such a tile out of the attack branch even when it is impassible and tagged
        // Enemy.
        bool isSpecButtonsActive = false;
        IngameObject o = MapManager.instance.TileToIngameObject(tile);
        #region NPC - Check
        if (tile.character && o != null)
        {
            AIPlayer aip = o.GetComponent<AIPlayer>();
            if (aip != null)
            {
                if (aip.currState == AIPlayer.States.Neutral)
                {
                    Dialog dd = MapManager.instance.TileToDialog(tile);
                    if (dd != null)
                    {
                        isSpecButtonsActive = true;
                    }
                }
            }
        }
        #endregion
        // The cursor has not moved yet, so the imitator goes back to the previous cursor position
        // and is hidden until SetAdditionalButtons shows it again.
        itemsCursorImitator.position = myTransform.position;
        itemsCursorImitator.gameObject.SetActive(false);
        #region Attack - Attack possibility
        // Attack case: the tile is blocked by an object tagged Enemy and is not a dialog target.
        if (!isSpecButtonsActive && tile.impassible && MapManager.instance.TileToIngameObject(tile) != null
                && MapManager.instance.TileToIngameObject(tile).tag == "Enemy")
        {
            // An AIPlayer on the tile itself whose player is under control ends the call here,
            // after the canvas and mesh were enabled but before any tint or move.
            if (tile.GetComponent<AIPlayer>() != null && tile.GetComponent<AIPlayer>().thisPlayer.isUnderControl)
            {
                
                return;
            }


            IngameObject go = MapManager.instance.TileToIngameObject(tile);
            // The same early exit applies when the object on the tile is a Player that is under
            // control.
            if (go as Player != null)
            {
                if ((go as Player).isUnderControl)
                {
                    return;
                }
                
            }
            #region TURRET HOT FIX
            // When the enemy's own HP canvas is visible it is hidden and remembered, and the
            // cursor mesh and text are hidden too, so only the cursor's stat panel shows.
            if (go.HP_Canvas != null)
            {
                if (go.HP_Canvas.activeSelf)
                {
                    latePlayer = go;
                    go.HP_Canvas.SetActive(false);
                    Show = false;
                }
            }

            #endregion
            // All enemy widgets start hidden; SetDataAnimation turns them on in order.
            actionsPointsUI.transform.FindChild("AP").gameObject.SetActive(false);
            Back.gameObject.SetActive(false);
            HP.gameObject.SetActive(false);
            SP.gameObject.SetActive(false);
            ACC.gameObject.SetActive(false);
            Aim.SetActive(false);
            // HP and SP are written at once and then rewritten at 1, 2 and 3 seconds by
            // WaitForUpdateInfo.
            HP.transform.FindChild("Text").GetComponent<Text>().text = "HP: " + go.resultParams.HP.ToString();
            SP.transform.FindChild("Text").GetComponent<Text>().text = "SP: " + go.resultParams.shieldHP.ToString();
            StartCoroutine(WaitForUpdateInfo(go, tile));
            // A firearm of type winch uses its own hit-chance calculation; both return a fraction
            // that is shown as a rounded percentage, so 0.734 becomes "73%".
            if (TurnManager.instance.GetCurrPlayer().playerInventory.currentWeapon as FireArm != null && (TurnManager.instance.GetCurrPlayer().playerInventory.currentWeapon as FireArm).weaponType == FireArm.ClassWeaponType.winch)
            {
                ACC.transform.FindChild("Text").GetComponent<Text>().text = Mathf.Round(TurnManager.instance.GetCurrPlayer().CalculateResultAttackChanceWinchester(MapManager.instance.TileToIngameObject(tile)) * 100) + "%";
            }
            else
            {
                ACC.transform.FindChild("Text").GetComponent<Text>().text = Mathf.Round(TurnManager.instance.GetCurrPlayer().CalculateResultAttackChance(MapManager.instance.TileToIngameObject(tile)) * 100) + "%";
            }

            // Every branch forces alpha 0.7 on the tile colour before tinting the cursor.
            co = tile.colorImpassible;
            co.a = 0.7f;
            meshRenderer.sharedMaterial.color = co;
            // The colour is written both as the main colour and as _TintColor, so the tint shows
            // with shaders that use either property.
            meshRenderer.sharedMaterial.SetColor("_TintColor", co);
            

            // A disabled or controlled turret gets no stat animation: the cursor is placed and the
            // cover markers updated before returning.
            if (go.GetComponent<AIPlayer_Enemy_turret>() != null)
            {
                if (go.GetComponent<AIPlayer_Enemy_turret>().disabled || go.GetComponent<AIPlayer_Enemy_turret>().thisPlayer.isUnderControl)
                {
                    myTransform.position = tile.transform.position + offsetPosition;
                    ShowShield(isRed);
                    return;
                }
            }

            // The panel is raised to the baseline plus half the target's collider height, minus
            // 0.5 when it is crouching; with a baseline of 1 and a collider 2 high it sits at 2,
            // or 1.5 when crouching.
            Vector3 aPointOffset = transform.GetChild(0).FindChild("ActionsPoint").GetComponent<RectTransform>().anchoredPosition3D;
            float crouchHeightOffset = 0.0f;

            if (go.GetComponent<Player>() != null && go.GetComponent<Player>().animator.GetBool("Crouch"))
            {
                crouchHeightOffset = -0.5f;
            }

            transform.GetChild(0).FindChild("ActionsPoint").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(aPointOffset.x, initCanvasPosY + go.GetComponent<Collider>().bounds.size.y / 2 + crouchHeightOffset, aPointOffset.z);

            // The attack branch does not return, so the cursor is placed and cover is checked at
            // the end of SetData as well.
            StartCoroutine(SetDataAnimation(unScaleDeltaTime));
        }
        #endregion
        #region NPC - Use possibility (dialog)
        else if (MapManager.instance.TileToDialog(tile) != null)
        {
            // Dialog case: the AP widget and all enemy widgets are hidden and the cursor takes the
            // tile's range colour.
            actionsPointsUI.transform.FindChild("AP").gameObject.SetActive(false);
            // The same path query as the move branch; when it returns null the cost text is left
            // blank.
            List<Tile> path = MapManager.instance.getPath(TurnManager.instance.GetCurrPlayer(), tile, true);
            if (path == null)
            {
                SetActionPoints(-1);
            }
            else
            {
                // The number shown is the count of tiles in the returned path; a four-tile path
                // shows "4".
                SetActionPoints(path.Count);
            }
            Back.gameObject.SetActive(false);
            HP.gameObject.SetActive(false);
            SP.gameObject.SetActive(false);
            ACC.gameObject.SetActive(false);
            Aim.SetActive(false);

            co = tile.colorRange;


            co.a = 0.7f;
            meshRenderer.sharedMaterial.color = co;
            meshRenderer.sharedMaterial.SetColor("_TintColor", co);
        }
        #endregion
        #region Moving - move possibility
        else if (tile.constraint && !tile.character && !tile.impassible)
        {
            // Move case: the tile is within the constraint, holds no character and is not blocked.
            List<Tile> path = MapManager.instance.getPath(TurnManager.instance.GetCurrPlayer(), tile, true);
            if (path == null)
            {
                SetActionPoints(-1);
            }
            else
            {
                SetActionPoints(path.Count);
            }
            // This is the only SetData branch that turns the AP widget on.
            actionsPointsUI.transform.FindChild("AP").gameObject.SetActive(true);
            HP.gameObject.SetActive(false);
            Back.gameObject.SetActive(false);
            SP.gameObject.SetActive(false);
            ACC.gameObject.SetActive(false);
            Aim.SetActive(false);
            co = tile.colorRange;

            co.a = 0.7f;
            meshRenderer.sharedMaterial.color = co;
            meshRenderer.sharedMaterial.SetColor("_TintColor", co);
            // The cost text gets the same tint as the cursor.
            ActionPoints.color = co;
        }
        #endregion
        #region Hide cursor - Can't do anything (withon red zone)
        else
        {
            // Fallback for every other tile; the cursor takes the impassible colour and cover
            // markers are hidden.
            actionsPointsUI.transform.FindChild("AP").gameObject.SetActive(false);
            HP.gameObject.SetActive(false);
            SP.gameObject.SetActive(false);
            Back.gameObject.SetActive(false);
            ACC.gameObject.SetActive(false);
            Aim.SetActive(false);
            co = tile.colorImpassible;

            // A tile holding an object tagged Player uses the range colour instead of the
            // impassible one.
            if (MapManager.instance.TileToIngameObject(tile) != null && MapManager.instance.TileToIngameObject(tile).tag == "Player")
            {
                co = tile.colorRange;
            }
            co.a = 0.7f;
            meshRenderer.sharedMaterial.color = co;
            meshRenderer.sharedMaterial.SetColor("_TintColor", co);
            ActionPoints.color = co;
            isRed = true;
        }
        #endregion
        #endregion

        // Reached after the attack, dialog, move and fallback branches; cover is checked only
        // after the move, because ShowShield casts from the new position.
        myTransform.position = tile.transform.position + offsetPosition;
        ShowShield(isRed);
    }
    /// <summary>
    /// Shows the item buttons over the given tile; SetData hides the imitator, so this has to be
    /// called after SetData for the buttons to stay visible.
    /// </summary>
    public void SetAdditionalButtons(Tile _tile)
    {
        itemsCursorImitator.gameObject.SetActive(true);
        itemsCursorImitator.position = _tile.transform.position + offsetPosition;
    }
    #region UnusedCode
    /// <summary>
    /// Draws a red debug line every frame forever; yield return true waits one frame, so the caller
    /// has to stop the coroutine.
    /// </summary>
    public static IEnumerator DrawLine(Vector3 start, Vector3 end)
    {
        while (true)
        {
            Debug.DrawLine(start, end, Color.red);
            yield return true;
        }
    }
    #endregion

    /// <summary>
    /// Refreshes the HP and SP text three times, one second apart, and stops at the first check
    /// where the object or widgets are null or another tile has been selected.
    /// </summary>
    private IEnumerator WaitForUpdateInfo(IngameObject _pl, Tile tile)
    {
        yield return new WaitForSeconds(1.0f);
        if ((_pl != null) && (HP != null) && (SP != null) && lastTile == tile)
        {
            HP.transform.FindChild("Text").GetComponent<Text>().text = "HP: " + _pl.resultParams.HP.ToString();
            SP.transform.FindChild("Text").GetComponent<Text>().text = "SP: " + _pl.resultParams.shieldHP.ToString();
        }
        else
        {
            yield break;
        }
        yield return new WaitForSeconds(1.0f);
        if ((_pl != null) && (HP != null) && (SP != null) && lastTile == tile)
        {
            HP.transform.FindChild("Text").GetComponent<Text>().text = "HP: " + _pl.resultParams.HP.ToString();
            SP.transform.FindChild("Text").GetComponent<Text>().text = "SP: " + _pl.resultParams.shieldHP.ToString();
        }
        else
        {
            yield break;
        }
        yield return new WaitForSeconds(1.0f);
        if ((_pl != null) && (HP != null) && (SP != null) && lastTile == tile)
        {
            HP.transform.FindChild("Text").GetComponent<Text>().text = "HP: " + _pl.resultParams.HP.ToString();
            SP.transform.FindChild("Text").GetComponent<Text>().text = "SP: " + _pl.resultParams.shieldHP.ToString();
        }
        else
        {
            yield break;
        }
    }
    /// <summary>
    /// For each of four directions relative to the cursor's rotation, casts a 1-unit ray at height
    /// 1.5; a hit on Props or DestroyableObject shows a full marker. Only when that ray hits
    /// nothing is a ray at height 0.5 tried, and a hit there shows a half marker.
    /// </summary>
    private void ShowShield(bool isredZone)
    {
        // Every call starts from hidden markers, so a marker never lingers from a previous tile.
        HideAllShield();
        if (isredZone)
        {
            return;
        }
        RaycastHit hit;
        // Because the low ray runs only when the high ray misses, a high hit on any other tag
        // shows no marker for that side, even if low cover is there.
        if (Physics.Raycast(myTransform.position + new Vector3(0, 1.5f, 0), transform.TransformDirection(Vector3.right), out hit, 1f))
        {

            if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") //on the top of object
            {
                ShieldRight.gameObject.SetActive(true);
                ShieldRight.transform.GetChild(0).GetComponent<Image>().fillAmount = 1.0f;
            }
        }
        else if (Physics.Raycast(myTransform.position + new Vector3(0, 0.5f, 0), transform.TransformDirection(Vector3.right), out hit, 1f))
        {

            if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") //middle object
            {
                ShieldRight.gameObject.SetActive(true);
                ShieldRight.transform.GetChild(0).GetComponent<Image>().fillAmount = 0.5f;
            }
        }
        if (Physics.Raycast(myTransform.position + new Vector3(0, 1.5f, 0), transform.TransformDirection(Vector3.left), out hit, 1f))
        {

            if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") //on the top of object
            {
                ShieldLeft.gameObject.SetActive(true);
                ShieldLeft.transform.GetChild(0).GetComponent<Image>().fillAmount = 1.0f;
            }
        }
        else if (Physics.Raycast(myTransform.position + new Vector3(0, 0.5f, 0), transform.TransformDirection(Vector3.left), out hit, 1f))
        {

            if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") //middle object
            {
                ShieldLeft.gameObject.SetActive(true);
                ShieldLeft.transform.GetChild(0).GetComponent<Image>().fillAmount = 0.5f;
            }
        }
        if (Physics.Raycast(myTransform.position + new Vector3(0, 1.5f, 0), transform.TransformDirection(Vector3.forward), out hit, 1f))
        {

            if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") //on the top of object
            {
                ShieldForward.gameObject.SetActive(true);
                ShieldForward.transform.GetChild(0).GetComponent<Image>().fillAmount = 1.0f;
            }
        }
        else if (Physics.Raycast(myTransform.position + new Vector3(0, 0.5f, 0), transform.TransformDirection(Vector3.forward), out hit, 1f))
        {

            if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") //middle object
            {
                ShieldForward.gameObject.SetActive(true);
                ShieldForward.transform.GetChild(0).GetComponent<Image>().fillAmount = 0.5f;
            }
        }
        if (Physics.Raycast(myTransform.position + new Vector3(0, 1.5f, 0), transform.TransformDirection(Vector3.back), out hit, 1f))
        {

            if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") //on the top of object
            {
                ShieldBack.gameObject.SetActive(true);
                ShieldBack.transform.GetChild(0).GetComponent<Image>().fillAmount = 1.0f;
            }
        }
        else if (Physics.Raycast(myTransform.position + new Vector3(0, 0.5f, 0), transform.TransformDirection(Vector3.back), out hit, 1f))
        {

            if (hit.transform.gameObject.tag == "Props" || hit.transform.gameObject.tag == "DestroyableObject") //middle object
            {
                ShieldBack.gameObject.SetActive(true);
                ShieldBack.transform.GetChild(0).GetComponent<Image>().fillAmount = 0.5f;
            }
        }
    }
    /// <summary>
    /// Turns off only the four marker objects; their fill values stay until ShowShield sets them
    /// again.
    /// </summary>
    private void HideAllShield()
    {
        ShieldRight.gameObject.SetActive(false);
        ShieldLeft.gameObject.SetActive(false);
        ShieldForward.gameObject.SetActive(false);
        ShieldBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// ActionPoints
    /// </summary>
    public void SetActionPoints(int point)
    {
        // Any negative value blanks the text, which is how a missing path is shown; zero still
        // shows "0".
        if (point < 0)
            ActionPoints.text = string.Empty;
        else
            ActionPoints.text = point.ToString();
    }

    public void UpdateActionPointsUI()
    {
        // Does nothing unless the text, the enemy panel, the camera manager and its camera all
        // exist.
        if ((ActionPoints != null) && (ActionPoints.transform != null) && (CursorUI_EnemyUI != null) && (CameraManager.instance != null) && (CameraManager.instance.camera != null) && (CameraManager.instance.camera.transform != null))
        {
            // LookAt points the text's forward axis at the camera, which on its own shows the text
            // mirrored.
            ActionPoints.transform.LookAt(CameraManager.instance.camera.transform);
            // To rotate it fully toward camera and not show mirrored text
            ActionPoints.transform.rotation *= Quaternion.Euler(0, 180, 0);
            // Drops the local x and y rotation and keeps only the roll, so the text stays flat in
            // its panel and only turns within that plane.
            ActionPoints.transform.localRotation = Quaternion.Euler(0, 0, ActionPoints.transform.localRotation.eulerAngles.z);

            // Faces a point 100 units ahead of the centre of the view rather than the camera
            // itself, so the enemy panel lines up with the view direction.
            CursorUI_EnemyUI.LookAt(CameraManager.instance.camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 100f)));
        }
    }

    /// <summary>
    /// Active Items Logic
    /// </summary>
    public void ShowActiveItemsUI()
    {
        // itemsParent hangs under the imitator, so these two calls show and hide the buttons
        // without moving them.
        itemsParent.gameObject.SetActive(true);
    }
    public void HideActiveitemsUI()
    {
        itemsParent.gameObject.SetActive(false);
    }
    /// <summary>
    /// Chooses one grenade for the left button in the order assault, assault stunning, stunning,
    /// smoke, and returns true when the button is wired. When an inventory exists for the last
    /// played character the target must also be within the item's use distance; otherwise the
    /// distance is not checked.
    /// </summary>
    private bool HasGrenade(Tile _tile)
    {
        if (SaveLoadDelete._user.inventory.Count > SaveLoadDelete._user.lastPlayedCharacterId)
        {
            // Squared distances are compared with squared use distances; with useDistance 5 the
            // limit is 25, so a tile 4 units away (16) qualifies.
            float dist = Vector3.SqrMagnitude(TurnManager.instance.GetCurrPlayer().transform.position - _tile.transform.position);
            Log.Write("COUNT > LAST PLAYED!");
            ActiveItem _selectedItem = null;
            CharacterBuildModel cm = CharacterBuildModel.instance;
            UserPlayer _usr = TurnManager.instance.GetCurrPlayer().gameObject.GetComponent<UserPlayer>();
            if (cm != null)
            {
                string grenadeItemName = string.Empty;
                // A type is tried only if the build lists it and the player has a matching item
                // that is off cooldown and affordable with current action points; if several
                // match, the last one in the loop is the one used.
                if (cm.activeItems.Contains("GrenadeAssaultActiveItem"))
                {
                    foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                    { 
                        Log.Write("ITEM NAME:" + item);
                        if (item.itemName == "GrenadeAssaultActiveItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints && dist < item.useDistance * item.useDistance)
                        {
                            grenadeItemName = "GrenadeAssaultActiveItem";
                            _selectedItem = item;
                        }
                    }
                }
                if (grenadeItemName == string.Empty)
                {
                    if (cm.activeItems.Contains("GrenadeAssaultStunningActiveItem"))
                    {
                        foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                        {
                            if (item.itemName == "GrenadeAssaultStunningActiveItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints && dist < item.useDistance * item.useDistance)
                            {
                                grenadeItemName = "GrenadeAssaultStunningActiveItem";
                                _selectedItem = item;
                            }
                        }
                    }
                }
                if (grenadeItemName == string.Empty)
                {
                    if (cm.activeItems.Contains("GrenadeStunningActiveItem"))
                    {
                        foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                        {
                            if (item.itemName == "GrenadeStunningActiveItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints && dist < item.useDistance * item.useDistance)
                            {
                                grenadeItemName = "GrenadeStunningActiveItem";
                                _selectedItem = item;
                            }
                        }
                    }
                }
                if (grenadeItemName == string.Empty)
                {
                    if (cm.activeItems.Contains("GrenadeSmokeActiveItem"))
                    {
                        foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                        {
                            if (item.itemName == "GrenadeSmokeActiveItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints && dist < item.useDistance * item.useDistance)
                            {
                                grenadeItemName = "GrenadeSmokeActiveItem";
                                _selectedItem = item;
                            }
                        }
                    }
                }
                if (grenadeItemName != string.Empty)
                {
                    leftItem.gameObject.SetActive(true);
                    // The count shown is how many times the chosen name appears in the build's
                    // list; with two smoke grenades listed it shows "2".
                    int j = 0;
                    for (int i = 0; i < cm.activeItems.Count; i++)
                    {
                        if (cm.activeItems[i] == grenadeItemName)
                        {
                            j++;
                        }
                    }
                    if (j > 0)
                    {
                        leftItemCount.text = j.ToString();

                        // Clearing the listeners first makes a click fire only for the item and
                        // tile of the latest call; without it, each selection would add another
                        // handler.
                        leftItem.GetComponent<Button>().onClick.RemoveAllListeners();
                        // The lambda captures this call's item, player and tile, so the click acts
                        // on the tile that was checked here.
                        leftItem.GetComponent<Button>().onClick.AddListener(() => UseActiveItem(_selectedItem, _usr, _tile));
                        return true;
                    }
                    else
                    {
                        leftItem.gameObject.SetActive(false);
                    }
                }
                else
                {

                    Log.Write("To find zero!");
                    leftItem.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // With no inventory for this character, the same priority search runs without the
            // distance limit, and only when the build lists at least one active item.
            Log.Write("There is no inventory with ID:" + SaveLoadDelete._user.lastPlayedCharacterId, "color=red");
            if (CharacterBuildModel.instance.activeItems.Count > 0)
            {
                Log.Write("ActiveItemsCount>0");
                ActiveItem _selectedItem = null;
                CharacterBuildModel cm = CharacterBuildModel.instance;
                UserPlayer _usr = TurnManager.instance.GetCurrPlayer().gameObject.GetComponent<UserPlayer>();
                if (cm != null)
                {
                    string grenadeItemName = string.Empty;
                    if (cm.activeItems.Contains("GrenadeAssaultActiveItem"))
                    {
                        foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                        {
                            Log.Write("ITEM NAME:" + item);
                            if (item.itemName == "GrenadeAssaultActiveItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints)
                            {
                                grenadeItemName = "GrenadeAssaultActiveItem";
                                _selectedItem = item;
                            }
                        }
                    }
                    if (grenadeItemName == string.Empty)
                    {
                        if (cm.activeItems.Contains("GrenadeAssaultStunningActiveItem"))
                        {
                            foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                            {
                                if (item.itemName == "GrenadeAssaultStunningActiveItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints)
                                {
                                    grenadeItemName = "GrenadeAssaultStunningActiveItem";
                                    _selectedItem = item;
                                }
                            }
                        }
                    }
                    if (grenadeItemName == string.Empty)
                    {
                        if (cm.activeItems.Contains("GrenadeStunningActiveItem"))
                        {
                            foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                            {
                                if (item.itemName == "GrenadeStunningActiveItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints)
                                {
                                    grenadeItemName = "GrenadeStunningActiveItem";
                                    _selectedItem = item;
                                }
                            }
                        }
                    }
                    if (grenadeItemName == string.Empty)
                    {
                        if (cm.activeItems.Contains("GrenadeSmokeActiveItem"))
                        {
                            foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                            {
                                if (item.itemName == "GrenadeSmokeActiveItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints)
                                {
                                    grenadeItemName = "GrenadeSmokeActiveItem";
                                    _selectedItem = item;
                                }
                            }
                        }
                    }
                    if (grenadeItemName != string.Empty)
                    {
                        leftItem.gameObject.SetActive(true);
                        int j = 0;
                        for (int i = 0; i < cm.activeItems.Count; i++)
                        {
                            if (cm.activeItems[i] == grenadeItemName)
                            {
                                j++;
                            }
                        }
                        if (j > 0)
                        {
                            leftItemCount.text = j.ToString();

                            leftItem.GetComponent<Button>().onClick.RemoveAllListeners();
                            leftItem.GetComponent<Button>().onClick.AddListener(() => UseActiveItem(_selectedItem, _usr, _tile));
                            return true;
                        }
                        else
                        {
                            leftItem.gameObject.SetActive(false);
                        }
                    }
                    else
                    {

                        Log.Write("To find zero!");
                        leftItem.gameObject.SetActive(false);
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Same pattern as HasGrenade for the right button, in the order TeleportItem,
    /// SoulTeleportItem, HoloItem, but first rejects any tile in a room that is not active.
    /// </summary>
    private bool HasTeleport(Tile _tile)
    {
        if (SaveLoadDelete._user.inventory.Count > SaveLoadDelete._user.lastPlayedCharacterId)
        {
            // A point outside any room is not restricted; only a room that exists and is inactive
            // returns false.
            GameRoom r = GameRoom.GetRoomForPoint(_tile.transform.position);
            if (r != null && !r.GetIsActive())
            {
                return false;
            }
            float dist = Vector3.SqrMagnitude(TurnManager.instance.GetCurrPlayer().transform.position - _tile.transform.position);

            ActiveItem _selectedItem = null;
            CharacterBuildModel cm = CharacterBuildModel.instance;
            UserPlayer _usr = TurnManager.instance.GetCurrPlayer().gameObject.GetComponent<UserPlayer>();
            // With an inventory, teleport items are offered only while the player lacks the
            // Warrior_T2_1_Buff buff; the no-inventory branch below does not check it.
            if ((cm != null) && (_usr.getBuffSkillByName("Warrior_T2_1_Buff") == null))
            {
                string teleportItemName = string.Empty;
                if (cm.activeItems.Contains("TeleportItem"))
                {
                    foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                    {
                        if (item.itemName == "TeleportItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints && dist < item.useDistance * item.useDistance)
                        {
                            teleportItemName = "TeleportItem";
                            _selectedItem = item;
                        }
                    }
                }
                if (teleportItemName == string.Empty)
                {
                    if (cm.activeItems.Contains("SoulTeleportItem"))
                    {
                        foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                        {
                            if (item.itemName == "SoulTeleportItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints && dist < item.useDistance * item.useDistance)
                            {
                                teleportItemName = "SoulTeleportItem";
                                _selectedItem = item;
                            }
                        }
                    }
                }
                if (teleportItemName == string.Empty)
                {
                    if (cm.activeItems.Contains("HoloItem"))
                    {
                        foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                        {
                            if (item.itemName == "HoloItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints && dist < item.useDistance * item.useDistance)
                            {
                                teleportItemName = "HoloItem";
                                _selectedItem = item;
                            }
                        }
                    }
                }

                if (teleportItemName != string.Empty)
                {
                    rightItem.gameObject.SetActive(true);
                    int j = 0;
                    for (int i = 0; i < cm.activeItems.Count; i++)
                    {
                        if (cm.activeItems[i] == teleportItemName)
                        {
                            j++;
                        }
                    }
                    if (j > 0)
                    {
                        rightItemCount.text = j.ToString();

                        rightItem.GetComponent<Button>().onClick.RemoveAllListeners();
                        rightItem.GetComponent<Button>().onClick.AddListener(() => UseActiveItem(_selectedItem, _usr, _tile));
                        return true;
                    }
                    else
                    {
                        rightItem.gameObject.SetActive(false);
                    }
                }
                else
                {
                    rightItem.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            Log.Write("There is no inventory with ID:" + SaveLoadDelete._user.lastPlayedCharacterId, "color=red");
            GameRoom r = GameRoom.GetRoomForPoint(_tile.transform.position);
            if (r != null && !r.GetIsActive())
            {
                return false;
            }
            ActiveItem _selectedItem = null;
            CharacterBuildModel cm = CharacterBuildModel.instance;
            UserPlayer _usr = TurnManager.instance.GetCurrPlayer().gameObject.GetComponent<UserPlayer>();
            if (cm != null)
            {
                string teleportItemName = string.Empty;
                if (cm.activeItems.Contains("TeleportItem"))
                {
                    foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                    {
                        if (item.itemName == "TeleportItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints )
                        {
                            teleportItemName = "TeleportItem";
                            _selectedItem = item;
                        }
                    }
                }
                if (teleportItemName == string.Empty)
                {
                    if (cm.activeItems.Contains("SoulTeleportItem"))
                    {
                        foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                        {
                            if (item.itemName == "SoulTeleportItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints)
                            {
                                teleportItemName = "SoulTeleportItem";
                                _selectedItem = item;
                            }
                        }
                    }
                }
                if (teleportItemName == string.Empty)
                {
                    if (cm.activeItems.Contains("HoloItem"))
                    {
                        foreach (ActiveItem item in _usr.playerInventory.GetActiveItems())
                        {
                            if (item.itemName == "HoloItem" && item.cooldown <= 0 && item.itemActionPoints <= _usr.actionPoints)
                            {
                                teleportItemName = "HoloItem";
                                _selectedItem = item;
                            }
                        }
                    }
                }

                if (teleportItemName != string.Empty)
                {
                    rightItem.gameObject.SetActive(true);
                    int j = 0;
                    for (int i = 0; i < cm.activeItems.Count; i++)
                    {
                        if (cm.activeItems[i] == teleportItemName)
                        {
                            j++;
                        }
                    }
                    if (j > 0)
                    {
                        rightItemCount.text = j.ToString();

                        rightItem.GetComponent<Button>().onClick.RemoveAllListeners();
                        rightItem.GetComponent<Button>().onClick.AddListener(() => UseActiveItem(_selectedItem, _usr, _tile));
                        return true;
                    }
                    else
                    {
                        rightItem.gameObject.SetActive(false);
                    }
                }
                else
                {
                    rightItem.gameObject.SetActive(false);
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Blocked while control is locked or during the PvP enemy turn; otherwise plays the UI sound
    /// and uses the item on the tile. For every item except Kick it then removes one copy from the
    /// build and the inventory and asks for a save.
    /// </summary>
    private void UseActiveItem(ActiveItem item, UserPlayer _usr, Tile _tile)
    {
        Log.Write("Usng item:" + item.itemName);
        if (GameManager.blockControl || ControlBlocker.instance.pvpEnemyTurn)
            return;
        SFXManager.PlaySFX("UIpressNeutral");
        item.Use(TurnManager.instance.GetCurrPlayer(), _tile);
        if (item.itemName != "Kick")
        {
            CharacterItemModel _model = WeaponsManager.instance.GetItemByPrefab(item.itemName);
            if (_model == null)
            {
                Log.Error("Cant find CharacterItemModel for" + item.itemName);
            }
            else
            {
                // The character id has to index a real inventory entry before anything is removed
                // or saved.
                if (SaveLoadDelete._user.lastPlayedCharacterId >= 0 && SaveLoadDelete._user.lastPlayedCharacterId < SaveLoadDelete._user.inventory.Count)
                {
                    UserPlayer lpc = _usr;
                    if (lpc != null)
                    {
                        try
                        {
                            CharacterBuildModel cm = CharacterBuildModel.instance;
                            if (cm.activeItems.Contains(item.itemName))
                            {
                                // List.Remove takes out only the first match, so a build with two
                                // of the same grenade keeps one and the next count shows "1".
                                cm.activeItems.Remove(item.itemName);
                            }
                            // Any exception while updating the build is swallowed, so the
                            // inventory removal and save below still happen.
                            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(cm);
                        }
                        catch
                        {
                        }
                    }
                    SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].RemoveItem(_model);
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_SaveProgress);
                }
            }
        }

        // Unity cannot start a coroutine on an inactive object, so closing the panel is skipped
        // when the cursor is inactive.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ActivePanelController.instance.CloseFlowerPanel());
        }
    }

    /// <summary>
    /// Offers items only for tiles between 1 and 15 units away, measured on the XZ plane and
    /// compared squared (1 to 225); a tile 3 by 4 units away gives 25 and is accepted. It then
    /// hides either button again when the target or the line to it rules the item out.
    /// </summary>
    public void CheckForAwailableActiveItems(Tile _tile)
    {
        int _minDistance = 1;
        int _maxDistance = 15;
        Player _currPlayer = TurnManager.instance.GetCurrPlayer();
        float distance = Vector2.SqrMagnitude(new Vector2(_currPlayer.transform.position.x, _currPlayer.transform.position.z) - new Vector2(_tile.transform.position.x, _tile.transform.position.z));
        if (distance >= _minDistance * _minDistance && distance <= _maxDistance * _maxDistance)
        {

            #region Grenade Logic.
            if (HasGrenade(_tile))
            {
                // A grenade can target an Enemy, None or Tile hold, but not an enemy standing on
                // an impassible tile.
                if (new List<TileHold>() { TileHold.Enemy, TileHold.None, TileHold.Tile }.Contains(_tile._tileHold))
                {
                    if (_tile._tileHold == TileHold.Enemy && _tile.impassible)
                    {
                        leftItem.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (_currPlayer.itemsPosition.grenadePosition != null)
                        {
                            IngameObject _enemy = MapManager.instance.TileToIngameObject(_tile);
                            RaycastHit hit;
                            // The line runs from the tile to the throw point and only tests the
                            // layers in the player's grenade mask.
                            if (Physics.Linecast(_tile.transform.position, _currPlayer.itemsPosition.grenadePosition.position, out hit, (int)_currPlayer.itemsPosition.grenadeRayCast))
                            {
                                Log.Write("Linecast not null", "color=yellow");
                                DoorBehaviour doorBeh = hit.transform.GetComponent<DoorBehaviour>();
                                DoorBehaviour doorBehInParent = hit.transform.GetComponentInParent<DoorBehaviour>();
                                // A door on the hit object or its parents, or any collider not
                                // named "Tile", counts as blocking the throw.
                                if ((doorBeh != null || doorBehInParent != null) || (hit.collider != null && !String.Equals(hit.collider.name, "Tile")))
                                {
                                    // A hit on the current player's own collider does not block
                                    // it.
                                    if (hit.collider == null || hit.collider.gameObject != _currPlayer.gameObject)
                                    {
                                        leftItem.gameObject.SetActive(false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a throw point the line check is skipped and the button stays
                            // as HasGrenade left it.
                            Log.Write("currPlayer.itemsPosition.grenadePosition == null", "color=red");
                        }
                    }
                }
                else
                {
                    leftItem.gameObject.SetActive(false);
                }
            }
            #endregion
            if (HasTeleport(_tile))
            {
                // Teleports accept only None or Tile holds, so tiles with an enemy always lose the
                // right button.
                if (new List<TileHold>() { TileHold.None, TileHold.Tile }.Contains(_tile._tileHold))
                {
                    if (_tile._tileHold == TileHold.Enemy && _tile.impassible)
                    {
                        rightItem.gameObject.SetActive(false);
                    }
                    else
                    {
                        // A tile linked to a door never gets the teleport button.
                        GameObject doorPnt = _tile.door;
                        if (doorPnt != null)
                        {
                            rightItem.gameObject.SetActive(false);
                        }
                        else
                        {
                            if (_currPlayer.itemsPosition.grenadePosition != null)
                            {
                                IngameObject _enemy = MapManager.instance.TileToIngameObject(_tile);

                                RaycastHit hit;
                                // Unlike the grenade check, this line runs from the player to the
                                // tile with no layer mask, and only a DoorTrigger hit hides the
                                // button.
                                if (Physics.Linecast(_currPlayer.itemsPosition.grenadePosition.position, _tile.transform.position, out hit))
                                {
                                    if (hit.transform.tag == "DoorTrigger")
                                    {
                                        rightItem.gameObject.SetActive(false);
                                    }
                                }
                            }
                            else
                            {
                                // Without a throw point the teleport button is hidden, where the
                                // grenade button is left on.
                                Log.Write("currPlayer.itemsPosition.grenadePosition == null", "color=red");
                                rightItem.gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    rightItem.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Turns the item canvas to face the camera; unlike the action point text it gets no 180-degree
    /// turn afterwards.
    /// </summary>
    public void UpdateActiveItemsUI()
    {
        if ((itemsCanvas != null) && (CameraManager.instance != null) && (CameraManager.instance.camera != null) && (CameraManager.instance.camera.transform != null))
        {
            itemsCanvas.LookAt(CameraManager.instance.camera.transform);
        }
    }
}
