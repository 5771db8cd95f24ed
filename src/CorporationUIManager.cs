/*
 * Runs the corporation-choice step of character customization. On enable it picks the man or woman
 * character from GlobalData.userGender, loads that gender's corporation prefabs from Resources
 * once, and wires four corporation buttons plus back and next. Every selection goes through
 * ChangeCorporationState, which swaps logo sprites and tint between the previous and the new
 * button, shows the localized description, stores the choice in GlobalData.corporation and applies
 * the matching slot-group prefab to the character. Unload drops the cached prefabs and component
 * references, so the next OnEnable fetches and loads them again.
 */
using UnityEngine;
using CharacterCustomization;
using UnityEngine.UI;

public class CorporationUIManager : MonoBehaviour, IUnloadMemory {

		/// <summary>
		/// The corporation buttons are searched by child name, so each one needs a child "Logo"
		/// Image and a child "Color" Image.
		/// </summary>
		public Button corp1, corp2, corp3, corp4, back, next;
		public Text description;


		/// <summary>
		/// Both arrays are indexed 0 to 3 in button order. ChangeCorporationState puts
		/// standartCorporation[i] on the button being left and activeCorporation[i] on the one
		/// being chosen, so each array needs at least four sprites.
		/// </summary>
		public Sprite[] standartCorporation;
		public Sprite[] activeCorporation;

		/// <summary>
		/// This is the last applied selection. ChangeCorporationState reads it first to reset the
		/// previous button before it styles the new one.
		/// </summary>
		private CorporationState _corporatiponState;

		private string corp1Description = "Corpjration 1 Description";
		private string corp2Description = "Corpjration 2 Description";
		private string corp3Description = "Corpjration 3 Description";
		[Header ("Customization:")]
		private CharacterCustomizationManager customizationManagerWoman;

		private CharacterCustomizationManager customizationManagerMan;
		private CharacterCustomizationManager currentCustomizationManager;
		private CharacterCustomization.GlowPartModel currenGlowCharacter;

		/// <summary>
		/// This points at either the man array or the woman array, chosen in OnEnable. Back
		/// restores element 0, and each corporation uses the element one past its state's integer
		/// value.
		/// </summary>
		private GameObject[] corporationCustomization;
		private GameObject[] corporationCustomizationMan;
		private GameObject[] corporationCustomizationWom;


        public CharSelectPacket_04 charSelPacket;


		private void OnEnable () {

				// The managers are fetched before LoadDataCustomization because that method reads
				// their PathToResourceCorporation.
				customizationManagerMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterCustomization.CharacterCustomizationManager> ();
				customizationManagerWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterCustomization.CharacterCustomizationManager> ();
				LoadDataCustomization ();

				// The camera is turned on here and only turned off by next, so leaving through
				// back keeps it active.
				if (!Castomization_UI_Bridge.instance.cameraCustomization.Active) {
						Castomization_UI_Bridge.instance.cameraCustomization.Active = true;
				}

				// Any gender other than Man takes the woman branch. The array picked here is the
				// one LoadDataCustomization has just filled for the same gender.
				if (GlobalData.userGender == GenderState.Man) {
						currentCustomizationManager = customizationManagerMan;
						currenGlowCharacter = Castomization_UI_Bridge.instance.manGO.GetComponent<GlowPartModel> ();
						corporationCustomization = corporationCustomizationMan; 
				} else {
						currentCustomizationManager = customizationManagerWoman;
						currenGlowCharacter = Castomization_UI_Bridge.instance.womanGO.GetComponent<GlowPartModel> ();
						corporationCustomization = corporationCustomizationWom;
				}

				// This clears any glow left on the character's parts before the screen focuses on
				// the body.
				currenGlowCharacter.ClearGlow ();

				Castomization_UI_Bridge.instance.cameraCustomization.Target = CharacterCustomization.CameraCustomizationTarget.Body;

				// OnEnable runs on every activation, so old listeners are removed first. Without
				// this, each visit would add another copy and one click would fire the handler
				// several times.
				corp1.onClick.RemoveAllListeners ();
				corp2.onClick.RemoveAllListeners ();
				corp3.onClick.RemoveAllListeners ();
				corp4.onClick.RemoveAllListeners ();
				back.onClick.RemoveAllListeners ();
				next.onClick.RemoveAllListeners ();

				corp1.onClick.AddListener (() => {
						ChangeCorporationState (CorporationState.Corp1);
				});
				corp2.onClick.AddListener (() => {
						ChangeCorporationState (CorporationState.Corp2);
				});
				corp3.onClick.AddListener (() => {
						ChangeCorporationState (CorporationState.Corp3);
				});
				corp4.onClick.AddListener (() => {
						ChangeCorporationState (CorporationState.Corp4);
				});

				// Going back requests the Appearance screen and then restores element 0, the
				// prefab outside the per-corporation range.
				back.onClick.AddListener (() => {
						UIManager.instance.ChangeScr (this.gameObject, UIManager.instance.Appearance);
				currentCustomizationManager.SetSlotGroupPrefab(corporationCustomization[0]);
				});

				next.onClick.AddListener (() => {
						// The customization camera is switched off only on the way forward to
						// class selection.
						Castomization_UI_Bridge.instance.cameraCustomization.Active = false;
						UIManager.instance.ChangeScr (this.gameObject, UIManager.instance.Clases);
				});

				// This re-applies the saved choice, so the screen opens with it highlighted and
				// its prefab on the character.
				ChangeCorporationState (GlobalData.corporation);
		}


