/*
 * Sets up the story-mission briefing screen on each enable. It hides the base and border screens,
 * starts GameMenu, and loads the briefing XML for the current level and language. It also shows
 * and orients the turntable and sets the game mode to Story. The buttons go back to mission
 * choice, go to the preloader, or put item description text into BriffingText.
 */
using UnityEngine;
using System;
using System.Xml;

public class StoryMissionUIManager : MonoBehaviour
{
	public UnityEngine.UI.Button back;
	public UnityEngine.UI.Button ok;

	public UnityEngine.UI.Button armorButton;
	public UnityEngine.UI.Button automatButton;
	public UnityEngine.UI.Button pistolButton;
	public UnityEngine.UI.Button inventoryButton;
	public UnityEngine.UI.Button boosterButton;

	public GameObject popup;
	public UnityEngine.UI.Button OkClosePopupButton;
	public UnityEngine.UI.Button RotateButton;

	public UnityEngine.UI.Text BriffingText;

	[HideInInspector]
	public XmlDocument xmlBriefing;

	[Header("Customization:")]
	public float defaultAnglePlatform = 195f;

	void OnEnable ()
	{
		UIManager.instance.BaseScreen.SetActive(false);
		UIManager.instance.BorderScreen.SetActive(false);
		UIManager.instance.StartScr(UIManager.instance.GameMenu, false);

		// The briefing is loaded only once; a failed load leaves it null, so the next enable or a
		// Rotate click tries again.
		if (xmlBriefing == null)xmlBriefing = GetBriff();
		try {
			// Rotation is reset only when the turntable was off, so an already visible platform
			// keeps its current angle.
			if (Castomization_UI_Bridge.instance.turnTable.activeSelf == false) 
			{
				Castomization_UI_Bridge.instance.direction.SetActive(true);
				Castomization_UI_Bridge.instance.turnTable.SetActive(true);
				Castomization_UI_Bridge.instance.turnTable.transform.rotation = Quaternion.Euler(0, defaultAnglePlatform, 0);
			}
			if (Castomization_UI_Bridge.instance.cameraCustomization.Active == false) Castomization_UI_Bridge.instance.cameraCustomization.Active = true;
		} catch (Exception e) {
			Log.Error(e.ToString());
		}


		back.onClick.RemoveAllListeners();
		ok.onClick.RemoveAllListeners();
		armorButton.onClick.RemoveAllListeners();
		automatButton.onClick.RemoveAllListeners();
		pistolButton.onClick.RemoveAllListeners();
		inventoryButton.onClick.RemoveAllListeners();
		boosterButton.onClick.RemoveAllListeners();
		OkClosePopupButton.onClick.RemoveAllListeners();
		RotateButton.onClick.RemoveAllListeners();

		// Game mode is set on every enable, before the player can press ok and go to the
		// preloader.
		GlobalData.gameMode = GameMode.Story;

		back.onClick.AddListener(() =>
			{
				UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.ChooseMission, false);
			});

		ok.onClick.AddListener(() =>
			{
				UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.preloader, false);
			});
		
		armorButton.onClick.AddListener(()=>
			{
				BriffingText.text = "Armor Description";
			});
		
		automatButton.onClick.AddListener(()=>
			{
				BriffingText.text = "Automat Description";
			});
		
		pistolButton.onClick.AddListener(()=>
			{
				BriffingText.text = "Pistol Description";
			});
		
		inventoryButton.onClick.AddListener(()=>
			{
				BriffingText.text = "Pistol Description";
			});
		
		boosterButton.onClick.AddListener(()=>
			{
				BriffingText.text = "Booster Description";
			});
		OkClosePopupButton.onClick.AddListener(()=>
			{
				popup.SetActive(false);
			});


		RotateButton.onClick.AddListener(()=>
			{
				if (xmlBriefing == null)xmlBriefing = GetBriff();
			});
	}

	/// <summary>
	/// Loads the TextAsset at XML/Briefings/&lt;levelName&gt;/&lt;language&gt; under Resources and
	/// parses it. XmlResolver is null, so external resources in the XML are not resolved. A missing
	/// asset makes data null, the text access throws, and the error is logged and null returned.
	/// </summary>
	public XmlDocument GetBriff()
	{
		try {
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			var data = Resources.Load ("XML/Briefings/" + GlobalData.levelName + "/" + GlobalData.language, typeof(TextAsset)) as TextAsset;
			Log.Write("XML/" + GlobalData.levelName + "/" + GlobalData.language);
			xmlDoc.LoadXml (data.text);
			return xmlDoc;
		} catch(Exception e){
			Log.Error(e.ToString());
			return null;
		}
	}
}
