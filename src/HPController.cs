/*
 * Animates a health ring over a character. Update spins the input and output images in opposite
 * directions and pulses the selection image's alpha between two limits. UpdateSector sets the
 * ring's fill from health in tenths. SetSelected shows or hides the selection image and picks its
 * colour from the parent Player, after which Update changes only its alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPController : MonoBehaviour
{
    public Image sprite;
    public Image input;
    public Image output;
    public Image selected;
    public int hole = 1;
    public int countOfLife;


    /// <summary>
    /// Sets the alpha range of the selection pulse, and Awake also gives both selection colours the
    /// upper value.
    /// </summary>
    private float maxSelectedAlpha = 0.55f;
    private float minSelectedAlpha = 0.15f;

    private Color enemySelectedColor = new Color(0.86f, 0.063f, 0.063f, 0.55f);
    private Color allySelectedColor = Color.cyan;
    private float selectedColorChangeTime = 2f;
    private bool selectedColorHiding = false;

    /// <summary>
    /// Alpha change per second, set in Awake to 1/selectedColorChangeTime = 0.5, so one pass
    /// between 0.15 and 0.55 takes about 0.8 seconds.
    /// </summary>
    private float _colorChangeSpeed = 1f;

    Color col;

    private float RotateAngle;

    private void Awake()
    {
        allySelectedColor.a = maxSelectedAlpha;
        enemySelectedColor.a = maxSelectedAlpha;
        _colorChangeSpeed = 1 / selectedColorChangeTime;
        col = selected.color;
        // A sortingOrder of -2 draws this canvas before canvases with higher orders in the same
        // sorting layer.
        GetComponent<Canvas>().sortingOrder = -2;
        SetSelected(false);
    }

    private System.Collections.Generic.List<Image> images = new System.Collections.Generic.List<Image>();

    void Update()
    {
        if (input != null)
        {
            input.transform.Rotate(new Vector3(0,0,30 * Time.deltaTime));
        }
        if (output != null)
        {
            output.transform.Rotate(new Vector3(0, 0, -60 * Time.deltaTime));
        }
        // Reads the live colour each frame, so a colour set by CheckForSelectedColor keeps its hue
        // while only the alpha changes. The last step can pass a limit by one frame's change
        // before the direction flips.
        col = selected.color;
        if (selectedColorHiding)
        {
            if (col.a > minSelectedAlpha)
            {
                col.a -= _colorChangeSpeed * Time.deltaTime;
                selected.color = col;
            }
            else
            {
                selectedColorHiding = false;   
            }
        }
        else
        {
            if (col.a < maxSelectedAlpha)
            {
                col.a += _colorChangeSpeed * Time.deltaTime;
                selected.color = col;
            }
            else
            {
                selectedColorHiding = true;
            }
        }
    }


    public void SetColor(float hp, int maxHP)
    {
    }

    public void UpdateSector(float hp, int maxHP)
    {
        // Rounds health up to tenths of the ring. For example, hp 43 with maxHP 100 gives
        // ceil(43/10)=5, so 180/360=0.5. A maxHP of zero divides by zero.
        sprite.fillAmount = (36f*Mathf.Ceil(hp / (maxHP / 10f)))/360f;
    }

    public void SetSelected(bool state)
    {
        if (selected!=null)
        {
            selected.gameObject.SetActive(state);
            CheckForSelectedColor();
        }
    }

    /// <summary>
    /// The PvP colour wins when networking is on and the Player has a build model. Because the
    /// nested if has no braces, networking without a build model falls through to the tag check: an
    /// enemy-tagged player not under control gets red and everything else gets cyan. With no Player
    /// parent the colour is left unchanged.
    /// </summary>
    public void CheckForSelectedColor()
    {
        Player p = gameObject.GetComponentInParent<Player>();
        if (p != null)
        {
            if (NetworkingDataCacheModel.instance.isNetworking)
            if (p.characterBuildModel != null)
            {
                selected.color = p.characterBuildModel.colorPvp;
                return;
            }
            if (p.tag == "Enemy" && !p.isUnderControl)
            {
                selected.color = enemySelectedColor;
            }
            else
            {
                selected.color = allySelectedColor;
            }
        }
    }
}
