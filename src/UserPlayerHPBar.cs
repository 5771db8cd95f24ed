/*
 * Drives a player status panel. Each frame it finds the player to show, redraws the health and
 * shield texts and segment bars only when one of four values changes, writes action points, and
 * pulses a glow while that player holds the turn. UpdateBar turns a value into the index of the
 * highest lit segment. It then either sets segments directly or hands the change to AnimateBar,
 * which staggers per-segment fly-out or fly-in coroutines. A button click runs DoubleClick, which
 * acts on the current player's tile and raises a static event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UserPlayerHPBar : MonoBehaviour {
    public delegate void OnDoubleClick();

    public static event OnDoubleClick onDoubleClick;

    /// <summary>
    /// USER tracks the main player and shows the avatar from the character build. HELPER tracks an
    /// allied non-main player and always shows the fixed stormtrooper avatar.
    /// </summary>
    public enum UserorHelper
    {
        USER,
        HELPER
    }

    public UserorHelper _userOrHelper;

    public Text actionPointText;
    public Text HP;
    public Text ShieldHP;

    public Image Avatar;
    public Image selectedGlow;

    public GameObject HP_bar;
    public GameObject ShieldHP_bar;

    public Color hpBarUsualColor;
    public Color hpBarAddingColor;
    public Color hpbarLosingColor;

    /// <summary>
    /// Last values written to the panel. Update compares all four with the player each frame and
    /// redraws only on a difference. They start at 0, so a player whose four values are all zero on
    /// the first frame leaves texts and bars untouched.
    /// </summary>
    int previousHP;
    int previousMaxHP;
    int previousShieldHP;
    int previousShieldMaxHP;

    public Player mainPlayer;
    public GameObject thisPlayer;
    bool one_click = false;
    float timer_for_double_click;
    float delay = 0.4f;

    /// <summary>
    /// Index of the highest lit segment last drawn for each bar, or -1 when nothing is drawn yet or
    /// the value fell to zero. While it is -1, UpdateBar sets segments directly instead of
    /// animating.
    /// </summary>
    int _lastHp = -1;
    int _lastShieldHp = -1;

    /// <summary>
    /// Start recomputes shiningSpeed as 1 / shiningTime = 0.5 alpha per second. Moving between 0.1
    /// and 0.5 alpha therefore takes about 0.8 s each way.
    /// </summary>
    float shiningTime = 2f;
    float shiningSpeed = 1f;
    float minSelectedAlpha = 0.1f;
    float maxSelectedAlpha = 0.5f;
    /// <summary>
    /// needAnimate is true while the glow shows for the tracked player's turn.
    /// selectedAnimationHide chooses fading down over fading up.
    /// </summary>
    bool needAnimate = false;
    bool selectedAnimationHide;
    Color curColor;

    // Use this for initialization
    void Start () {
        if (selectedGlow != null)
        {
            selectedGlow.gameObject.SetActive(false);
            curColor = selectedGlow.color;
            curColor.a = minSelectedAlpha;
            shiningSpeed = 1f / shiningTime;
        }
            

        previousHP = 0;
        previousMaxHP = 0;
        previousShieldHP = 0;
        previousShieldMaxHP = 0;

        if (_userOrHelper == UserorHelper.USER)
            Avatar.sprite = Resources.Load<Sprite>("Textures/UI/Avatars/characters_avatars/" + CharacterAvatar.Get(CharacterBuildModel.instance));
        else
            Avatar.sprite = Resources.Load<Sprite>("Textures/UI/Avatars/characters_avatars/avatar_stormtrooper_man");
    }
	
	// Update is called once per frame
	void Update () {
        // The tracked player is resolved lazily because the turn manager may not have a main
        // player yet. Until it does, the whole frame is skipped.
        if (mainPlayer == null)
        {
            if (TurnManager.instance.GetMainPlayer() == null) return;
            if (_userOrHelper == UserorHelper.USER)
            {
                mainPlayer = TurnManager.instance.GetMainPlayer().GetComponent<Player>();
            }
            else
            {
                // The last non-main player in the list that is not tagged Enemy wins. With no such
                // ally the panel hides itself for good.
                foreach (Player e in TurnManager.instance.GetPlayersList())
                {
                    if (e != TurnManager.instance.GetMainPlayer().GetComponent<Player>() && e.gameObject.tag != "Enemy")
                    {
                        mainPlayer = e;
                    }
                }
                if (mainPlayer == null)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
        }
        if (previousHP != mainPlayer.resultParams.HP
            || previousMaxHP != mainPlayer.resultParams.MaxHP
            || previousShieldHP != mainPlayer.resultParams.shieldHP
            || previousShieldMaxHP != mainPlayer.resultParams.shieldMaxHP)
        {
            previousHP = mainPlayer.resultParams.HP;
            previousMaxHP = mainPlayer.resultParams.MaxHP;
            previousShieldHP = mainPlayer.resultParams.shieldHP;
            previousShieldMaxHP = mainPlayer.resultParams.shieldMaxHP;

            HP.text = previousHP.ToString() + "/" + previousMaxHP.ToString();
            // true routes the change through the health marker _lastHp, and false through
            // _lastShieldHp.
            UpdateBar(HP_bar, previousHP, previousMaxHP, true);

            ShieldHP.text = previousShieldHP.ToString() + "/" + previousShieldMaxHP.ToString();
            UpdateBar(ShieldHP_bar, previousShieldHP, previousShieldMaxHP, false);
        }

        // Action points are rewritten every frame, not only when health or shield change.
        actionPointText.text = mainPlayer.actionPoints.ToString();
        try
        {
        try {
			if (thisPlayer == null) {
				thisPlayer = TurnManager.instance.GetMainPlayer ();
			}  
			if (one_click && (Time.time - timer_for_double_click > delay)) {
				one_click = false; 

			} 
		}
		catch (System.NullReferenceException e) {
			
		}
        }
        catch(MissingReferenceException e)
        {
            
        }

        if (mainPlayer != null && TurnManager.instance != null)
        {
            // The glow switches on once per turn, in cyan at minimum alpha and starting to rise.
            // When another player takes the turn it is hidden and the flag cleared, so the next
            // turn restarts from minimum.
            if (TurnManager.instance.GetCurrPlayer() == mainPlayer)
            {
                if (needAnimate == false)
                {
                    curColor = Color.cyan;
                    curColor.a = minSelectedAlpha;
                    selectedGlow.color = curColor;
                    needAnimate = true;
                    selectedAnimationHide = false;

                    selectedGlow.gameObject.SetActive(true);
                }
            } else if (needAnimate == true)
            {
                selectedGlow.gameObject.SetActive(false);
                needAnimate = false;
            }
        }

        if (needAnimate == true && selectedGlow != null)
        {
            // animation hide/show
            if (selectedAnimationHide)
            {
                // Alpha can pass a limit by one frame's step before the direction flips, e.g. 0.49
                // + 0.5 * 0.033 ≈ 0.507.
                if (curColor.a > minSelectedAlpha)
                {
                    curColor.a -= shiningSpeed*Time.deltaTime;
                }
                else
                {
                    selectedAnimationHide = false;
                }
            }
            else
            {
                if (curColor.a < maxSelectedAlpha)
                {
                    curColor.a += shiningSpeed * Time.deltaTime;
                }
                else
                {
                    selectedAnimationHide = true;
                }
            }

            selectedGlow.color = curColor;
        }
    }

    #region AnimateChangingHP
    /// <summary>
    /// Tints the segment with the losing colour, then over 0.3 s moves it by (-250, -50) from its
    /// slot while growing it to twice its size, and finally hides it.
    /// </summary>
    private IEnumerator AnimateBarLosing(Transform _bar, Vector2 _pos)
    {
        float _endSize = 2;
        float _animationTime = 0.3f;

        float _xOffset = -250;
        float _yOffset = -50;

        float _animationSpeed = 1 / _animationTime;
        float _lerpCoef = 0;

        Image _img = _bar.GetComponent<Image>();

        if (_img != null)
            _img.color = hpbarLosingColor;

        RectTransform _rect = _bar.GetComponent<RectTransform>();
        Vector2 _endPos = _rect.anchoredPosition + new Vector2(_xOffset, _yOffset);

        // _lerpCoef may pass 1 on the last frame. Vector2.Lerp and Vector3.Lerp clamp it, and the
        // lines after the loop snap to exact values anyway.
        while (_lerpCoef < 1)
        {
            _lerpCoef += Time.deltaTime * _animationSpeed;
            _rect.anchoredPosition = Vector2.Lerp(_pos, _endPos, _lerpCoef);
            _bar.localScale = Vector3.Lerp(Vector3.one, Vector3.one * _endSize, _lerpCoef);

            yield return new WaitForEndOfFrame();
        }

        if (_img != null)
            _img.color = hpBarUsualColor;

        // Scale and position are restored before hiding, so the slots AnimateBar records on a
        // later call are the segment's real places.
        _bar.localScale = Vector3.one;
        _rect.anchoredPosition = _pos;
        _bar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the segment at three times its size, offset by (300, 200) from its current position,
    /// then over 0.4 s shrinks it to unit size and settles it into its slot.
    /// </summary>
    private IEnumerator AnimateBarGaining(Transform _bar, Vector2 _pos)
    {
        float _startSize = 3;
        float _animationTime = 0.4f;

        float _xOffset = 300;
        float _yOffset = 200;

        float _animationSpeed = 1 / _animationTime;
        float _lerpCoef = 0;

        Image _img = _bar.GetComponent<Image>();
        RectTransform _rect = _bar.GetComponent<RectTransform>();
        Vector2 _startPos = _rect.anchoredPosition + new Vector2(_xOffset, _yOffset);

        _bar.gameObject.SetActive(true);

        while (_lerpCoef < 1)
        {
            _lerpCoef += Time.deltaTime * _animationSpeed;
            _rect.anchoredPosition = Vector2.Lerp(_startPos, _pos, _lerpCoef);
            _bar.localScale = Vector3.Lerp(Vector3.one*_startSize, Vector3.one, _lerpCoef);

            yield return new WaitForEndOfFrame();
        }

        _bar.localScale = Vector3.one;
        _rect.anchoredPosition = _pos;
        _bar.gameObject.SetActive(true);
    }

    /// <summary>
    /// Animates a bar from one highest-lit index to another by starting one fly coroutine per
    /// segment that changes, 0.05 s apart, then recolours the first three segments.
    /// </summary>
    private IEnumerator AnimateBar(GameObject bar, int _lastHP, int _currentHP)
    {
        float _animationDelta = 0.05f;
        // Slots are captured before any segment starts moving, so each flying segment is returned
        // to its own place.
        List<Vector2> _localPositions = new List<Vector2>();

        for (int i = 0; i < bar.transform.childCount; i++)
        {
            _localPositions.Add(bar.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition);
        }

        // On a drop from 7 to 4, children 5, 6 and 7 fly out in that order. Equal indices start
        // nothing.
        if (_lastHP >= _currentHP)
        {
            for (int i = 0; i < bar.transform.childCount; i++)
            {
                if (i <= _currentHP) continue;

                if (i > _currentHP && i <= _lastHP)
                {
                    StartCoroutine(AnimateBarLosing(bar.transform.GetChild(i), _localPositions[i]));
                    yield return new WaitForSeconds(_animationDelta);
                }
            }
        }
        else
        {
            // On a rise from 2 to 6, children 3 to 6 fly in, each 0.05 s after the one before.
            for (int i = 0; i < bar.transform.childCount; i++)
            {
                if (i < _lastHP) continue;

                if (i <= _currentHP && i > _lastHP)
                {
                    StartCoroutine(AnimateBarGaining(bar.transform.GetChild(i), _localPositions[i]));
                    yield return new WaitForSeconds(_animationDelta);
                }
            }
        }

        // Runs after the staggered starts, so it reapplies the colour UpdateBar already set once
        // the loop ends.
        if (_currentHP < 3)
            for (int i = 0; i < 3; i++)
                bar.transform.GetChild(i).GetComponent<Image>().color = hpbarLosingColor;
        else
            for (int i = 0; i < 3; i++)
                bar.transform.GetChild(i).GetComponent<Image>().color = hpBarUsualColor;
    }

    private void UpdateBar(GameObject bar, int current, int max, bool _hpBar)
    {
        // cnt is the index of the highest segment to light. For example, 50 of 100 gives (49 /
        // 100) * 10 = 4.9, so 4 and five segments. 100 of 100 gives 9, so ten segments, and 1 of
        // 100 gives index 0 alone.
        int cnt = 0;
        if (max == 0 || current == 0)
            cnt = 0;
        else
            cnt = (int)((1.0f*current-1) / max * 10);
        
        if (_hpBar)
        {
            if (_lastHp != cnt)
            {
                // A first draw at zero hides every segment and leaves the marker at -1.
                if (_lastHp == -1 && current == 0)
                {
                    for (int i = 0; i < bar.transform.childCount; i++)
                        bar.transform.GetChild(i).gameObject.SetActive(false);
                }
                else if (_lastHp == -1)
                {
                    // A first draw skips animation and lights children 0 to cnt directly.
                    for (int i = 0; i < bar.transform.childCount; i++)
                    {
                        bar.transform.GetChild(i).gameObject.SetActive(false);
                        if (i <= cnt)
                            bar.transform.GetChild(i).gameObject.SetActive(true);
                    }
                    _lastHp = cnt;
                }
                else
                {
                    // The marker moves to the target at once, so a change on the next frame
                    // animates from this target even while the earlier coroutine is still running.
                    StartCoroutine(AnimateBar(bar, _lastHp, cnt));
                    _lastHp = cnt;
                }
                    
            }
        } else
        {
            // Same steps as the health branch, kept on the separate _lastShieldHp marker.
            if (_lastShieldHp != cnt)
            {
                if (_lastShieldHp == -1 && current == 0)
                {
                    for (int i = 0; i < bar.transform.childCount; i++)
                        bar.transform.GetChild(i).gameObject.SetActive(false);
                }
                else if (_lastShieldHp == -1)
                {
                    for (int i = 0; i < bar.transform.childCount; i++)
                    {
                        bar.transform.GetChild(i).gameObject.SetActive(false);
                        if (i <= cnt)
                            bar.transform.GetChild(i).gameObject.SetActive(true);
                    }
                    _lastShieldHp = cnt;
                }
                else
                {
                    StartCoroutine(AnimateBar(bar, _lastShieldHp, cnt));
                    _lastShieldHp = cnt;
                }
                    
            }
        }

        // The first three segments take the losing colour while cnt is below 3. With a maximum of
        // 100, 30 gives 29 / 100 * 10 = 2.9, so 2 (losing colour), and 31 gives 3 (usual colour).
        // The bar needs at least three children.
        if (cnt < 3)
            for (int i = 0; i < 3; i++)
                bar.transform.GetChild(i).GetComponent<Image>().color = hpbarLosingColor;
        else
            for (int i = 0; i < 3; i++)
                bar.transform.GetChild(i).GetComponent<Image>().color = hpBarUsualColor;

        // Zero health still leaves index 0, so all segments are hidden explicitly. The marker of
        // the bar being drawn is checked and reset to -1, so the next nonzero value redraws directly.
        if (current == 0 && (_hpBar ? _lastHp : _lastShieldHp) != -1)
        {
            for (int i = 0; i < bar.transform.childCount; i++)
            {
                bar.transform.GetChild(i).gameObject.SetActive(false);                
            }
            if (_hpBar)
                _lastHp = -1;
            else
                _lastShieldHp = -1;
        }
    }
    #endregion

    /// <summary>
    /// Runs only during a user player's turn whose action buffer is empty. When an
    /// ActivePanelController exists it may clear the camera's clicked tile, and otherwise it
    /// presses the current player's tile directly.
    /// </summary>
    public void DoubleClick()
    {
        SFXManager.PlaySFX("UIpressNeutral");
        if (TurnManager.instance.GetCurrPlayer().GetComponent<UserPlayer>() != null && TurnManager.instance.GetCurrPlayer().actionsManager.actionsBuffer.Count == 0)
        {
            if (ActivePanelController.instance != null)
            {
                Tile _centeredTile = MapManager.instance.IngameObjectToTile(TurnManager.instance.GetCurrPlayer());
                // The clicked tile is cleared only when the player's tile differs from the active
                // tile both by reference and by grid position, and a camera controller exists.
                if(_centeredTile != null && 
                    ActivePanelController.instance.activeTile != _centeredTile &&
                    ActivePanelController.instance.activeTile.gridPosition != _centeredTile.gridPosition &&
                    CameraController.instance != null)
                {
                    CameraController.instance.ClearClickedTile(_centeredTile);
                }
            }
            else
            {
                MapManager.instance.IngameObjectToTile(TurnManager.instance.GetCurrPlayer()).Down(true, true);
            }
            MainContextView.DispatchStrangeEvent(EventGlobal.E_CheckParallelWorldActivation);

            // This onDoubleClick belongs to UserPlayerHPBar alone. Subscribers to
            // UserPlayerAvatar's event of the same name are not called here.
            if (onDoubleClick != null)
                onDoubleClick();
        }
    }

    public void AddListener()
    {
        // Each call adds another listener, so calling it twice makes one click run DoubleClick
        // twice.
        gameObject.GetComponent<Button>().onClick.AddListener(() => { DoubleClick(); });
    }

    public void RemoveListener()
    {
        // Removes every listener added at runtime to this button, including any added outside
        // AddListener.
        gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
    }
}