		/// <summary>
		/// A value other than Corp1 to Corp4 leaves both lookups null, so the description and
		/// highlight stay unchanged. That value is still stored, and it is still used for the
		/// prefab index.
		/// </summary>
		public void ChangeCorporationState (CorporationState setState) {
				// The tint stays white unless setState matches one of the four cases.
				Color32 designСolors = Color.white;

				//Turn off old corporation
				GameObject oldCorporation = null;
				// The old button is reset first. When setState equals the current state, the
				// second switch puts the active sprite and tint back, so reselecting keeps the
				// button highlighted.
				switch (_corporatiponState) {
				case CorporationState.Corp1:
						oldCorporation = corp1.gameObject;
                                                corp1.gameObject.transform.Find("Logo").GetComponent<Image>().sprite = standartCorporation[0];
						break;
				case CorporationState.Corp2:
						oldCorporation = corp2.gameObject;
                                                corp2.gameObject.transform.Find("Logo").GetComponent<Image>().sprite = standartCorporation[1];
						break;
				case CorporationState.Corp3:
						oldCorporation = corp3.gameObject;
                                                corp3.gameObject.transform.Find("Logo").GetComponent<Image>().sprite = standartCorporation[2];
						break;
				case CorporationState.Corp4:
						oldCorporation = corp4.gameObject;
                                                corp4.gameObject.transform.Find("Logo").GetComponent<Image>().sprite = standartCorporation[3];
						break;
				}

				//Turn on new corporation
				GameObject newCorporation = null;
				switch (setState) {
				case CorporationState.Corp1:
						newCorporation = corp1.gameObject;
						description.text = LocalizationManager.instance.GetLocalizationText ("ui.corp1.Description");
                                                // Each tint is semi-transparent; this one has alpha
                                                // 30 out of 255, about 12 percent.
                                                designСolors = new Color32(120, 0, 255, 30);
                                                corp1.gameObject.transform.Find("Logo").GetComponent<Image>().sprite = activeCorporation[0];
                                                break;
				case CorporationState.Corp2:
						newCorporation = corp2.gameObject;
                                                designСolors = new Color32(0, 97, 255, 60);
						description.text = LocalizationManager.instance.GetLocalizationText ("ui.corp2.Description");
                                                corp2.gameObject.transform.Find("Logo").GetComponent<Image>().sprite = activeCorporation[1];
                                                break;
				case CorporationState.Corp3:
						newCorporation = corp3.gameObject;
                                                designСolors = new Color32(40, 255, 0, 49);
						description.text = LocalizationManager.instance.GetLocalizationText ("ui.corp3.Description");
                                                corp3.gameObject.transform.Find("Logo").GetComponent<Image>().sprite = activeCorporation[2];
                                                break;
				case CorporationState.Corp4:
						newCorporation = corp4.gameObject;
                                                designСolors = new Color32(255, 0, 0, 90);
						description.text = LocalizationManager.instance.GetLocalizationText ("ui.corp4.Description");
                                                corp4.gameObject.transform.Find("Logo").GetComponent<Image>().sprite = activeCorporation[3];
                                break;
				}


				if (oldCorporation != null) {
						// Alpha 0 makes the old button's tint fully transparent.
						oldCorporation.transform.Find ("Color").GetComponent<Image>().color = new Color32(255,255, 255, 0);
				}

				if (newCorporation != null) {
						newCorporation.transform.Find ("Color").GetComponent<Image>().color = designСolors;
				}

				_corporatiponState = setState;

				// The choice is written to GlobalData so other screens, such as the game menu, can
				// read it.
				GlobalData.corporation = _corporatiponState;

				SlotGroupTexture ();
		}


		private void SlotGroupTexture () {
				// The index is the state's integer plus one, which keeps element 0 for back. For
				// example, a state with value 2 applies element 3, so the array needs at least the
				// highest state value plus 2 prefabs.
				currentCustomizationManager.SetSlotGroupPrefab(corporationCustomization[((int)_corporatiponState + 1)]);
				currentCustomizationManager.SetSlotGroupPrefab(corporationCustomization[((int)_corporatiponState + 1)]);
		}


		/// <summary>
		/// Only the current gender's prefabs are loaded, and only while its array is still null.
		/// Repeated visits reuse the loaded set until Unload clears it.
		/// </summary>
		private void LoadDataCustomization () {
				if (GlobalData.userGender == GenderState.Man && corporationCustomizationMan == null) {
						corporationCustomizationMan = Resources.LoadAll<GameObject> (customizationManagerMan.PathToResourceCorporation);
				} else if (GlobalData.userGender == GenderState.Woman && corporationCustomizationWom == null) {
						corporationCustomizationWom = Resources.LoadAll<GameObject> (customizationManagerWoman.PathToResourceCorporation);
				}
		}

		/// <summary>
		/// This nulls every cached reference so the loaded prefab arrays can be released. The next
		/// OnEnable re-fetches the components and reloads from Resources.
		/// </summary>
		public void Unload () {
				corporationCustomizationMan = null;
				corporationCustomizationWom = null;

				customizationManagerWoman = null;
				customizationManagerMan = null;
				currentCustomizationManager = null;
				currenGlowCharacter = null;
				corporationCustomization = null;
		}
}
