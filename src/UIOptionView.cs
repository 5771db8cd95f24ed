/*
 * Runs the options screen: it ties sliders, buttons and labels to sound volume, language choice,
 * Facebook login, credits and the way back out. LoadView must run first. It reads the current
 * language and volumes, registers the click handlers, and adds color feedback for presses. After
 * that, Update relabels the screen every frame and pushes slider changes to SFXManager. Language
 * browsing only moves languageindex. On back, a changed index is sent with E_ReinitLocalization,
 * and hiding the screen waits in a callback; with no change, the screen hides at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using strange.extensions.dispatcher.api;
using Facebook.Unity;
/// <summary>
/// View UIOption.
/// </summary>
public class UIOptionView : BaseView
{
	/// <summary>
	/// Screen the options screen was opened from.
	/// </summary>
	public UIOptionModel.LastScreenState lastscreen;
	/// <summary>
	/// Prefab.
	/// </summary>
	public Text screenTitle;
	public Text musicText;
	public Text sfxText;
	public Text termsofServiceText;
	public Text privacyText;
	public Text languageText;
	public Text facebookText;
	public Text creditsText;
	public Text backText;
	public Button termofService;
	public Button privacy;
	public Button facebook;
	public Button credits;
	public Button nextLanguage;
	public Button prevLanguage;
	public Button back;
	public Slider musicSlider;
	public Slider sfxSlider;
	public Sprite disableButton;
	public Sprite enableButton;
	/// <summary>
	/// Gets the charmodel.
	/// </summary>
	/// <value>The charmodel.</value>
	[Inject] public CharacterBuildModel charModel { get; private set;}
	/// <summary>
	/// languageindex is the entry of texts.availableLanguages shown on screen, and
	/// lastLanguageIndex is the one last committed; the back handler compares the two to decide
	/// whether localization must be reinitialised.
	/// </summary>
	private int languageindex;
	private int lastLanguageIndex;
	/// <summary>
	/// These cache the volumes last applied, so Update only sets volumes and saves when a slider
	/// has actually moved.
	/// </summary>
	private float sfx;
	private float music;

	/// <summary>
	/// Each call adds an EventTrigger component, then registers the entry on the one GetComponent
	/// returns; the wrapper drops the event data and just runs the action.
	/// </summary>
	void AddEventTrigger(GameObject go, EventTriggerType triggerType, UnityAction action)
	{
		go.AddComponent<EventTrigger>();
		EventTrigger trigger = go.GetComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = triggerType;
		entry.callback.AddListener( (data) => { action(); } );
		trigger.triggers.Add(entry);
	}

	/// <summary>
	/// Relabelling every frame lets labels follow language browsing and Facebook login changes
	/// without explicit refresh calls.
	/// </summary>
	void Update()
	{
		UpdateLocalizationTexts();
		// For example, if music is 0.5 and the slider now reads 0.7, both volumes are applied and
		// saved; on the next frame the values match and nothing happens.
		if(music!=musicSlider.value || sfx!=sfxSlider.value)
		{
			sfx = sfxSlider.value;
			music = musicSlider.value;
			SFXManager.Instance.SetSoundVolume(sfx);
			SFXManager.Instance.SetMusicVolume(music);
			Log.Write("music:"+music.ToString()+" sfx:"+sfx.ToString());
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// languageindex must be a valid index into availableLanguages; the language label shows that
	/// raw entry rather than a localized key.
	/// </summary>
	void UpdateLocalizationTexts()
	{
		backText.text = texts.GetLocalizationText("ui.back");
		screenTitle.text = texts.GetLocalizationText("ui.options");
		musicText.text = texts.GetLocalizationText("ui.music");
		sfxText.text = texts.GetLocalizationText("ui.sfx");
		termsofServiceText.text = texts.GetLocalizationText("ui.termOfService");
		privacyText.text = texts.GetLocalizationText("ui.privacy");
		creditsText.text = texts.GetLocalizationText("ui.credits");
		// The button offers logout or login depending on the current Facebook session.
		if(FB.IsLoggedIn)
			facebookText.text = texts.GetLocalizationText("ui.FBLogout");
		else
			facebookText.text = texts.GetLocalizationText("ui.FBLogin");
		languageText.text = texts.availableLanguages[languageindex];
	}
	/// <summary>
	/// Ons the view.
	/// </summary>
	public void LoadView()
	{	
		// The canvas renders through the camera named "UIMain Camera"; if no such object exists,
		// Find returns null and this line throws.
		GetComponent<Canvas>().worldCamera = GameObject.Find ("UIMain Camera").GetComponent<Camera>();
		GetComponent<Canvas>().planeDistance = 0.5f;
		// Both indices start at the active language, so pressing back without browsing skips
		// reinitialisation; IndexOf gives -1 if that language is not in the list.
		languageindex = texts.availableLanguages.IndexOf(texts.GetLanguage());
		lastLanguageIndex = languageindex;
		UpdateLocalizationTexts ();
		// Once the sliders are set from the stored volumes, the first Update compares them against
		// the cache and applies them.
		musicSlider.value = SFXManager.Instance.GetMusicVolume ();
		sfxSlider.value = SFXManager.Instance.GetSoundVolume ();
		// Terms of service and privacy open the same external page.
		termofService.onClick.AddListener(delegate {
			SFXManager.PlaySFX("UIpressNeutral", null);
			Application.OpenURL("https://social.example/game-page/");
		});
		privacy.onClick.AddListener(delegate {
			SFXManager.PlaySFX("UIpressNeutral", null);
			Application.OpenURL("https://social.example/game-page/");
		});
		facebook.onClick.AddListener(delegate {
			SFXManager.PlaySFX("UIpressNeutral", null);
			// The label refresh right after the dispatch reads FB.IsLoggedIn immediately; Update
			// keeps refreshing it each frame in any case.
			if(FB.IsLoggedIn)
				dispatcher.Dispatch(EventGlobal.E_FBLogout);
			else
				dispatcher.Dispatch(EventGlobal.E_FBLogin);

			UpdateLocalizationTexts();
		});
		credits.onClick.AddListener(delegate {
			SFXManager.PlaySFX("UIpressNeutral", null);
			dispatcher.Dispatch(EventGlobal.E_UICreditsShowCommand);
		});

		nextLanguage.onClick.AddListener(delegate {			
			// The bounds check makes the ends of the list hard stops; with three languages at
			// index 2, 2+1<3 fails and the click does nothing, not even a sound.
			if(languageindex+1 < texts.availableLanguages.Count)
			{
				SFXManager.PlaySFX("UIpressNeutral", null);
				languageindex++;
				UpdateLocalizationTexts();
				Log.Write(languageindex.ToString());
			}
		});
		prevLanguage.onClick.AddListener(delegate {
			if(languageindex-1 >= 0)
			{
				SFXManager.PlaySFX("UIpressNeutral", null);
				languageindex--;
				UpdateLocalizationTexts();
				Log.Write(languageindex.ToString());
			}			
		});
		back.onClick.AddListener(delegate {
			// Committing the index before dispatching means a second back press with no further
			// change takes the direct hide path.
			if(lastLanguageIndex != languageindex)
			{
				lastLanguageIndex = languageindex;
				UpdateOptionsScreenModel m_Model = new UpdateOptionsScreenModel ();
				m_Model.language = texts.availableLanguages[languageindex];
				// The screen is hidden only when the handler of E_ReinitLocalization invokes this
				// callback.
				m_Model.callBackHideScreen = delegate
				{
					SFXManager.PlaySFX("UIpressNeutral", null);
					// lastscreen picks the return target: City shows the city screen through an
					// event, and any other value re-enables the main menu canvas directly.
					if (lastscreen == UIOptionModel.LastScreenState.City)
					{
						// este viene del city
						dispatcher.Dispatch (EventGlobal.E_UIOptionScreenHide);
						dispatcher.Dispatch (EventGlobal.E_UIBorderScreenHide);
						dispatcher.Dispatch (EventGlobal.E_UICityScreenShow);
						Log.Write ("city");
					} 
					else 
					{
						// este viene del main menu
						dispatcher.Dispatch (EventGlobal.E_UIOptionScreenHide);
						dispatcher.Dispatch (EventGlobal.E_UIBorderScreenHide);
						MenuView.instance.MainCanvas.enabled  = true;
						Log.Write ("main");
					}
				};
				dispatcher.Dispatch ( EventGlobal.E_ReinitLocalization, m_Model );
			}else
			{
				SFXManager.PlaySFX("UIpressNeutral", null);
				// This is the same return logic as the callback, run at once because the language
				// did not change.
				if (lastscreen == UIOptionModel.LastScreenState.City)
				{
					// este viene del city
					dispatcher.Dispatch (EventGlobal.E_UIOptionScreenHide);
					dispatcher.Dispatch (EventGlobal.E_UIBorderScreenHide);
					dispatcher.Dispatch (EventGlobal.E_UICityScreenShow);
					Log.Write ("city");
				} 
				else 
				{
					// este viene del main menu
					dispatcher.Dispatch (EventGlobal.E_UIOptionScreenHide);
					dispatcher.Dispatch (EventGlobal.E_UIBorderScreenHide);
					MenuView.instance.MainCanvas.enabled  = true;
					Log.Write ("main");
				}
			}
		});


		//Seccion Terminos de servicio
		AddEventTrigger(termofService.gameObject,EventTriggerType.PointerDown,delegate {
			// Each link's first child must hold a Text; it turns black while pressed and goes back
			// to cyan on release or when the pointer leaves, so dragging off a button also
			// restores it.
			termofService.transform.GetChild(0).GetComponent<Text>().color = Color.black;
		});
		AddEventTrigger(termofService.gameObject,EventTriggerType.PointerUp,delegate {
			termofService.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});
		AddEventTrigger(termofService.gameObject,EventTriggerType.PointerExit,delegate {
			termofService.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});

		//Seccion Privacidad
		AddEventTrigger(privacy.gameObject,EventTriggerType.PointerDown,delegate {
			privacy.transform.GetChild(0).GetComponent<Text>().color = Color.black;
		});
		AddEventTrigger(privacy.gameObject,EventTriggerType.PointerUp,delegate {
			privacy.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});
		AddEventTrigger(privacy.gameObject,EventTriggerType.PointerExit,delegate {
			privacy.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});

		//Seccion Facebook
		AddEventTrigger(facebook.gameObject,EventTriggerType.PointerDown,delegate {
			facebook.transform.GetChild(0).GetComponent<Text>().color = Color.black;
		});
		AddEventTrigger(facebook.gameObject,EventTriggerType.PointerUp,delegate {
			facebook.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});
		AddEventTrigger(facebook.gameObject,EventTriggerType.PointerExit,delegate {
			facebook.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});

		//Seccion creditos
		AddEventTrigger(credits.gameObject,EventTriggerType.PointerDown,delegate {
			credits.transform.GetChild(0).GetComponent<Text>().color = Color.black;
		});
		AddEventTrigger(credits.gameObject,EventTriggerType.PointerUp,delegate {
			credits.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});
		AddEventTrigger(credits.gameObject,EventTriggerType.PointerExit,delegate {
			credits.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});

		AddEventTrigger(credits.gameObject,EventTriggerType.PointerDown,delegate {
			credits.transform.GetChild(0).GetComponent<Text>().color = Color.black;
		});
		AddEventTrigger(credits.gameObject,EventTriggerType.PointerUp,delegate {
			credits.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});
		AddEventTrigger(credits.gameObject,EventTriggerType.PointerExit,delegate {
			credits.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});

		//Seccion back
		AddEventTrigger(back.gameObject,EventTriggerType.PointerDown,delegate {
			// The back button gets the same press coloring as the other buttons.
			back.transform.GetChild(0).GetComponent<Text>().color = Color.black;
		});
		AddEventTrigger(back.gameObject,EventTriggerType.PointerUp,delegate {
			back.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});
		AddEventTrigger(back.gameObject,EventTriggerType.PointerExit,delegate {
			back.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;
		});
	}
	/// <summary>
	/// Ons the remove.
	/// </summary>
	public void RemoveView()
	{
		// PlayerPrefs are written to disk again when the view is removed, in addition to the save
		// Update makes on each volume change.
		PlayerPrefs.Save();
	}
}
