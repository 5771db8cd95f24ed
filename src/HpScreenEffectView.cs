/*
 * Drives a screen-damage overlay: glass images are revealed one at a time, a red panel can be
 * enabled, and an Animator fades the whole object in and out. glassIndex records the last revealed
 * glass (-1 for none), so GetData and SetData can save and restore the overlay. FadeHide stores a
 * callback that AnimationEvent, fired from the fade animation, runs before deactivating the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpScreenEffectView : BaseView {

    public static HpScreenEffectView instance = null;

	[SerializeField] private Image[] glassArr;
    [SerializeField] private Image redPanel;

    private Animator animator;

    private System.Action fadeHideCllback;

    /// <summary>
    /// A value of -1 means no glass is shown; NextGlass raises it by one.
    /// </summary>
    private int glassIndex = -1;

	private void Awake()
	{
        instance = this;
        animator = GetComponent<Animator>();
    }

	public void LoadView() {
	}

	public void RemoveView () {
		Log.Write("Remove CameraView");
	}

    public void NextGlass()
    {
        // From -1, the first call shows glassArr[0]; once the last index is reached, further calls
        // do nothing.
        if (glassIndex + 1 >= 0 && glassIndex + 1 < glassArr.Length)
        {
            glassIndex++;
            if (glassArr[glassIndex] != null)
            {
                glassArr[glassIndex].enabled = true;
            }
        }
    }

    /// <summary>
    /// Leaves glassIndex as it is.
    /// </summary>
    public void HideAllGlass()
    {
        for (int i = 0; i < glassArr.Length; i++)
        {
            if (glassArr[i] != null)
            {
                glassArr[i].enabled = false;
            }
        }
    }

    public void ShowGlass(int index)
    {
        if (index >= 0 && index < glassArr.Length)
        {
            if (glassArr[index] != null)
            {
                glassArr[index].enabled = true;
            }
        }
    }

    public void RedEnable()
    {
        if (redPanel != null)
        {
            redPanel.enabled = true;
        }
    }

    #region Save
    public struct HpScreenEffectData
    {
        public int glassIndex;
        public bool redEnable;
        public bool active;
    }

    public HpScreenEffectData GetData()
    {
        HpScreenEffectData data = new HpScreenEffectData();
        data.glassIndex = glassIndex;
        data.redEnable = redPanel.enabled;
        data.active = this.gameObject.activeSelf;

        return data;
    }

    public void SetData(HpScreenEffectData data)
    {
        // Shows glasses 0 through glassIndex, so 2 shows three of them; -1 skips the loop and
        // hides all.
        for (int i = 0; i <= data.glassIndex; i++)
        {
            ShowGlass(i);
        }

        if(data.glassIndex == -1)
        {
            HideAllGlass();
        }
        glassIndex = data.glassIndex;

        redPanel.enabled = data.redEnable;
        data.active = this.gameObject.activeSelf;
    }
    #endregion

    #region AnimationEvent

    public void FadeShow()
    {
        animator.SetBool("FadeShow", true);
        animator.SetBool("FadeHide", false);
    }

    public void FadeHide(System.Action hideCallBack = null)
    {
        animator.SetBool("FadeShow", false);
        animator.SetBool("FadeHide", true);

        fadeHideCllback = hideCallBack;
    }

    /// <summary>
    /// If FadeHide was requested, runs its callback and deactivates the object; both flags are then
    /// cleared so the next fade starts clean.
    /// </summary>
    public void AnimationEvent()
    {
        if (animator.GetBool("FadeHide"))
        {
            if (fadeHideCllback != null)
            {
                fadeHideCllback();
            }

            this.gameObject.SetActive(false);
        }

        animator.SetBool("FadeShow", false);
        animator.SetBool("FadeHide", false);
    }
    #endregion
}
