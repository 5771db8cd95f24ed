/*
 * Runs an options screen whose tabs, sliders and toggle stage graphics, volume and joystick
 * settings before they are written to GlobalData. OnEnable rebinds every button, opens the Graphic
 * tab and loads the sliders from GlobalData. The ChangeSlider methods convert control positions
 * into private pending fields. Save runs all of them, copies the fields into GlobalData, and then
 * a coroutine shows ApplyingPanel briefly before calling GlobalData.SaveQualityandSoundSetting.
 * SetDefaulSettings only moves the controls, so defaults reach GlobalData only through a later
 * Save.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using UnityEngine.UI;

public class OptionsUIManager : MonoBehaviour
{
    public GameObject ApplyingPanel;
    public Button ButtonSave;
    public Button ButtonExit;
    public Button ButtonCredits;
    public Button ButtonDefault;

    public GameObject GameSettingInset;

    public Button GameSettingInsetButton;

    public GameObject GraphicInset;

    public Button GraphicInsetButton;

    public Button SoundInsetButton;

    public Button LanguageInsetButton;

    public Sprite ActiveButton;

    public Sprite DeactiveButton;

    public GameObject SoundInset;

    public GameObject LanguageInset;

    public Slider SliderTexture;

    public Slider SliderAnisotropic;

    public Slider SliderAliasing;


    public Slider SliderSound;

    public Slider SliderMusic;

    public Toggle ToggleJoystic;

    /// <summary>
    /// Pending texture value, stored inverted from the slider position; for example, slider 0
    /// becomes 3. GlobalData receives it only in Save.
    /// </summary>
    private int textureQuality;

    private AnisotropicFiltering anisotripic;

    /// <summary>
    /// Pending sample count, always 2, 4 or 8 once ChangeSliderAliasing has matched a slider
    /// position.
    /// </summary>
    private int aliasing;

    private float sound;

    private float music;

    private bool joystic;
    /// <summary>
    /// The Sound slider drives the exposed "Volume" parameter on both soundMixer and footMixer. The
    /// Music slider drives musicMixer alone.
    /// </summary>
    [SerializeField]
    [Header("AudioMixer:")]
    AudioMixer soundMixer;
    [SerializeField]
    AudioMixer musicMixer;
    [SerializeField]
    AudioMixer footMixer;
    /// <summary>
    /// Tab currently shown. ChangeOptionState reads it to find the inset to hide before overwriting
    /// it.
    /// </summary>
    private OptionState _optionState;

    private void OnEnable()
    {
        // Lets the parent canvas take clicks while options are open. OnDisable turns this back
        // off, except in StartScene.
        transform.parent.GetComponent<GraphicRaycaster>().enabled = true;
    
        // Each listener is cleared before it is added, so enabling the screen again does not stack
        // handlers that would fire once per past enable.
        ButtonExit.onClick.RemoveAllListeners();
        ButtonExit.onClick.AddListener(() =>
                        {
                // Exit goes back to whichever screen opened the options. From GamePlay it closes
                // the screen and resets the menu button state instead of switching screens.
                switch (UIManager._optionParent)
                {
                case UIManager.OptionParent.GameManu:
                    UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.GameMenu);
                    break;
                case UIManager.OptionParent.ManeMenu:
                    UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.mainMenu);
                    break;
                case UIManager.OptionParent.GamePlay:
                    UIManager.instance.CloseScr (this.gameObject,true);
                            MenuView.instance.ChangeMenuButton(MenuView.MenuState.None);
                    break;
                }
            });
        ButtonSave.onClick.RemoveAllListeners();
        ButtonSave.onClick.AddListener (() => {Save();});
        ButtonCredits.onClick.RemoveAllListeners();
        ButtonCredits.onClick.AddListener(() => { UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.credits); });
        ButtonDefault.onClick.RemoveAllListeners();
        ButtonDefault.onClick.AddListener(() => { SetDefaulSettings(); });
        GameSettingInsetButton.onClick.RemoveAllListeners();
        GameSettingInsetButton.onClick.AddListener(() => {
            ChangeOptionState(OptionState.Game);
        });
        GraphicInsetButton.onClick.RemoveAllListeners();
        GraphicInsetButton.onClick.AddListener(() => {
            ChangeOptionState(OptionState.Graphic);
        });
        SoundInsetButton.onClick.RemoveAllListeners();
        SoundInsetButton.onClick.AddListener(() => {
            ChangeOptionState(OptionState.Sound);
        });
        LanguageInsetButton.onClick.RemoveAllListeners();
        LanguageInsetButton.onClick.AddListener(() => {
            ChangeOptionState(OptionState.Language);
        });
        // Every opening starts on the Graphic tab. Reloading from GlobalData discards slider moves
        // that were never saved.
        ChangeOptionState(OptionState.Graphic);
        SetSlidersInQualityState();
    }
    private void OnDisable()
    {
        if(Application.loadedLevelName!="StartScene")
            transform.parent.GetComponent<GraphicRaycaster>().enabled = false;
    }
    public void ChangeOptionState(OptionState setState)
    {
        // Holds the button of the tab being left. Below, it receives the DeactiveButton sprite.
        GameObject activeButtonObj=null;
        switch (_optionState)
        {
            case OptionState.Game:
                activeButtonObj = GameSettingInsetButton.gameObject;
                GameSettingInset.SetActive(false);
                break;
            case OptionState.Graphic:
                activeButtonObj = GraphicInsetButton.gameObject;
                GraphicInset.SetActive(false);
                break;
            case OptionState.Language:
                activeButtonObj = LanguageInsetButton.gameObject;
                LanguageInset.SetActive(false);
                break;
            case OptionState.Sound:
                SoundInset.SetActive(false);
                activeButtonObj = SoundInsetButton.gameObject;
                break;
        }
        // Holds the button of the tab being entered. Below, it receives the ActiveButton sprite.
        GameObject deActiveButtonObj=null;
        switch (setState)
        {
            case OptionState.Game:
                deActiveButtonObj = GameSettingInsetButton.gameObject;
                GameSettingInset.SetActive(true);
                break;
            case OptionState.Graphic:
                deActiveButtonObj = GraphicInsetButton.gameObject;
                GraphicInset.SetActive(true);
                break;
            case OptionState.Language:
                deActiveButtonObj = LanguageInsetButton.gameObject;
                LanguageInset.SetActive(true);
                break;
            case OptionState.Sound:
                deActiveButtonObj = SoundInsetButton.gameObject;
                SoundInset.SetActive(true);
                break;
        }

        // Setting the sprites after both switches handles reselecting the current tab. If Graphic
        // is chosen while Graphic is shown, the inset is hidden and then shown again, and the
        // button ends with ActiveButton because that assignment runs last.
        if (activeButtonObj != null)
        {
            activeButtonObj.GetComponent<Image>().sprite = DeactiveButton;
        }
        if (deActiveButtonObj != null)
        {
            deActiveButtonObj.GetComponent<Image>().sprite = ActiveButton;
        }
        _optionState=setState;
    }
    public void ChangeSliderTexture()
    {
        // The cast truncates, so 1.7 becomes 1, which gives textureQuality 2. A position outside 0
        // to 3 leaves the previous value in place.
        switch ((int)SliderTexture.value)
        {
            case 0:
                textureQuality = 3;
                break;
            case 1:
                textureQuality = 2;
                break;
            case 2:
                textureQuality = 1;
                break;
            case 3:
                textureQuality = 0;
                break;
            default:
                break;
        }
    }

    public void ChangeSliderAnisotropic()
    {
        Log.Write(SliderAnisotropic.value.ToString());
        // Positions 0, 1 and 2 select Disable, Enable and ForceEnable. Any other position keeps
        // the earlier choice.
        switch ((int)SliderAnisotropic.value)
        {
            case 0:
                anisotripic = AnisotropicFiltering.Disable;
                break;
            case 1:
                anisotripic = AnisotropicFiltering.Enable;
                break;
            case 2:
                anisotripic = AnisotropicFiltering.ForceEnable;
                break;
            default:
                break;
        }
    }
    public void ChangeSliderAliasing()
    {
        // Positions 0, 1 and 2 become sample counts 2, 4 and 8.
        switch ((int)SliderAliasing.value)
        {
            case 0:
                aliasing = 2;
                break;
            case 1:
                aliasing = 4;
                break;
            case 2:
                aliasing = 8;
                break;
            default:
                break;
        }
    }
    public void ChangeSliderSound()
    {
        // The slider value goes straight to the mixers. Calling this changes the audible volume at
        // once, before GlobalData is updated.
        sound = SliderSound.value;

        soundMixer.SetFloat("Volume", sound);
        footMixer.SetFloat("Volume", sound);
    }
    public void ChangeSliderMusic()
    {
        // Music volume also applies immediately, through musicMixer only.
        music = SliderMusic.value;

        musicMixer.SetFloat("Volume", music);
    }
    public void ChangeToggleJoystic()
    {
        joystic = ToggleJoystic.isOn;
    }
    private void SetSlidersInQualityState()
    {
        // This is the inverse of ChangeSliderTexture; GlobalData value 0 puts the slider at 3. An
        // unmatched value leaves the slider where it was.
        switch (GlobalData.textureQuality)
        {
            case 0:
                SliderTexture.value = 3;
                break;
            case 1:
                SliderTexture.value = 2;
                break;
            case 2:
                SliderTexture.value = 1;
                break;
            case 3:
                SliderTexture.value = 0;
                break;
            default:
                break;
        }
        Log.Write(GlobalData.anisotropic.ToString());
        switch (GlobalData.anisotropic)
        {
            case AnisotropicFiltering.Disable:
                SliderAnisotropic.value = 0;
                break;
            case AnisotropicFiltering.Enable:
                SliderAnisotropic.value = 1;
                break;
            case AnisotropicFiltering.ForceEnable:
                SliderAnisotropic.value = 2;
                break;
            default:
                break;
        }
        // Only 2, 4 and 8 move the slider. Any other stored count, such as 0, keeps its current
        // position.
        switch (GlobalData.aliasing)
        {
            case 2:
                SliderAliasing.value = 0;
                break;
            case 4:
                SliderAliasing.value = 1;
                break;
            case 8:
                SliderAliasing.value = 2;
                break;
            default:
                break;
        }
        SliderMusic.value = GlobalData.musicVolume;
        SliderSound.value = GlobalData.soundVolume;
        ToggleJoystic.isOn = GlobalData.joy;
    }

    // set global data to fit to options
    public void Save()
    {
        // Reading every control first makes the pending fields match what is on screen even if no
        // change callback fired. It also reapplies both volumes to the mixers.
        ChangeSliderTexture();
        ChangeSliderAnisotropic();
        ChangeSliderAliasing();
        ChangeSliderSound();
        ChangeSliderMusic();
        ChangeToggleJoystic();
        GlobalData.textureQuality = textureQuality;
        GlobalData.aliasing = aliasing;
        GlobalData.anisotropic = anisotripic;
        GlobalData.soundVolume = sound;
        GlobalData.musicVolume = music;
        GlobalData.joy = joystic;
        // GlobalData already holds the new values here. Only writing them to storage waits for the
        // coroutine.
        StartCoroutine(ShowApplingAndSave());
    }
    public void SetDefaulSettings()
    {
        // Uses the same inverted mapping as SetSlidersInQualityState.
        switch (DefaultSettings.textureQuality)
        {
            case 0:
                SliderTexture.value = 3;
                break;
            case 1:
                SliderTexture.value = 2;
                break;
            case 2:
                SliderTexture.value = 1;
                break;
            case 3:
                SliderTexture.value = 0;
                break;
            default:
                break;
        }
        // The enum is cast straight to a slider position. Unity defines Disable as 0, Enable as 1
        // and ForceEnable as 2, which matches ChangeSliderAnisotropic.
        SliderAnisotropic.value = (float)DefaultSettings.anisotropic;
        switch (DefaultSettings.aliazing)
        {
            case 2:
                SliderAliasing.value = 0;
                break;
            case 4:
                SliderAliasing.value = 1;
                break;
            case 8:
                SliderAliasing.value = 2;
                break;
            default:
                break;
        }
        SliderMusic.value = (float)DefaultSettings.music;
        SliderSound.value = (float)DefaultSettings.sound;

        // The joystick default is the constant false, not a DefaultSettings value. None of these
        // defaults reach GlobalData until Save runs.
        ToggleJoystic.isOn = false;
    }

    IEnumerator ShowApplingAndSave()
    {
        float t = 0;
        ApplyingPanel.SetActive(true);
        // Unscaled time lets the 0.2 second wait finish even when Time.timeScale is 0, such as
        // during paused gameplay. The loop always yields at least one frame.
        while (t < 0.2f)
        {
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        // Storage is written only after the wait, and the panel is then hidden.
        GlobalData.SaveQualityandSoundSetting();
        ApplyingPanel.SetActive(false);
    }
}
