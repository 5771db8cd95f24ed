/*
 * Drives the character-creation screen, where the player picks a corporation, one of its three
 * classes and a gender, and sees a 3D preview that is rebuilt on each change. `LoadView` clears
 * and rewires every button. Its listeners share the chosen corporation, class and gender fields.
 * Each corporation handler selects one class by invoking that class button, and each class or
 * gender handler ends in `MakeChar`, which fills `charModel` from balance values and dispatches a
 * create or update event for the preview. Confirming a name in the pop-up runs `SaveCharacter`,
 * which appends the character and its starting inventory to the saved user data and then hands off
 * to the city screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.mediation.impl;
using strange.extensions.injector.api;
using System.Globalization;

/// <summary>
/// `LoadView` must run before any button is used, because it creates `charModel` and wires every
/// listener that `MakeChar` and `SaveCharacter` depend on.
/// </summary>
public class UICreateCharacterView : BaseView {
	/// <summary>
	/// Read once in `LoadView`: the back button is shown only when this equals `City`, and is
	/// hidden otherwise.
	/// </summary>
	public UICreateCharacterModel.LastScreenState lastscreen;
	
	public Text screenTitle;
	public Text corpTitle;
	public Text classTitle;
	public Text corpName;
	public Text className;
	public Text corpDescription;
	public Text classDescription;
	public Text backText, nextText;
	public Text class1Text, class2Text, class3Text;
	
	public Button corp1, corp2, corp3, corp4;
	public Button class1, class2, class3;
	public Button back, next;
	public Button male, fimale;
	
	public Sprite disableCorpandClass;
	public Sprite enableCorpandClass;
	
	public Sprite disableGender;
	public Sprite enableGender;
	
	public GameObject classlock1,classlock2,classlock3;
	
	[HideInInspector]
	public CharacterBuildModel charModel;
	
	/// <summary>
	/// Selection state written by the button handlers and read by `MakeChar` and `SaveCharacter`;
	/// the class handlers compare against `chosenClass` to skip rebuilding when the same class is
	/// chosen again.
	/// </summary>
	private GenderState chosenGender;
	private ClasesStateEnum chosenClass;
	private CorporationState chosenCorp;
	/// <summary>
	/// Localization keys for the current class and corporation, which `MakeChar` copies into the
	/// model as keys rather than as translated text.
	/// </summary>
	private string choosenLocalizationClass;
	private string corporationLocalizationKey;
	
	[Inject]
	public CharacterBuildModel charModelSingleton{get;private set;}
	
	[Inject]
	public I_ItemManager itemManager{get;private set;}
	
	[Inject]
	public ScreenMapModel screenMapModel{get;private set;}
	
	/// <summary>
	/// PlayerPrefs keys read by `SaveCharacter`; their values are applied only while the value
	/// under `_needInstallKey` is 1, and that flag is set to 0 afterwards so the bonus is used
	/// once.
	/// </summary>
	private string _ratingKey = "level1Ratings";
	private string _idealRatingKey = "level1IdealPoints";
	private string _needInstallKey = "needInstallLevel1";
	private string _irridiumKey = "level1Iridium";
	
	/// <summary>
	/// Adds an `EventTrigger` component, then registers `action` for one event type, ignoring the
	/// event data. `GetComponent` returns the first `EventTrigger` on the object, so every entry
	/// lands on that one component.
	/// </summary>
	void AddEventTrigger(GameObject  go, EventTriggerType triggerType, UnityEngine.Events.UnityAction action)
	{
		go.AddComponent<EventTrigger>();
		EventTrigger trigger = go.GetComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry() {eventID = triggerType};
		entry.callback.AddListener((data) => {action();});
		trigger.triggers.Add(entry);
	}
	
	/// <summary>
	/// Resets the screen to a fresh state: it pushes this screen's show event onto the screen
	/// stack, makes a new `charModel`, rewires all listeners, and ends by selecting female and
	/// Corp2, which cascades into the first preview build.
	/// </summary>
	public void LoadView(){
		dispatcher.Dispatch(EventGlobal.E_UIStartScrenHideCommand);
		screenMapModel.screenMapStack.Push(EventGlobal.E_UICreateCharacterShow);
		
		// `Back` is only reachable when coming from the city, because its handler returns to
		// whatever entry sits below this screen on the stack.
		if(lastscreen == UICreateCharacterModel.LastScreenState.City){
			back.gameObject.SetActive(true);
		}else{
			back.gameObject.SetActive(false);
		}
		
		Log.Write("UICreateCharacter loaded view");
		dispatcher.Dispatch(EventGlobal.E_HidePersInBorderScreen);
		// `GameObject.Find` returns null when no object has this name, so a missing UI camera
		// makes the `GetComponent` call throw here.
		GetComponent<Canvas>().worldCamera = UnityEngine.GameObject.Find("UIMain Camera").GetComponent<Camera>();
		GetComponent<Canvas>().planeDistance = 0.5f;
		// A new model per load means the earlier preview's `currentGO` is not carried over, so the
		// first `MakeChar` takes the create branch rather than the update branch.
		charModel = new CharacterBuildModel();
		chosenCorp = default(CorporationState);
		chosenClass = default(ClasesStateEnum);
		//localisation
		screenTitle.text = texts.GetLocalizationText("ui.createCharacter.title");
		corpTitle.text = texts.GetLocalizationText("ui.corporation.title");
		classTitle.text = texts.GetLocalizationText("ui.class.title");
		
		backText.text = texts.GetLocalizationText("ui.back");
		nextText.text = texts.GetLocalizationText("ui.next");
		
		//KILL ALL BUTTONS
		corp1.onClick.RemoveAllListeners ();
		// Clearing before adding is what keeps a second run of `LoadView` from stacking another
		// copy of each handler, which would make one click play sounds and rebuild the preview
		// several times.
		corp2.onClick.RemoveAllListeners ();	
		corp3.onClick.RemoveAllListeners ();
		corp4.onClick.RemoveAllListeners ();
		
		class1.onClick.RemoveAllListeners ();
		class2.onClick.RemoveAllListeners ();	
		class3.onClick.RemoveAllListeners ();
		
		back.onClick.RemoveAllListeners ();
		next.onClick.RemoveAllListeners ();
		
		male.onClick.RemoveAllListeners ();
		fimale.onClick.RemoveAllListeners ();
		
		//==================== Corporations
		corp1.onClick.AddListener(() =>
		{
			// Clicking the corporation that is already active does nothing. In Corp1 only `class2`
			// stays interactable and unlocked, so class 2 is the one selected below.
			if(chosenCorp == CorporationState.Corp1) return;
			class2.gameObject.SetActive(true);
			class3.gameObject.SetActive(true);
			
			classlock1.SetActive(true);
			classlock2.SetActive(false);
			classlock3.SetActive(true);
			
			class1.interactable = false;
			class2.interactable = true;		
			class3.interactable = false;
			
			SFXManager.PlaySFX("UIpressNeutral");
			DisableAllCorpButton();
			corp1.GetComponent<Image>().sprite = enableCorpandClass;
			corp1.transform.GetChild(0).GetComponent<Image>().color = Color.black;
			corpName.text = texts.GetLocalizationText("ui.corp1.name");
			corpDescription.text = texts.GetLocalizationText("ui.corp1.Description");
			chosenCorp = CorporationState.Corp1;
			
			class1Text.text = texts.GetLocalizationText("ui.corp1.MilitaryKinetic");
			class2Text.text =texts.GetLocalizationText("ui.corp1.CombatKinetic");
			class3Text.text = texts.GetLocalizationText("ui.corp1.MasterKinetic");
			corporationLocalizationKey = "ui.corp1.name";
			
			// Invoking the class button reuses its handler to set the class texts, description and
			// model. `chosenCorp` must already be set at this point, because that handler switches
			// on it.
			class2.onClick.Invoke();
		});
		
		// Corp2 leaves only `class1` usable, and it hides `class2` and `class3` entirely. The
		// other corporations turn those two buttons back on, so moving between corporations
		// restores them.
		corp2.onClick.AddListener(() =>
		{
			if(chosenCorp == CorporationState.Corp2) return;
			
			classlock1.SetActive(false);
			classlock2.SetActive(true);
			classlock3.SetActive(true);
			
			class1.interactable = true;
			class2.interactable = false;		
			class3.interactable = false;
			
			class2.gameObject.SetActive(false);
			class3.gameObject.SetActive(false);
			

			
			SFXManager.PlaySFX("UIpressNeutral");
			DisableAllCorpButton();
			corp2.GetComponent<Image>().sprite = enableCorpandClass;
			corp2.transform.GetChild(0).GetComponent<Image>().color = Color.black;
			corpName.text = texts.GetLocalizationText("ui.corp2.name");
			corpDescription.text = texts.GetLocalizationText("ui.corp2.Description");
			chosenCorp = CorporationState.Corp2;
			
			class1Text.text = texts.GetLocalizationText("ui.corp2.Sniper");
			class2Text.text =texts.GetLocalizationText("ui.corp2.CombatMedic");
			class3Text.text = texts.GetLocalizationText("ui.corp2.CyberEngineer");
			corporationLocalizationKey = "ui.corp2.name";
			// Selects Sniper for Corp2, which is also the class shown on first load through the
			// final `corp2` invoke in `LoadView`.
			class1.onClick.Invoke();


		});
		
		// Corp3 leaves only `class3` interactable, so its default class is `MediumMaster`.
		corp3.onClick.AddListener(() =>
		{
			if(chosenCorp == CorporationState.Corp3) return;
			
			classlock1.SetActive(true);
			classlock2.SetActive(true);
			classlock3.SetActive(false);
			
			class1.interactable = false;
			class2.interactable = false;		
			class3.interactable = true;
			
			class2.gameObject.SetActive(true);
			class3.gameObject.SetActive(true);
			
			SFXManager.PlaySFX("UIpressNeutral");
			DisableAllCorpButton();
			corp3.GetComponent<Image>().sprite = enableCorpandClass;
			corp3.transform.GetChild(0).GetComponent<Image>().color = Color.black;
			corpName.text = texts.GetLocalizationText("ui.corp3.name");
			corpDescription.text = texts.GetLocalizationText("ui.corp3.Description");
			
			class1Text.text = texts.GetLocalizationText("ui.corp3.MediumDestructor");
			class2Text.text =texts.GetLocalizationText("ui.corp3.MediumGuardian");
			class3Text.text = texts.GetLocalizationText("ui.corp3.MediumMaster");
			chosenCorp = CorporationState.Corp3;
			corporationLocalizationKey = "ui.corp3.name";
			class3.onClick.Invoke();
		});
		
		// Corp4 leaves `class1` and `class2` interactable; its default is `class1`,
		// `Stormtrooper`.
		corp4.onClick.AddListener(() =>
		{
			if(chosenCorp == CorporationState.Corp4) return;
			
			classlock1.SetActive(false);
			classlock2.SetActive(false);
			classlock3.SetActive(true);
			
			class1.interactable = true;
			class2.interactable = true;		
			class3.interactable = false;
			
			class2.gameObject.SetActive(true);
			class3.gameObject.SetActive(true);
			
			SFXManager.PlaySFX("UIpressNeutral");
			DisableAllCorpButton();
			corp4.GetComponent<Image>().sprite = enableCorpandClass;
			corp4.transform.GetChild(0).GetComponent<Image>().color = Color.black;
			corpName.text = texts.GetLocalizationText("ui.corp4.name");
			corpDescription.text = texts.GetLocalizationText("ui.corp4.Description");
			class1Text.text = texts.GetLocalizationText("ui.corp4.Stormtrooper");
			class2Text.text =texts.GetLocalizationText("ui.corp4.Destructor");
			class3Text.text = texts.GetLocalizationText("ui.corp4.Agent");	
			chosenCorp = CorporationState.Corp4;
			corporationLocalizationKey = "ui.corp4.name";
			class1.onClick.Invoke();
		});
		
		//=============== Classes
		class1.onClick.AddListener(()=>{
			// Class handlers always re-highlight their button. The `switch` below then returns
			// early, skipping `MakeChar`, when the class for the current corporation is already
			// chosen. For example, clicking Sniper twice under Corp2 rebuilds the preview only
			// once.
			SFXManager.PlaySFX("UIpressNeutral");
			DisableAllClassButton();
			class1.GetComponent<Image>().sprite = enableCorpandClass;		
			class1Text.color = Color.black;
			switch(chosenCorp)
			{
				case CorporationState.Corp1:
					// Each case maps the button slot to that corporation's class. Texts are
					// rewritten here as well, because a corporation handler may have set them
					// before this class was chosen.
					if(chosenClass == ClasesStateEnum.MilitaryKinetic) return;
						chosenClass = ClasesStateEnum.MilitaryKinetic;
						class1Text.text = texts.GetLocalizationText("ui.corp1.MilitaryKinetic");
						className.text = texts.GetLocalizationText("ui.corp1.MilitaryKinetic");
						classDescription.text = texts.GetLocalizationText("ui.corp1.MilitaryKinetic.description");
						choosenLocalizationClass = "ui.corp1.MilitaryKinetic";
				break;
				case CorporationState.Corp2:
					if(chosenClass == ClasesStateEnum.Sniper) return;
						chosenClass = ClasesStateEnum.Sniper;
						class1Text.text = texts.GetLocalizationText("ui.corp2.Sniper");
						className.text = texts.GetLocalizationText("ui.corp2.Sniper");
						classDescription.text = texts.GetLocalizationText("ui.corp2.Sniper.description");
						choosenLocalizationClass = "ui.corp2.Sniper";
				break;
				case CorporationState.Corp3:
					if(chosenClass == ClasesStateEnum.MediumDestructor) return;
						chosenClass = ClasesStateEnum.MediumDestructor;
						class1Text.text = texts.GetLocalizationText("ui.corp3.MediumDestructor");
						className.text = texts.GetLocalizationText("ui.corp3.MediumDestructor");
						classDescription.text = texts.GetLocalizationText("ui.corp3.MediumDestructor.description");
						choosenLocalizationClass = "ui.corp3.MediumDestructor";
				break;
				case CorporationState.Corp4:
					if(chosenClass == ClasesStateEnum.Stormtrooper) return;
						chosenClass = ClasesStateEnum.Stormtrooper;
						class1Text.text = texts.GetLocalizationText("ui.corp4.Stormtrooper");
						className.text = texts.GetLocalizationText("ui.corp4.Stormtrooper");
						classDescription.text = texts.GetLocalizationText("ui.corp4.Stormtrooper.description");
						choosenLocalizationClass = "ui.corp4.Stormtrooper";
				break;
			}
			// Reached only when the class actually changed; it rebuilds the model and dispatches
			// create or update for the preview.
			MakeChar();
		});
		
		// Same pattern as `class1`. Under Corp1 this is the only interactable class, and the Corp1
		// handler invokes it.
		class2.onClick.AddListener(()=>
		{
			SFXManager.PlaySFX("UIpressNeutral");
			DisableAllClassButton();
			
			class2.GetComponent<Image>().sprite = enableCorpandClass;	
			class2Text.color = Color.black;
			switch(chosenCorp)
			{
				case CorporationState.Corp1:
					if(chosenClass == ClasesStateEnum.CombatKinetic) return;
						
						chosenClass = ClasesStateEnum.CombatKinetic;
						class2Text.text = texts.GetLocalizationText("ui.corp1.CombatKinetic");
						className.text = texts.GetLocalizationText("ui.corp1.CombatKinetic");
						classDescription.text = texts.GetLocalizationText("ui.corp1.CombatKinetic.description");
						choosenLocalizationClass = "ui.corp1.CombatKinetic";
				break;
				case CorporationState.Corp2:
					if(chosenClass == ClasesStateEnum.CombatMedic) return;
						chosenClass = ClasesStateEnum.CombatMedic;
						class2Text.text = texts.GetLocalizationText("ui.corp2.CombatMedic");
						className.text = texts.GetLocalizationText("ui.corp2.CombatMedic");
						classDescription.text = texts.GetLocalizationText("ui.corp2.CombatMedic.description");
						choosenLocalizationClass = "ui.corp2.CombatMedic";
				break;
				case CorporationState.Corp3:
					if(chosenClass == ClasesStateEnum.MediumGuardian) return;
						chosenClass = ClasesStateEnum.MediumGuardian;
						class2Text.text = texts.GetLocalizationText("ui.corp3.MediumGuardian");
						className.text = texts.GetLocalizationText("ui.corp3.MediumGuardian");
						classDescription.text = texts.GetLocalizationText("ui.corp3.MediumGuardian.description");
						choosenLocalizationClass = "ui.corp3.MediumGuardian";
				break;
				case CorporationState.Corp4:
					if(chosenClass == ClasesStateEnum.Destructor) return;
						chosenClass = ClasesStateEnum.Destructor;
						class2Text.text = texts.GetLocalizationText("ui.corp4.Destructor");
						className.text = texts.GetLocalizationText("ui.corp4.Destructor");
						classDescription.text = texts.GetLocalizationText("ui.corp4.Destructor.description");
						choosenLocalizationClass = "ui.corp4.Destructor";
				break;
			}
			MakeChar();
		});
		
		// Same pattern for the third slot. Under Corp3 this is the only interactable class, and
		// the Corp3 handler invokes it.
		class3.onClick.AddListener(()=>
		{
			SFXManager.PlaySFX("UIpressNeutral");
			DisableAllClassButton();
			
			class3.GetComponent<Image>().sprite = enableCorpandClass;		
			class3Text.color = Color.black;	
			switch(chosenCorp)
			{
				case CorporationState.Corp1:
					if(chosenClass == ClasesStateEnum.MasterKinetic) return;
						chosenClass = ClasesStateEnum.MasterKinetic;
						class3Text.text = texts.GetLocalizationText("ui.corp1.MasterKinetic");
						className.text = texts.GetLocalizationText("ui.corp1.MasterKinetic");
						classDescription.text = texts.GetLocalizationText("ui.corp1.MasterKinetic.description");
						choosenLocalizationClass = "ui.corp1.MasterKinetic";
				break;
				case CorporationState.Corp2:
					if(chosenClass == ClasesStateEnum.CyberEngineer) return;
						chosenClass = ClasesStateEnum.CyberEngineer;
						class3Text.text = texts.GetLocalizationText("ui.corp2.CyberEngineer");
						className.text = texts.GetLocalizationText("ui.corp2.CyberEngineer");
						classDescription.text = texts.GetLocalizationText("ui.corp2.CyberEngineer.description");
						choosenLocalizationClass = "ui.corp2.CyberEngineer";
				break;
				case CorporationState.Corp3:
					if(chosenClass == ClasesStateEnum.MediumMaster) return;
						chosenClass = ClasesStateEnum.MediumMaster;
						class3Text.text = texts.GetLocalizationText("ui.corp3.MediumMaster");
						className.text = texts.GetLocalizationText("ui.corp3.MediumMaster");
						classDescription.text = texts.GetLocalizationText("ui.corp3.MediumMaster.description");
						choosenLocalizationClass = "ui.corp3.MediumMaster";
				break;
				case CorporationState.Corp4:
					if(chosenClass == ClasesStateEnum.Agent) return;
						chosenClass = ClasesStateEnum.Agent;
						class3Text.text = texts.GetLocalizationText("ui.corp4.Agent");
						className.text = texts.GetLocalizationText("ui.corp4.Agent");
						classDescription.text = texts.GetLocalizationText("ui.corp4.Agent.description");
						choosenLocalizationClass = "ui.corp4.Agent";
				break;
			}
			MakeChar();
		});
		
		//=============== Back and Next/Accept
		
		back.onClick.AddListener(() => {
			// Leaving discards the preview character and hides this screen without saving
			// anything.
			SFXManager.PlaySFX("UIpressNeutral");
			dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI,charModel);
			dispatcher.Dispatch(EventGlobal.E_UICreateCharacterHide);
			// The first `Pop` removes the show event pushed in `LoadView`. The second `Pop` takes
			// the previous screen's show event and dispatches it, which reopens that screen and
			// also removes it from the stack.
			screenMapModel.screenMapStack.Pop();
			dispatcher.Dispatch(screenMapModel.screenMapStack.Pop());
		});
		
		// Hover feedback for the button label: cyan on enter or select, and black on exit.
		AddEventTrigger(back.gameObject, EventTriggerType.PointerExit, ()=>{back.transform.GetChild(0).GetComponent<Text>().color = Color.black;});
		AddEventTrigger(back.gameObject, EventTriggerType.PointerEnter, ()=>{back.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;});
		AddEventTrigger(back.gameObject, EventTriggerType.Select, ()=>{back.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;});
		
		// Asks for a name through an edit-box pop-up. Nothing is saved unless the pop-up reports
		// its Yes status; any other result leaves the screen as it was.
		next.onClick.AddListener(() => {
			SFXManager.PlaySFX("UIpressNeutral");
			PopUpModel model = new PopUpModel(PopUpModel.PopUpType.PopUpEditBox, 
											texts.GetLocalizationText("ui.characterName.title"),
											texts.GetLocalizationText("ui.characterName.example"),
											texts.GetLocalizationText("ui.characternameadvice"),
											(PopUpReturnModel Result) =>{
												if(Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes){
													
													charModel.characterName = Result.text;
													
													// Checked before `SaveCharacter` appends, so an
													// empty character list marks the first character.
													// Its money is zeroed here, and the install branch
													// in `SaveCharacter` may then add 50: with the flag
													// set, money ends at 50.
													if(SaveLoadDelete._user.characters.Count==0){
														SaveLoadDelete._user.money = 0;
													}
													dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
														
													// Runs after the pop-up is hidden and before the
													// screen change, so the character and inventory are
													// already in the user data when `E_SaveProgress` is
													// dispatched last.
													SaveCharacter();
													
													dispatcher.Dispatch(EventGlobal.E_UICreateCharacterHide);
													dispatcher.Dispatch(EventGlobal.E_UIBorderScreenHide);
													dispatcher.Dispatch(EventGlobal.E_UICityScreenShow);
													// The preview object is removed only after the saved
													// model has been captured, so the city screen starts
													// without the creation preview.
													dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, charModel);
													dispatcher.Dispatch(EventGlobal.E_SaveProgress);
												}
											});
			dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, model);
		});
		
		AddEventTrigger(next.gameObject, EventTriggerType.PointerExit, ()=>{next.transform.GetChild(0).GetComponent<Text>().color = Color.black;});
		AddEventTrigger(next.gameObject, EventTriggerType.PointerEnter, ()=>{next.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;});
		AddEventTrigger(next.gameObject, EventTriggerType.Select, ()=>{next.transform.GetChild(0).GetComponent<Text>().color = Color.cyan;});
		
		
		
		
		//================ Gender
		
		male.onClick.AddListener(()=>
		{
			// Gender buttons always update the highlight. The preview is rebuilt only when the
			// gender differs from the one already on `charModel`.
			SFXManager.PlaySFX("UIpressNeutral");
			DisableAllGenderButton();
			male.GetComponent<Image>().sprite = enableGender;	
			male.transform.GetChild(0).GetComponent<Image>().color = Color.black;
			chosenGender = GenderState.Man;
			// A gender change needs a new preview object, not an update. The old one is deleted
			// and `currentGO` is cleared so that `MakeChar` dispatches create.
			if(charModel.gender != chosenGender){
				charModel.gender = chosenGender;
				dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI,charModel);
				charModel.currentGO = null;
				MakeChar();
			}
		});
		
		fimale.onClick.AddListener(()=>
		{
			SFXManager.PlaySFX("UIpressNeutral");
			DisableAllGenderButton();
			fimale.GetComponent<Image>().sprite = enableGender;	
			fimale.transform.GetChild(0).GetComponent<Image>().color = Color.black;
			chosenGender = GenderState.Woman;
			if(charModel.gender != chosenGender){
				charModel.gender = chosenGender;
				dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI,charModel);
				charModel.currentGO = null;
				MakeChar();
			}
		});
		// Sets the female highlight and gender directly instead of invoking the button.
		// `charModel` has no preview yet, so the Corp2 invoke below builds the first one with the
		// gender already set to `Woman`.
		fimale.GetComponent<Image>().sprite = enableGender;	
		fimale.transform.GetChild(0).GetComponent<Image>().color = Color.black;
		chosenGender = GenderState.Woman;
		
		// Starts the Corp2 → `class1` → `MakeChar` cascade that fills the screen and the preview.
		corp2.onClick.Invoke();//initial startup State
	}
	
	/// <summary>
	/// Parses "r,g,b" into a Color with alpha 1. It needs at least three comma-separated numbers,
	/// or it throws. Parsing uses the invariant culture, so the decimal separator is a dot.
	/// </summary>
	private Color parseColor(string color_string){
		float r = float.Parse(color_string.Split(new char[]{','})[0], CultureInfo.InvariantCulture);
		float g = float.Parse(color_string.Split(new char[]{','})[1], CultureInfo.InvariantCulture);
		float b = float.Parse(color_string.Split(new char[]{','})[2], CultureInfo.InvariantCulture);
		
		return new Color(r,g,b);
	}
	
	/// <summary>
	/// Rebuilds `charModel` from the current selections. Appearance and stats come from
	/// `BalanceManager` keys formed from the enum names. For example, Sniper with Woman reads
	/// `UICreateCharacterShow.Sniper.Woman.face_id`, and falls back to the given default when a key
	/// is absent.
	/// </summary>
	private void MakeChar() {
		charModel.charType = CharacterBuildModel.CharType.Character;
		charModel.characterPosition = new Vector3(0f,-2.7f,-7.71f);
		charModel.rotation = new Vector3(0f,180f,0f);
		charModel.gender = chosenGender;
		charModel.tag = "Player";


		// HP values are read from class-specific keys first, then from the `Default.Character`
		// keys, and finally fall back to 0.
		charModel.MaxHP = BalanceManager.Instance.GetIntValue (chosenClass.ToString () + ".MaxHP", "Default.Character.MaxHP", 0);
		charModel.HP = BalanceManager.Instance.GetIntValue(chosenClass.ToString () + ".HP", "Default.Character.HP", 0);
		Log.Write(charModel.MaxHP.ToString());
		Log.Write(charModel.HP.ToString());

		charModel.faceId = BalanceManager.Instance.GetI("UICreateCharacterShow." + chosenClass.ToString() +"." + chosenGender.ToString() + ".face_id", 1);		
		// The colour string goes through `parseColor`, so a configured value must be three
		// comma-separated numbers in invariant-culture format, like the default.
		charModel.headColor = parseColor(BalanceManager.Instance.GetS("UICreateCharacterShow." + chosenClass.ToString() +"." + chosenGender.ToString() + ".headColor", "0.65, 0.6, 0.6"));		
		charModel.hairId = 1;		
		// These weapon and armour names only drive the preview. `SaveCharacter` overwrites
		// `weaponName_2` and `armorName` with the class's starting items.
		charModel.weaponName_2 = BalanceManager.Instance.GetS("UICreateCharacterShow." + chosenClass.ToString() +"." + chosenGender.ToString() + ".weaponName", "Weap_sniper_energo_02");		
		charModel.armorName  = BalanceManager.Instance.GetS("UICreateCharacterShow." + chosenClass.ToString() +"." + chosenGender.ToString() + ".armorName", "");
		charModel.className = chosenClass;
		charModel.classLocalizationKey = choosenLocalizationClass;
		charModel.corporationLocalizationKey = corporationLocalizationKey;
		charModel.corporation = chosenCorp;
		charModel.lvl = 1;
		charModel.maxLvlToPlay = 1;
		
		// Assigns the three skill slots for each class. `CombatMedic` and `CyberEngineer` set
		// nothing, so they leave `skill1` to `skill3` with whatever values `charModel` already
		// holds.
		switch (charModel.className) {
		case ClasesStateEnum.Stormtrooper:
			charModel.skill1 = Skills.Stormtrooper_T1;
			charModel.skill2 = Skills.Stormtrooper_T2;
			charModel.skill3 = Skills.Stormtrooper_T3;
			break;
		case ClasesStateEnum.Destructor:
			charModel.skill1 = Skills.Destructor_T1;
			charModel.skill2 = Skills.Destructor_T2;
			charModel.skill3 = Skills.Destructor_T3;
			break;
		case ClasesStateEnum.Agent:
			charModel.skill1 = Skills.Agent_T1;
			charModel.skill2 = Skills.Agent_T2;
			charModel.skill3 = Skills.Agent_T3;
			break;
		case ClasesStateEnum.CombatKinetic:
			charModel.skill1 = Skills.BattleKinekt_T1;
			charModel.skill2 = Skills.BattleKinekt_T2;
			charModel.skill3 = Skills.BattleKinekt_T3;
			break;
		case ClasesStateEnum.MasterKinetic:
			charModel.skill1 = Skills.MasterKinekt_T1;
			charModel.skill2 = Skills.MasterKinekt_T2;
			charModel.skill3 = Skills.MasterKinekt_T3;
			break;
		case ClasesStateEnum.MilitaryKinetic:
			charModel.skill1 = Skills.WarKinekt_T1;
			charModel.skill2 = Skills.WarKinekt_T2;
			charModel.skill3 = Skills.WarKinekt_T3;
			break;
		case ClasesStateEnum.MediumDestructor:
			charModel.skill1 = Skills.DestroyerPsyMedium_T1;
			charModel.skill2 = Skills.DestroyerPsyMedium_T2;
			charModel.skill3 = Skills.DestroyerPsyMedium_T3;
			break;
		case ClasesStateEnum.MediumGuardian:
			charModel.skill1 = Skills.GuardPsyMedium_T1;
			charModel.skill2 = Skills.GuardPsyMedium_T2;
			charModel.skill3 = Skills.GuardPsyMedium_T3;
			break;
		case ClasesStateEnum.MediumMaster:
			charModel.skill1 = Skills.MasterPsyMedium_T1;
			charModel.skill2 = Skills.MasterPsyMedium_T2;
			charModel.skill3 = Skills.MasterPsyMedium_T3;
			break;
		case ClasesStateEnum.Sniper:
			charModel.skill1 = Skills.Sniper_T1;
			charModel.skill2 = Skills.Sniper_T2;
			charModel.skill3 = Skills.Sniper_T3;
			break;
		case ClasesStateEnum.CombatMedic:
			break;
		case ClasesStateEnum.CyberEngineer:
			break;
		}
		
		// A null `currentGO` means no preview exists yet, so it is created; otherwise the existing
		// preview is updated in place.
		if(charModel.currentGO == null){
			dispatcher.Dispatch(EventGlobal.E_CreateCharacterInUI, charModel);
		} else {
			dispatcher.Dispatch(EventGlobal.E_UpdateCharacterInUI, charModel);
		}
		// Runs after the dispatch. With `lvl` set to 1 above, the factor `(lvl - 1)` is 0, so
		// `MaxHP` is unchanged here.
		charModel.MaxHP += BalanceManager.Instance.GetI(charModel.className.ToString() + ".HPgainPerLvl", 0) * ( charModel.lvl - 1 );
	}
	
	/// <summary>
	/// The `new` modifier hides the base `RemoveView` with an empty body. Calls made through this
	/// type do nothing, while calls made through a `BaseView` reference reach the base version.
	/// </summary>
	public new void RemoveView () {
		
	}
	
	/// <summary>
	/// Resets all four corporation buttons to the unselected sprite and icon tint; each handler
	/// then highlights its own button.
	/// </summary>
	private void DisableAllCorpButton(){
		corp1.GetComponent<Image>().sprite = disableCorpandClass;		
		corp1.transform.GetChild(0).GetComponent<Image>().color = new Color32(104,240,245,255);
		
		corp2.GetComponent<Image>().sprite = disableCorpandClass;		
		corp2.transform.GetChild(0).GetComponent<Image>().color = new Color32(104,240,245,255);
		
		corp3.GetComponent<Image>().sprite = disableCorpandClass;		
		corp3.transform.GetChild(0).GetComponent<Image>().color = new Color32(104,240,245,255);
		
		corp4.GetComponent<Image>().sprite = disableCorpandClass;		
		corp4.transform.GetChild(0).GetComponent<Image>().color = new Color32(104,240,245,255);
		
	}
	
	/// <summary>
	/// Resets both gender buttons to the unselected sprite and icon tint before one is highlighted.
	/// </summary>
	private void DisableAllGenderButton(){
		male.GetComponent<Image>().sprite = disableGender;
		male.transform.GetChild(0).GetComponent<Image>().color = new Color32(104,240,245,255);
		
		fimale.GetComponent<Image>().sprite = disableGender;
		fimale.transform.GetChild(0).GetComponent<Image>().color = new Color32(104,240,245,255);
	}
	
	/// <summary>
	/// Resets the three class buttons. Here the tint goes on the label `Text` objects, not on child
	/// images.
	/// </summary>
	private void DisableAllClassButton(){
		class1.GetComponent<Image>().sprite = disableCorpandClass;		
		class1Text.color = new Color32(104,240,245,255);
		
		class2.GetComponent<Image>().sprite = disableCorpandClass;		
		class2Text.color = new Color32(104,240,245,255);
		
		class3.GetComponent<Image>().sprite = disableCorpandClass;		
		class3Text.color = new Color32(104,240,245,255);
	}
	
	/// <summary>
	/// Finalises `charModel` and stores it. `characterName` must already be set, and the character
	/// list must not yet include this character, because its count gives both the new id and the
	/// first-character check.
	/// </summary>
	private void SaveCharacter () {
		// Ids are zero-based positions. With two saved characters the new id is 2, which matches
		// its index after the `Add` at the end.
		charModel.characterid = SaveLoadDelete._user.characters.Count;
		charModel.iridium = 0;
		
		// Applies the stored level-1 results once. It sets iridium, adds 50 money, records the
		// level-1 rating and ideal points, and raises `lvl` and `maxLvlToPlay` from 1 to 2.
		if(PlayerPrefs.GetInt (_needInstallKey, 0) == 1){
			int irridium = charModel.iridium + PlayerPrefs.GetInt(_irridiumKey, 0);
			charModel.iridium = irridium;
			
			SaveLoadDelete._user.money += 50;
			
			int rating = PlayerPrefs.GetInt (_ratingKey, 0);
			int idealRating = PlayerPrefs.GetInt(_idealRatingKey, 0);
			charModel.rating.Add(new SaveObjectIntInt(1, rating));
			charModel.idealRating.Add(new SaveObjectIntInt(1,idealRating));
			charModel.lvl ++;
			charModel.maxLvlToPlay ++;
			// Applies one level's HP gain for the level added above and fills HP to the new
			// maximum.
			charModel.MaxHP += BalanceManager.Instance.GetI(chosenClass.ToString() + ".HPgainPerLvl", 0);
			charModel.HP = charModel.MaxHP;
			
			int battleRating = charModel.GetBasicBattleRating();
			// Only raises `battleRating` when it is at least 25 below the basic value. For
			// example, with a basic value of 100, a current 75 becomes 100, while a current 76
			// stays 76.
			if(charModel.battleRating <= (battleRating-25)){
				charModel.battleRating = battleRating;
			}
			
			// Clearing the flag and saving right away keeps later characters from receiving the
			// same bonus.
			PlayerPrefs.SetInt (_needInstallKey, 0);
			PlayerPrefs.Save();
		}
		// The new character becomes the last-played one, whether or not the install branch ran.
		SaveLoadDelete._user.lastPlayedCharacterId = charModel.characterid;
		
		// The starting items come from class-keyed balance entries. Any lookup that yields null
		// gets an empty name and is left out of the inventory.
		CharacterInventoryModel inventory = new CharacterInventoryModel();
			
			CharacterItemModel item1 = itemManager.GetItem(BalanceManager.Instance.GetS (chosenClass.ToString () + ".startWeapon1", ""));
			if(item1 != null ) {
				charModel.weaponName_1 = item1.systemName;
				inventory.AddItem(item1);
			} else {
				charModel.weaponName_1 = "";
			}
			
			CharacterItemModel item2 = itemManager.GetItem(BalanceManager.Instance.GetS (chosenClass.ToString () + ".startWeapon2", ""));
			if(item2 != null ) {
				charModel.weaponName_2 = item2.systemName;
				inventory.AddItem(item2);
			} else {
				charModel.weaponName_2 = "";
			}
			
			CharacterItemModel startArmor = itemManager.GetItem(BalanceManager.Instance.GetS (chosenClass.ToString () + ".startArmor", ""));
			if(startArmor != null ) {
				charModel.armorName = startArmor.systemName;
				inventory.AddItem(startArmor);
			} else {
				charModel.armorName = "";
			}
		// Both lists start empty for each new character. Only the first character gets entries, in
		// the block below.
		charModel.activeItems = new System.Collections.Generic.List<string>();
		charModel.activeBoosters = new System.Collections.Generic.List<string>();
		
		// A starter kit for the very first character. `AidItem` (5), `teleporter` (10) and
		// `assault_grenade` (5) go both to the inventory and to `activeItems`, which makes 20
		// active entries. The five other item types go to the inventory only, 5 of each.
		if(SaveLoadDelete._user.characters.Count == 0){
			string itemID = "AidItem";
			int count = 5;
			CharacterItemModel e = WeaponsManager.instance.GetItem(itemID);
			for(int i = 0; i < count; i ++) {
				inventory.AddItem(e);
				charModel.activeItems.Add(e.itemPrefabName);
			}
			
			itemID = "teleporter";
			count = 10;
			e = WeaponsManager.instance.GetItem(itemID);
			for(int i = 0; i < count; i ++) {
				inventory.AddItem(e);
				charModel.activeItems.Add(e.itemPrefabName);
			}
			
			itemID = "assault_grenade";
			count = 5;
			e = WeaponsManager.instance.GetItem(itemID);
			for(int i = 0; i < count; i ++) {
				inventory.AddItem(e);
				charModel.activeItems.Add(e.itemPrefabName);
			}
			
			itemID = "circular_shield";
			count = 5;
			e = WeaponsManager.instance.GetItem(itemID);
			for(int i = 0; i < count; i ++) {
				inventory.AddItem(e);
			}
			itemID = "stimulant";
			count = 5;
			e = WeaponsManager.instance.GetItem(itemID);
			for(int i = 0; i < count; i ++) {
				inventory.AddItem(e);
			}
			
			itemID = "hologram";
			count = 5;
			e = WeaponsManager.instance.GetItem(itemID);
			for(int i = 0; i < count; i ++) {
				inventory.AddItem(e);
			}
			
			itemID = "stunning_grenade";
			count = 5;
			e = WeaponsManager.instance.GetItem(itemID);
			for(int i = 0; i < count; i ++) {
				inventory.AddItem(e);
			}
			
			itemID = "smoke_grenade";
			count = 5;
			e = WeaponsManager.instance.GetItem(itemID);
			for(int i = 0; i < count; i ++) {
				inventory.AddItem(e);
			}
		}	
			
			
		
		
		// The character and its inventory are appended together, so the two lists grow in step.
		SaveLoadDelete._user.characters.Add(charModel);
		SaveLoadDelete._user.inventory.Add(inventory);
		
		// Pushes the saved model into the injected singleton, and then that singleton into the
		// static instance, so later screens see the new character.
		charModelSingleton.UpdateField(charModel);
		CharacterBuildModel.instance.UpdateField(charModelSingleton);
		
		Log.Write("Create Character with class:" + charModel.className +
			" - and ID = " + charModel.characterid + " and max hp:" + charModel.MaxHP);
	}
}
