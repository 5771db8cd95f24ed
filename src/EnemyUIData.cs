/*
 * Holds inspector-set references to one enemy row's widgets and exposes them read-only, so other
 * code can fill in the name, level, HP and glow. Outside code assigns PlayerBinding. Awake caches
 * the Animator and wires the row's button: a click flies the camera to the bound player, presses
 * its tile and records that tile as the camera's previous tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyUIData : MonoBehaviour {
    [SerializeField]
    Button button;
    [SerializeField]
    Image icon;
    [SerializeField]
    Text nameText;
    [SerializeField]
    Text hpText;
    [SerializeField]
    Text levelText;
    [SerializeField]
    Slider hpSlider;
    [SerializeField]
    Image glowImage;
    [SerializeField]
    Image levelImage;
    public Text HpText {
        get {
            return hpText;
        }
    }

    public Text NameText
    {
        get
        {
            return nameText;
        }
    }

    public Text LevelText
    {
        get
        {
            return levelText;
        }
    }

    public Image LevelImage
    {
        get
        {
            return levelImage;
        }
    }

    public Image Icon
    {
        get
        {
            return icon;
        }
    }

    public Slider HpSlider
    {
        get
        {
            return hpSlider;
        }
    }

    public Player PlayerBinding { get; set; }
    private Animator animator;

    public Animator Animator
    {
        get
        {
            return animator;
        }
    }

    public Image GlowImage
    {
        get
        {
            return glowImage;
        }
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
        // Listeners added from code are cleared first, so the handler below is the only one this
        // script adds.
        button.onClick.RemoveAllListeners();
        
        button.onClick.AddListener(() => {
            // Clicks are ignored while controls are blocked or before a player is bound. Any
            // current player allows the camera move, not only a user-controlled one.
            if (GameManager.blockControl || PlayerBinding == null) return;
            var pl = TurnManager.instance.GetCurrPlayer(); //camera slides only if there is a player whose turn it is now
            if (pl != null)
            {
                CameraToPositionModel cameraToPositionModel = new CameraToPositionModel(PlayerBinding.transform.position, null);
                MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPosition, cameraToPositionModel);

                //Check if clicked on tile under active panel
                if(ActivePanelController.instance != null) {
                    Tile clickedTile = MapManager.instance.IngameObjectToTile(PlayerBinding);
                    // The tile is pressed only when it differs from the active panel's tile.
                    if(clickedTile != null && ActivePanelController.instance.activeTile != clickedTile) {
                        clickedTile.Down(true, true);
                    }
                }
                MainContextView.DispatchStrangeEvent(EventGlobal.E_CheckParallelWorldActivation);

                Tile t = PlayerBinding.onTile;
                if (t != null)
                    CameraController.instance.SetPreviousTile(t);
            }
        });
    }
}
