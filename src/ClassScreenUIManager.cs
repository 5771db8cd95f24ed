/*
 * Runs the class-selection step of character creation. Each time the panel is enabled it fills
 * three class buttons from the chosen corporation, re-wires the button handlers, restores the last
 * selection and dresses the preview model in that class's suit. Picking a class recolours the
 * buttons, stores the class in GlobalData and refreshes the preview and the localized description.
 * Next builds a Character from GlobalData with starting gear that depends on class and gender,
 * then either opens the first story mission or saves and opens the game menu. Coroutines poll
 * static reply buffers, render the shot camera to a PNG and time an error popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// Implements IUnloadMemory; Unload only drops the cached customization and armor references.
/// </summary>
public class ClassScreenUIManager : MonoBehaviour, IUnloadMemory {

	public Button class1;
	public Button class2;
	public Button class3;
	public Button back;
	public Button next;

	public Text description;

	/// <summary>
	/// _classUIState is the currently highlighted button. _oldClassUIState is captured when Back is
	/// pressed and re-applied on the next OnEnable, so the selection survives leaving and
	/// returning.
	/// </summary>
	private ClassUIState _classUIState;
	private ClassUIState _oldClassUIState;


	/// <summary>
	/// Each field maps one of the three buttons to a class; concrettClass is the class of the
	/// current selection and is what CustomizationChangeClasses reads.
	/// </summary>
	private ClasesStateEnum skillclass1;
	private ClasesStateEnum skillclass2;
	private ClasesStateEnum skillclass3;
	private ClasesStateEnum concrettClass;

	private string class1Description = "Class 1 Description";
	private string class2Description = "Class 2 Description";
	private string class3Description = "Class 3 Description";

	[Header("Customization:")]
	public float defaultAnglePlatform = 195f;
	[Space(4)]
	private CharacterCustomization.InventoryCustomizationManager customizationManagerWoman;
	private CharacterCustomization.InventoryCustomizationManager customizationManagerMan;
	
	private GameObject armGO;
	/// <summary>
	/// Prefix joined to armor prefab names, e.g. "man" + "_sniper_suit_03" loads
	/// Prefabs/Armors/Prefabs/man_sniper_suit_03.
	/// </summary>
	private string armName = "wom";

	private CharacterCustomization.InventoryCustomizationManager currentCustomizationManager;


	public CharSelectPacket_04 charSelPacket;

	private CreateCharPacketPacket_05 packet_createPlayerInfo;
	/// <summary>
	/// Static so a network reply can be written from elsewhere; WaitForAnswer polls it until it is
	/// non-empty and resets it to empty after reading.
	/// </summary>
	public static string createPlayerInfo_buffer = string.Empty;

	/// <summary>
	/// Runs on every show of the panel, so all UI state is rebuilt here rather than once.
	/// </summary>
	private void OnEnable ()
	{
		customizationManagerMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterCustomization.InventoryCustomizationManager> ();
		customizationManagerWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterCustomization.InventoryCustomizationManager> ();

		if (!Castomization_UI_Bridge.instance.cameraCustomization.Active) {
						Castomization_UI_Bridge.instance.cameraCustomization.Active = true;
				}

		// Listeners are removed before being added because OnEnable repeats; without this each
		// reopen would stack another handler and one click would fire several times.
		class1.onClick.RemoveAllListeners ();
		class2.onClick.RemoveAllListeners ();
		class3.onClick.RemoveAllListeners ();
		back.onClick.RemoveAllListeners ();
		next.onClick.RemoveAllListeners ();


		Castomization_UI_Bridge.instance.turnTable.transform.rotation = Quaternion.Euler (0, defaultAnglePlatform, 0);

		// Gender chooses both the preview model to dress and the armor prefix.
		if (GlobalData.userGender == GenderState.Man) {
				currentCustomizationManager = customizationManagerMan;
			armName = "man";
		} else {
						currentCustomizationManager = customizationManagerWoman;
			armName = "wom";
		}

		// Only Corp2 and Corp4 assign classes; the other cases leave the three fields with
		// whatever values they already held.
		switch (GlobalData.corporation) {
		case CorporationState.Corp1:

				break;
		case CorporationState.Corp2:
				skillclass1 = ClasesStateEnum.Sniper;
				skillclass2 = ClasesStateEnum.CyberEngineer;
				skillclass3 = ClasesStateEnum.CombatMedic;
				break;
		case CorporationState.Corp3:
				break;
		case CorporationState.Corp4:
				skillclass1 = ClasesStateEnum.Destructor;
				skillclass2 = ClasesStateEnum.Stormtrooper;
				skillclass3 = ClasesStateEnum.Agent;
				break;
		}

		// Each button's label is the Text on its first child, filled from the localization key for
		// its class.
		class1.transform.GetChild (0).GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText(GlobalData.instance.GetLocalizationKeybyClassName(skillclass1));
		class2.transform.GetChild (0).GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText(GlobalData.instance.GetLocalizationKeybyClassName(skillclass2));
		class3.transform.GetChild (0).GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText(GlobalData.instance.GetLocalizationKeybyClassName(skillclass3));

		class1.onClick.AddListener (() => {
						ChangeClassState (ClassUIState.Class1);
				});

		class2.onClick.AddListener (() => {
			ChangeClassState(ClassUIState.Class2);
		});

		class3.onClick.AddListener (() => {
			ChangeClassState(ClassUIState.Class3);
		});

		// Back returns to the corporation screen, strips the preview's equipment, remembers the
		// selection for the next OnEnable and re-enables Next.
		back.onClick.AddListener (() => {
						UIManager.instance.ChangeScr(gameObject, UIManager.instance.Corporation, false);
			currentCustomizationManager.SlotClearAll ();
			_oldClassUIState = _classUIState;
			next.enabled = true;
				});

		next.onClick.AddListener (() => {
						CreatePlayerInfo ();
				});

		// Until Back has been pressed once, _oldClassUIState holds the enum's default value.
		ChangeClassState (_oldClassUIState);

		CustomizationChangeClasses ();
	}

	/// <summary>
	/// Resolves the new button and class, then the previous button from _classUIState, which must
	/// be read before it is overwritten below. Going from Class1 to Class2 dims class1 and
	/// highlights class2; re-selecting the same state dims then highlights the same button, so it
	/// ends highlighted. A state outside Class1–Class3 highlights nothing and leaves concrettClass
	/// unchanged.
	/// </summary>
	public void ChangeClassState(ClassUIState setState)
	{
		GameObject currnetImage = null;
		switch (setState) {

		case ClassUIState.Class1:
			currnetImage = class1.gameObject;
			concrettClass = skillclass1;
				break;
		case ClassUIState.Class2:
			currnetImage = class2.gameObject;
				concrettClass = skillclass2;
				break;
		case ClassUIState.Class3:
			currnetImage = class3.gameObject;
				concrettClass = skillclass3;
				break;
		}

		GameObject oldImage = null;
		switch (_classUIState) {
		case ClassUIState.Class1:
			oldImage = class1.gameObject;
			break;
		case ClassUIState.Class2:
			oldImage = class2.gameObject;
			break;
		case ClassUIState.Class3:
			oldImage = class3.gameObject;
			break;
		
			}
		
		if (oldImage != null) {
			// Dim tint with alpha 125; the selected tint below uses alpha 210, so the chosen
			// button stands out.
			oldImage.GetComponent<Image>().color = new Color32 (7, 68, 96, 125);
		}

		if (currnetImage != null) {
			currnetImage.GetComponent<Image>().color = new Color32 (77, 128, 148, 210);
		}
		_classUIState = setState;
		// CreatePlayerInfo reads the class back from GlobalData, so this must be set before Next
		// is pressed.
		GlobalData.skillsClass = concrettClass;

		CustomizationChangeClasses ();

		Log.Write("WTF===============" + concrettClass);
		// The description key is the class's name key plus ".description".
		description.text = LocalizationManager.instance.GetLocalizationText (GlobalData.instance.GetLocalizationKeybyClassName (concrettClass) + ".description");
	}

	/// <summary>
	/// Disables Next and shows the preload panel while it runs, copies identity and appearance from
	/// GlobalData into a new Character, then adds gear and skills before routing on.
	/// </summary>
	public void CreatePlayerInfo()
	{
		next.enabled = false;
		UIManager.instance.StartScr (UIManager.instance.PreloadPanel, false);
		Character character = new Character ();
		character.playerName = GlobalData.playerName;
		character.userRase = GlobalData.userRase;
		character.userGender = GlobalData.userGender;
		character.corporation = GlobalData.corporation;
		character.skillsClass = GlobalData.skillsClass;

		character.faceID = GlobalData.faceID;
		character.hairID = GlobalData.hairID;
		character.hairColor = GlobalData.hairColor;
		character.headColor = GlobalData.headColor;
		character.lvl = GlobalData.lvl;
		// Sniper, Destructor and Stormtrooper share the pistol in slot 1 and get a class weapon in
		// slot 2 and a class suit. Agent, CyberEngineer and CombatMedic set no gear here.
		switch (GlobalData.skillsClass) 
		{
		case(ClasesStateEnum.Sniper):
			character.weaponSlot_1.itemId = 1;
			character.weaponSlot_1.itemName = "id_1";
			character.weaponSlot_1.ItemPrefabName = "Weap_pistol_phys_01";
			character.weaponSlot_1.IconName = "Weap_pistol_phys_01";
			character.weaponSlot_1.itemCount = 1;

			character.weaponSlot_2.itemId = 4;
			character.weaponSlot_2.itemName = "EnergoSniperRifle";
			character.weaponSlot_2.ItemPrefabName = "Weap_sniper_energo_02";
			character.weaponSlot_2.IconName = "Weap_sniper_energo_02";
			character.weaponSlot_2.itemCount = 1;

			// The suit item differs by gender: a Woman gets the "wom_" suit, any other gender the
			// "man_" one.
			if (GlobalData.userGender == GenderState.Woman) 
				{
					character.armorSlot.itemId = 106;
					character.armorSlot.itemName = "wom_sniper_suit_03";
					character.armorSlot.ItemPrefabName = "wom_sniper_suit_03";
					character.armorSlot.IconName = "wom_sniper_suit_03";
					character.armorSlot.itemCount = 1;

				} 
			else 
				{
					character.armorSlot.itemId = 103;
					character.armorSlot.itemName = "man_sniper_suit_03";
					character.armorSlot.ItemPrefabName = "man_sniper_suit_03";
					character.armorSlot.IconName = "man_sniper_suit_03";
					character.armorSlot.itemCount = 1;
				}
			break;
		case(ClasesStateEnum.Destructor):
			character.weaponSlot_1.itemId = 1;
			character.weaponSlot_1.itemName = "id_1";
			character.weaponSlot_1.ItemPrefabName = "Weap_pistol_phys_01";
			character.weaponSlot_1.IconName = "Weap_pistol_phys_01";
			character.weaponSlot_1.itemCount = 1;

			character.weaponSlot_2.itemId = 3;
			character.weaponSlot_2.itemName = "winch_en_01";
			character.weaponSlot_2.ItemPrefabName = "Weap_winch_energo_02";
			character.weaponSlot_2.IconName = "Weap_winch_energo_02";
			character.weaponSlot_2.itemCount = 1;
			if (GlobalData.userGender == GenderState.Woman) 
				{


					character.armorSlot.itemId = 111;
					character.armorSlot.itemName = "wom_war_destructor_03";
					character.armorSlot.ItemPrefabName = "wom_war_destructor_03";
					character.armorSlot.IconName = "wom_war_destructor_03";
					character.armorSlot.itemCount = 1;


				} 
			else 
				{


					character.armorSlot.itemId = 108;
					character.armorSlot.itemName = "man_war_destructor_03";
					character.armorSlot.ItemPrefabName = "man_war_destructor_03";
					character.armorSlot.IconName = "man_war_destructor_03";
					character.armorSlot.itemCount = 1;
				}
			break;
		case(ClasesStateEnum.Stormtrooper):
			character.weaponSlot_1.itemId = 1;
			character.weaponSlot_1.itemName = "id_1";
			character.weaponSlot_1.ItemPrefabName = "Weap_pistol_phys_01";
			character.weaponSlot_1.IconName = "Weap_pistol_phys_01";
			character.weaponSlot_1.itemCount = 1;

			character.weaponSlot_2.itemId = 27;
			character.weaponSlot_2.itemName = "id_27";
			character.weaponSlot_2.ItemPrefabName = "Weap_automat_phys_01";
			character.weaponSlot_2.IconName = "Weap_automat_phys_01";
			character.weaponSlot_2.itemCount = 1;

			if (GlobalData.userGender == GenderState.Woman) 
				{


					character.armorSlot.itemId = 112;
					character.armorSlot.itemName = "wom_war_storm_trooper_03";
					character.armorSlot.ItemPrefabName = "wom_war_storm_trooper_03";
					character.armorSlot.IconName = "wom_war_storm_trooper_03";
					character.armorSlot.itemCount = 1;


				} 
			else 
				{


					character.armorSlot.itemId = 109;
					character.armorSlot.itemName = "man_war_storm_trooper_03";
					character.armorSlot.ItemPrefabName = "man_war_storm_trooper_03";
					character.armorSlot.IconName = "man_war_storm_trooper_03";
					character.armorSlot.itemCount = 1;
				}
			break;
		
		case(ClasesStateEnum.Agent):

				break;
		case(ClasesStateEnum.CyberEngineer):

				break;
		case(ClasesStateEnum.CombatMedic):

				break;
		// Any class not listed gets only the pistol, placed in slot 2.
		default:
				character.weaponSlot_2.itemId = 1;
				character.weaponSlot_2.itemName = "id_1";
				character.weaponSlot_2.ItemPrefabName = "Weap_pistol_phys_01";
				character.weaponSlot_2.IconName = "Weap_pistol_phys_01";
				character.weaponSlot_2.itemCount = 1;
			break;
		}

		// Skill slots are the same for every class.
		character.skillSlot_1.skillId = 1;
		character.skillSlot_2.skillId = 3;
		character.skillSlot_3.skillId = 5;

		character.passives_names = new List<string>();
		character.UpdateGlobalDataChar();

		Log.Write (GlobalData.firsttime.ToString ());

		// On a first run the level is "Chapter" + 1 + "Level" + 1 = "Chapter1Level1" with quest 1
		// and no save; otherwise the game is saved under userName before the game menu opens.
		if (GlobalData.firsttime) 
		{
			GlobalData.levelName = "Chapter" + 1 + "Level" + 1;
			GlobalData.currentQuestId = 1;
			UIManager.instance.ChangeScr(gameObject, UIManager.instance.StoryMissions, false); //First Mission
		} 
		else
		{
			SaveLoadDelete.Save(GlobalData.userName);
			UIManager.instance.ChangeScr(gameObject, UIManager.instance.GameMenu, false);
		}
		
		Log.Write("createPlayerInfo sucsessful!");
		
		// All the work above is synchronous, so Next and the preload panel are restored before the
		// method returns.
		next.enabled = true;
		UIManager.instance.CloseScr (UIManager.instance.PreloadPanel, false);
	}

	/// <summary>
	/// Polls every 0.1 s until createPlayerInfo_buffer is non-empty, then parses it. On "OK" it
	/// requests character data with playerId 0 and waits for it; either way the buffer is reset to
	/// empty so a later wait does not read this reply again.
	/// </summary>
	IEnumerator WaitForAnswer() 
	{
		while(createPlayerInfo_buffer == string.Empty) 
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		packet_createPlayerInfo.reciveBuffer = createPlayerInfo_buffer;
		packet_createPlayerInfo.RecivePacket();

		if(packet_createPlayerInfo.result == "OK")
		{
			Log.Write("createPlayerInfo sucsessful!");

			// Cleared before sending so WaitForCharData waits for the new reply instead of a stale
			// one.
			CharSelect.charSelect_buffer = string.Empty;
			charSelPacket = new CharSelectPacket_04 ();
			charSelPacket.playerId = 0;
			charSelPacket.SendPacket ();
			StartCoroutine (WaitForCharData ());

			
			createPlayerInfo_buffer = string.Empty;
			next.enabled = true;
			UIManager.instance.CloseScr (UIManager.instance.PreloadPanel, false);
		}
		else
		{
			Log.Write("createPlayerInfo failed!");
			// The popup is shown for three seconds by ShowError.
			StartCoroutine(ShowError("Login failed!"));

			createPlayerInfo_buffer = string.Empty;
			next.enabled = true;
			UIManager.instance.CloseScr (UIManager.instance.PreloadPanel, false);
		}
	}

	/// <summary>
	/// Polls the static character-select buffer every 0.1 s, parses the reply, clears the buffer
	/// and opens the game menu.
	/// </summary>
	IEnumerator WaitForCharData() 
	{
		while(CharSelect.charSelect_buffer == string.Empty) 
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		charSelPacket.reciveBuffer = CharSelect.charSelect_buffer;
		charSelPacket.RecivePacket();
		CharSelect.charSelect_buffer = string.Empty;

		UIManager.instance.ChangeScr(gameObject, UIManager.instance.GameMenu, false);
	}

	/// <summary>
	/// Places the shot camera by gender, renders it into its target texture and copies that into a
	/// Texture2D. RenderTexture.active must point at the target before ReadPixels, which reads from
	/// the active render texture, and is restored afterwards.
	/// </summary>
	IEnumerator SavePlayerSprite(string charName)
	{
		if (GlobalData.userGender == GenderState.Woman) {
			Castomization_UI_Bridge.instance.shotCamera.transform.position = new Vector3(-0.09f, 6.045f, 1f);
		} else {
			Castomization_UI_Bridge.instance.shotCamera.transform.position = new Vector3(-0.005f, 6.188f, 1f);
		}
		Castomization_UI_Bridge.instance.shotCamera.gameObject.SetActive(true);

		Log.Write("asdfghjkl;");
		RenderTexture currentRT = RenderTexture.active;
		RenderTexture.active = Castomization_UI_Bridge.instance.shotCamera.GetComponent<Camera>().targetTexture;
		Castomization_UI_Bridge.instance.shotCamera.GetComponent<Camera>().Render();
		Texture2D image = new Texture2D(Castomization_UI_Bridge.instance.shotCamera.GetComponent<Camera>().targetTexture.width, Castomization_UI_Bridge.instance.shotCamera.GetComponent<Camera>().targetTexture.height);   
		image.ReadPixels(new Rect(0, 0, Castomization_UI_Bridge.instance.shotCamera.GetComponent<Camera>().targetTexture.width, Castomization_UI_Bridge.instance.shotCamera.GetComponent<Camera>().targetTexture.height), 0, 0);
		image.Apply();
		RenderTexture.active = currentRT;
				
		// The sprite covers a 256×256 rect, but the PNG below is encoded from sprite.texture,
		// which is the whole image at the render texture's size.
		Sprite sprite = Sprite.Create(image, new Rect(0f, 0f, 256f, 256f), new Vector2(0,0));
		
		byte[] bytes = sprite.texture.EncodeToPNG(); 
		// Written as Player_<charName>.png in the folder SaveLoadDelete.GetPatch returns.
		string path = Path.Combine(SaveLoadDelete.GetPatch(),"Player_" + charName + ".png");
		File.WriteAllBytes(path, bytes);

		Castomization_UI_Bridge.instance.shotCamera.GetComponent<Camera>().gameObject.SetActive(false);
		
		Resources.UnloadUnusedAssets();
		// Everything runs before this single yield, so the capture finishes within the first step
		// of the coroutine.
		yield return null;
	}

	/// <summary>
	/// Shows the shared error popup for three seconds, then hides it.
	/// </summary>
	IEnumerator ShowError (string text)
	{
		UIManager.instance.ErrorPopup.SetActive (true);

		yield return new WaitForSeconds (3f);

		UIManager.instance.ErrorPopup.SetActive (false);
	}

	/// <summary>
	/// For each class it knows, clears the preview's slots, then loads and equips the suit prefab
	/// named from armName. CombatMedic uses the "_cybertechnician_suit_03" prefab. Any other value
	/// leaves the preview as it is.
	/// </summary>
	private void CustomizationChangeClasses()
	{
		if (concrettClass == ClasesStateEnum.Sniper) {
			currentCustomizationManager.SlotClearAll ();
			armGO = Resources.Load ("Prefabs/Armors/Prefabs/" + armName + "_sniper_suit_03") as GameObject;
			currentCustomizationManager.SetSlotGroupPrefab (armGO);
		} else if (concrettClass == ClasesStateEnum.CyberEngineer) {
			currentCustomizationManager.SlotClearAll ();
			armGO = Resources.Load ("Prefabs/Armors/Prefabs/" + armName + "_cyberengineer_suit_03") as GameObject;
			currentCustomizationManager.SetSlotGroupPrefab (armGO);
		} else if (concrettClass == ClasesStateEnum.CombatMedic) {
			currentCustomizationManager.SlotClearAll ();
			armGO = Resources.Load ("Prefabs/Armors/Prefabs/" + armName + "_cybertechnician_suit_03") as GameObject;
			currentCustomizationManager.SetSlotGroupPrefab (armGO);
		} else if (concrettClass == ClasesStateEnum.Agent) {
			currentCustomizationManager.SlotClearAll ();
			armGO = Resources.Load ("Prefabs/Armors/Prefabs/" + armName + "_war_agent_03") as GameObject;
			currentCustomizationManager.SetSlotGroupPrefab (armGO);
		} else if (concrettClass == ClasesStateEnum.Destructor) {
			currentCustomizationManager.SlotClearAll ();
			armGO = Resources.Load ("Prefabs/Armors/Prefabs/" + armName + "_war_destructor_03") as GameObject;
			currentCustomizationManager.SetSlotGroupPrefab (armGO);
		} else if (concrettClass == ClasesStateEnum.Stormtrooper) {
			currentCustomizationManager.SlotClearAll ();
			armGO = Resources.Load ("Prefabs/Armors/Prefabs/" + armName + "_war_storm_trooper_03") as GameObject;
			currentCustomizationManager.SetSlotGroupPrefab (armGO);
		}

	}

	/// <summary>
	/// Only nulls the references; the objects themselves are not destroyed here.
	/// </summary>
	public void Unload()
	{
		customizationManagerWoman = null;
		customizationManagerMan = null;
		armGO = null;
		currentCustomizationManager = null;
	}
}
