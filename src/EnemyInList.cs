/*
 * Drives one entry of the player list. Start caches the entry's child widgets and the tracked
 * Player, and uses the AIPlayer avatar when one is set. Each frame, Update recolours the entry by
 * tag and redraws the segmented HP bar through UpdateBar. It also pulses a glow while TurnManager
 * reports this player as current. SelectThisEnemy handles a click by flying the camera to the
 * player and pressing its tile.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.impl;

public class EnemyInList : MonoBehaviour {
    public GameObject thisEnemy;
    Player playerThisEnemy;
    UnityEngine.Color32 enemyColor = new Color32(255, 0, 0, 255);
    UnityEngine.Color32 playerBackColor = new Color32(0, 180, 250, 190);
    UnityEngine.Color32 playerColor = new Color32(0, 255, 255, 255);
    Image background, avatar;

    //glow effect
    public Image selectedGlow;
    /// <summary>
    /// needAnimate is true while the glow is shown for the current turn; selectedAnimationHide
    /// chooses whether alpha is falling (true) or rising.
    /// </summary>
    bool needAnimate, selectedAnimationHide;
    Color curColor;
    /// <summary>
    /// With shiningTime 2, Start sets shiningSpeed to 0.5 alpha per second, so one sweep between
    /// 0.1 and 0.5 takes about 0.8 seconds.
    /// </summary>
    const float shiningTime = 2f;
    float shiningSpeed = 1f;
    float minSelectedAlpha = 0.1f;
    float maxSelectedAlpha = 0.5f;

    Text hpText;
    GameObject hpBarGameObject;

    void Start () 
    {
        // Without a target nothing is cached, playerThisEnemy stays null and Update returns at
        // once every frame.
        if (thisEnemy == null) return;

        hpText = transform.FindChild("HPtext").GetComponent<Text>();
        hpBarGameObject = transform.FindChild("Mask").FindChild("HPBar").gameObject;
        playerThisEnemy = thisEnemy.GetComponent<Player>();

        //setup selected glow color
        if (selectedGlow != null)
        {
            // The glow starts hidden; Update shows it only when this player's turn begins.
            selectedGlow.gameObject.SetActive(false);
            curColor = selectedGlow.color;
            curColor.a = minSelectedAlpha;
            shiningSpeed = 1f / shiningTime;
        }

        background = transform.GetChild(0).GetComponent<Image>();
        avatar = transform.FindChild("Mask").FindChild("AvatarImage").GetComponent<Image>();

        if (thisEnemy.GetComponent<AIPlayer>() != null)
        {
            if (thisEnemy.GetComponent<AIPlayer>().avatar != null)
            {
                transform.FindChild("Mask").FindChild("AvatarImage").GetComponent<Image>().sprite = thisEnemy.GetComponent<AIPlayer>().avatar;
            }
        }
    }

    void Update () 
    {
        if (thisEnemy == null || playerThisEnemy == null) return;

        var maxhp = playerThisEnemy.resultParams.MaxHP;
        var hp = playerThisEnemy.resultParams.HP;

        // Colours are reapplied every frame: the Player tag gets the blue pair, any other tag gets
        // red on both images.
        if (thisEnemy.tag == "Player") {
            background.color = playerBackColor;
            avatar.color = playerColor;
        } else {
            background.color = enemyColor;
            avatar.color = enemyColor;
        }

        UpdateBar(hpBarGameObject, hp, maxhp);

        if(playerThisEnemy != null && TurnManager.instance != null) {
            if(TurnManager.instance.GetCurrPlayer() == playerThisEnemy) {
                // This runs once per turn start, because needAnimate blocks a reset on later
                // frames. The glow starts on a black tint at minimum alpha and rises first.
                if(!needAnimate && selectedGlow != null) {
                    curColor = UnityEngine.Color.black;
                    curColor.a = minSelectedAlpha;
                    selectedGlow.color = curColor;
                    needAnimate = true;
                    selectedAnimationHide = false;
                    selectedGlow.gameObject.SetActive(true);
                }
            } else {
                // When the turn passes on, needAnimate is cleared and the glow is reset to minimum
                // alpha and hidden.
                if(needAnimate) {
                    needAnimate = false;
                    selectedGlow.gameObject.SetActive(false);
                    curColor = UnityEngine.Color.black;
                    curColor.a = minSelectedAlpha;
                    selectedGlow.color = curColor;
                }
            }
            //animation
            if(needAnimate && selectedGlow != null) {
                // Alpha ping-pongs: it moves by shiningSpeed times frame time until it passes a
                // bound, then flips direction on the next frame, so it can overshoot 0.1 or 0.5 by
                // one step.
                if(selectedAnimationHide) {
                    if(curColor.a > minSelectedAlpha) {
                        curColor.a -= shiningSpeed * Time.deltaTime;
                    } else {
                        selectedAnimationHide = false;
                    }
                } else {
                    if(curColor.a < maxSelectedAlpha) {
                        curColor.a += shiningSpeed * Time.deltaTime;
                    } else {
                        selectedAnimationHide = true;
                    }
                }
                selectedGlow.color = curColor;
            }
        }
    }

    /// <summary>
    /// Acts only when controls are not blocked, the current player has a UserPlayer component and
    /// the main player's action buffer is empty.
    /// </summary>
    public void SelectThisEnemy() {
        if (GameManager.blockControl) return;
        if (thisEnemy == null) return;
        if (TurnManager.instance.GetCurrPlayer() != null && TurnManager.instance.GetCurrPlayer().GetComponent<UserPlayer>() != null && TurnManager.instance.GetMainPlayer().GetComponent<Player>().actionsManager.actionsBuffer.Count == 0) {
            Log.Write("START CLICK");
            CameraToPositionModel cameraToPositionModel = new CameraToPositionModel(thisEnemy.transform.position, null);
            MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPosition, cameraToPositionModel);

            //Check if clicked on tile under active panel
            if(ActivePanelController.instance != null) {
                Tile clickedTile = MapManager.instance.IngameObjectToTile(thisEnemy.GetComponent<Player>());
                // A tile press is simulated only when the player's tile differs from the active
                // panel's tile.
                if(clickedTile != null && ActivePanelController.instance.activeTile != clickedTile) {
                    clickedTile.Down(true, true);
                }
            }
            MainContextView.DispatchStrangeEvent(EventGlobal.E_CheckParallelWorldActivation);

            Tile t = thisEnemy.GetComponent<Player>().onTile;
            if (t != null)
                CameraController.instance.SetPreviousTile(t);
        }
    }

    /// <summary>
    /// Lights segment children 0 through n, where n = (int)((current - 1) / max * 10). For example,
    /// 35/100 gives 3.4, so four segments light, and 100/100 gives 9, so ten light.
    /// </summary>
    void UpdateBar(GameObject bar, int current, int max) {
        int n = (int)(((current - 1f) / max) * 10);
        hpText.text = current + "/" + max;
        for (int i = 0; i < bar.transform.childCount; i++) {
            if (i <= n) bar.transform.GetChild(i).gameObject.SetActive(true);
            else bar.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
