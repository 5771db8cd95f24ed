/*
 * Drives the appearance screen, where the player picks a hair mesh, a face material and colors for
 * the hair and head, for the gender and race stored in GlobalData. OnEnable loads resources for
 * that gender, points the current* fields at the man's or woman's data, wires the buttons and
 * reapplies the stored choices. After that, part buttons, the Previous/Next arrows and the color
 * panel's eventSetColor all act on the part held in _headHearState, and each path ends by
 * recoloring through ColorElementCustomixation. Colors and the face index are written to
 * GlobalData as they change; the hair index is written only when Next is pressed. On the first
 * enable the UI stays locked until the whole-character glow ends.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using CharacterCustomization;

// Class controls logic in UI screen Appearence
public class AppearenceUIManager : MonoBehaviour , IUnloadMemory {

    /// <summary>
    /// Non is the state before any part is chosen; OnEnable replaces it with Head, and
    /// SetColorButtonClick treats it like Head because it only tests for Hair.
    /// </summary>
    public enum HeadHearState { Head, Hair, Non}; // Which part of the character is being customized

    public Button head;
	public Button hair;
	public Button back;
	public Button next;
	public Button previousElement;
	public Button nextElement;

	[SerializeField]
	[Header("Disable UI:")]
	private Image colorCanva; // Canvas for Color Panel at the bottom of the screen
	[SerializeField]
	private Color colorDisable; // Color of colorCanva

	CharacterCustomization.CharacterCustomizationManager customizationManagerWoman;
	CharacterCustomization.CharacterCustomizationManager customizationManagerMan;
    CharacterCustomization.CharacterCustomizationManager currentCustomizationManager;

	CharacterCustomization.GlowPartModel currenGlowCharacter;

	/// <summary>
	/// Hair swatches are shared by both races; only the head palette depends on race, as
	/// ChangeColorForPanel shows.
	/// </summary>
	[SerializeField]
	[Header("Panel Color:")]
	[Space(4)]
	private Color[] currentColorsHair;
	[SerializeField]
	private Color[] colorsHumanHeadArray;
	[SerializeField]
	private Color[] colorsSintaticHeadArray;
    /// <summary>
    /// Set only by ChangeColorForPanel while the head is selected, so it must be assigned before
    /// ColorElementCustomixation colors the head.
    /// </summary>
    private Color[] currentColorsHead;
	[SerializeField]
    private HorizontalScrollSnapColor colorPanel;

	[Header("Face Material:")]
	[SerializeField]
	private Material[] hummanFaceMaterialsWom;
	[SerializeField]
	private Material[] hummanFaceMaterialsMan;

	[SerializeField]
	private Material[] sintFaceMaterialsWom; 
	[SerializeField]
	private Material[] sintFaceMaterialsMan;
    /// <summary>
    /// These and currentHair hold whichever gender's arrays OnEnable selected, and every later
    /// method reads them rather than the gender-specific fields.
    /// </summary>
    private Material[] sintFaceMaterials;
    private  Material[] hummanFaceMaterials;

	[Header("Hair:")]
	[SerializeField]
	private ItemCustomizationMonoBehavior[] hairWom;
	[SerializeField]
	private ItemCustomizationMonoBehavior[] hairMan;
    private ItemCustomizationMonoBehavior[] currentHair;

	private HeadHearState _headHearState = HeadHearState.Non;

    /// <summary>
    /// Palette indexes survive re-enables, and ChangeColorForPanel scrolls the panel back to them.
    /// </summary>
    private int currentIndexColorHair;
	private int currentIndexColorHead;

    private int currentIndexMeshHair;

    private int currentIndexHummanFaceMaterial;
    private int currentIndexSintFaceMaterial;


	[Header("Customization:")]
    public float defaultAnglePlatform = 195;
    private Transform platform;
    /// <summary>
    /// Counts enables; only the first one, when it becomes 1, locks the UI and plays the full-body
    /// glow.
    /// </summary>
    private int before = 0;
    /// <summary>
    /// Starts true so the first ChangeHeadHearState skips a part glow; it is cleared by the
    /// end-glow callback or by the first arrow click.
    /// </summary>
    bool glow = true;
    /// <summary>
    /// Mirrors the last UIEnabled call so the end-glow callback re-enables the UI only when it was
    /// locked.
    /// </summary>
    bool enableUI = true;

    private UIGroupSlot groupOveralls = new UIGroupSlot ("Overalls");

	private void OnEnable(){
		customizationManagerMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterCustomization.CharacterCustomizationManager> ();
		customizationManagerWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterCustomization.CharacterCustomizationManager> ();

		// The panel reports the chosen swatch index here, and SetColorButtonClick routes it to
		// hair or head.
		this.colorPanel.eventSetColor += SetColorButtonClick;
        platform = Castomization_UI_Bridge.instance.turnTable.transform;
        // The turntable is reset to the default yaw on each entry to the screen.
        platform.rotation = Quaternion.Euler (0, defaultAnglePlatform, 0);

		// Must run before the gender branch below, since it replaces hairMan or hairWom and may
		// fill the face arrays that the branch then copies into the current* fields.
		LoadDataCustomization ();
        if(GlobalData.userGender == GenderState.Man)//передаем нужного нам персонажа
        {
            currentCustomizationManager = customizationManagerMan;
            currenGlowCharacter = Castomization_UI_Bridge.instance.manGO.GetComponent<GlowPartModel>();
            hummanFaceMaterials = hummanFaceMaterialsMan;
            sintFaceMaterials = sintFaceMaterialsMan;
            currentHair = hairMan;
        }else{
            currentCustomizationManager = customizationManagerWoman;
            currenGlowCharacter = Castomization_UI_Bridge.instance.womanGO.GetComponent<GlowPartModel>();       
            hummanFaceMaterials = hummanFaceMaterialsWom;
            sintFaceMaterials = sintFaceMaterialsWom;
            currentHair = hairWom;
        }

        Castomization_UI_Bridge.instance.cameraCustomization.Target = CameraCustomizationTarget.Head;


        // OnEnable runs on every activation, so old listeners are cleared before new ones are
        // added to keep clicks from firing twice.
        head.onClick.RemoveAllListeners ();
        hair.onClick.RemoveAllListeners ();
        back.onClick.RemoveAllListeners();
        next.onClick.RemoveAllListeners();
        previousElement.onClick.RemoveAllListeners();
        nextElement.onClick.RemoveAllListeners();


        head.onClick.AddListener(() => 
            {
                ChangeHeadHearState(HeadHearState.Head);
            });

        hair.onClick.AddListener(() =>
            {
                ChangeHeadHearState(HeadHearState.Hair);
            });

        back.onClick.AddListener(() => 
            {
                UIManager.instance.ChangeScr(gameObject, UIManager.instance.ChoseGenderAndRace , false);
            });

        next.onClick.AddListener(() =>
            {
                // The hair mesh index is published only here; face and color choices reach
                // GlobalData as soon as they change.
                GlobalData.hairID = currentIndexMeshHair;

                UIManager.instance.ChangeScr(gameObject, UIManager.instance.Corporation, false);
            });

		previousElement.onClick.AddListener(()=>{
			PreviousElementCustomixation(this._headHearState);
		});
        nextElement.onClick.AddListener(()=>{
			NextElementCustomixation(this._headHearState);
		});

        // On first entry Head is selected, which fills the panel; on later entries the state is
        // kept and the panel is refilled, which also sets currentColorsHead for the head coloring
        // below.
        if (this._headHearState == HeadHearState.Non) {
            ChangeHeadHearState (HeadHearState.Head);
        }else{
			ChangeColorForPanel();
		}
        // Reapplies the remembered hair mesh against the freshly loaded array; an index past its
        // end falls back to 0.
        currentIndexMeshHair = SetMeshHair(currentIndexMeshHair);

		// Reapplies the stored head and hair colors so the model and GlobalData match the saved
		// indexes.
		ColorElementCustomixation(HeadHearState.Head);

		ColorElementCustomixation(HeadHearState.Hair);

		SetDeault();

		// Only the first enable locks the UI and glows the whole model, and the callback unlocks
		// it when the glow ends; later enables start with glow false, so choosing a part glows
		// just that part.
		before++;
        if (before < 2)
        {
            UIEnabled(false);
            currenGlowCharacter.SetGlowAll(AppearenceUIManager_eventEndGlow);
            glow = true;
        }else{
            glow = false;
        }
	}

    
    /// <summary>
    /// Changes the state of the head hear. Base on which button click for or next screen or scroll color element
    /// </summary>
    /// <param name="setState">Set state.</param>
    public void ChangeHeadHearState(HeadHearState setState){

        if (this._headHearState == setState)//we double-clicked on the button or scroll color element
		{
			return;
		}
		// A part glow plays only when the full-body glow is not running, and it shares the
		// callback that restores colors when it ends.
		switch (setState) {
        case HeadHearState.Head:
            if (!glow) {
                currenGlowCharacter.SetGlowOnly (GlowPartModel.PartGlow.Head, AppearenceUIManager_eventEndGlow);
            }
			Log.Write ("Head");
			break;
        case HeadHearState.Hair:
            if (!glow) {
                currenGlowCharacter.SetGlowOnly (GlowPartModel.PartGlow.Hair, AppearenceUIManager_eventEndGlow);
            }
			Log.Write ("Hair");
			break;
		}

        // The state is stored before the panel refresh because ChangeColorForPanel reads it to
        // choose the palette.
        this._headHearState = setState;
        // Change panel color
        ChangeColorForPanel();
	}

	// Next element with * and ** on UL screen - in PreviousElementCustomixation & NextElementCustomixation 
	private void PreviousElementCustomixation(HeadHearState state){
        // The first arrow click cancels a running full-body glow before anything changes.
        if (glow) {
            currenGlowCharacter.ClearGlow ();
            glow = false;
        }
		// Hair steps through meshes; otherwise the face material steps within the race's list,
		// with each race keeping its own index.
		if (state == HeadHearState.Hair) {
			currentIndexMeshHair = SetMeshHair(currentIndexMeshHair - 1);
		} else {
            if (GlobalData.userRase == RaseState.Human) {
                currentIndexHummanFaceMaterial = SetMaterialFace (currentIndexHummanFaceMaterial - 1, hummanFaceMaterials);
            } else {
                currentIndexSintFaceMaterial = SetMaterialFace (currentIndexSintFaceMaterial - 1, sintFaceMaterials);
            }
		}
	}
    /// <summary>
    /// Mirrors PreviousElementCustomixation but steps forward, so stepping past the last item
    /// returns to index 0.
    /// </summary>
    private void NextElementCustomixation(HeadHearState state){
        if (glow) {
            currenGlowCharacter.ClearGlow ();
            glow = false;
        }
        if (state == HeadHearState.Hair) {
            currentIndexMeshHair = SetMeshHair (currentIndexMeshHair + 1);
        } else {
            if (GlobalData.userRase == RaseState.Human) {
                currentIndexHummanFaceMaterial = SetMaterialFace (currentIndexHummanFaceMaterial + 1, hummanFaceMaterials);
            } else {
                currentIndexSintFaceMaterial = SetMaterialFace (currentIndexSintFaceMaterial + 1, sintFaceMaterials);
            }
        }
    }

    /// <summary>
    /// Wraps the index, puts that hair item into the Hair slot, recolors the hair and returns the
    /// wrapped index for the caller to store.
    /// </summary>
    private int SetMeshHair(int index)
    {
        // Check Range index;
        index = IndexRanre(index, currentHair);

        // Change material on canges items for Hair meshes or from 
        currentCustomizationManager.SetSlotItem ("Hair", currentHair[index].Item);

        // Runs after the slot item changes so the glow component works with the newly placed hair
        // model.
        currenGlowCharacter.FindModelInChildren();

        // Change Color
        ColorElementCustomixation (HeadHearState.Hair);

        return index;
    }
    // Change face material
    private int SetMaterialFace(int index, Material[] materials)
    {
        // Check Range index
        index = IndexRanre(index , materials);

		currentCustomizationManager.SetSlotMaterial("Head", materials[index]);

		// Change Color
		ColorElementCustomixation(HeadHearState.Head);
        // faceID is the index within whichever list was passed, so its meaning depends on race.
        GlobalData.faceID = index;
        return index;
    }
    /// <summary>
    /// Colorise element: hair or head
    /// </summary>
    /// <param name = "state"> Part to colorise. </param>
    private void ColorElementCustomixation(HeadHearState state) {
		// Reads the current palette at the stored index, so that palette must be assigned and long
		// enough; the chosen color is also saved to GlobalData.
		if (state == HeadHearState.Hair) {
			
			currentCustomizationManager.SetSlotColor("Hair" , currentColorsHair[currentIndexColorHair]);
            GlobalData.hairColor = currentColorsHair[currentIndexColorHair];
		} else {
			currentCustomizationManager.SetSlotColor("Head", currentColorsHead[currentIndexColorHead] );
            GlobalData.headColor = currentColorsHead[currentIndexColorHead];
		}
	}

    /// <summary>
    /// Setup all eventSetColor Colorify panel 
    /// </summary>
    /// <param name="index">Index.</param>
    private void SetColorButtonClick(int index) {
		// Any state other than Hair, including Non, sends the index to the head.
		if (_headHearState == HeadHearState.Hair) {
			currentIndexColorHair = index;
		} else {
			currentIndexColorHead = index;
		}
			
		ColorElementCustomixation(_headHearState);
	}

	// For Other code. Who use this code
	public void ClickPanel(){
        currenGlowCharacter.ClearGlow ();
	}

	// Check and setup index range from acceptable array index
    protected int IndexRanre(int index, System.Collections.ICollection array)
    {
        // Wraps by one step only: with 5 items, 5 becomes 0 and -1 becomes 4, but 8 also becomes 0
        // and -3 becomes 4, which suits the ±1 callers rather than arbitrary offsets.
        if (index >= array.Count)
        {
            index = 0;
        }
		else if (index < 0 )
        {
            index = array.Count - 1;
        }
        return index;
    }

    /// <summary>
    /// Enable and Desable UI elements
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enabled.</param>
    private void UIEnabled(bool enabled){
        // Enabling restores white tints and turns the arrows, part buttons, panel scrolling and
        // every swatch button back on; disabling tints them with colorDisable. Swatches keep their
        // RGB and only alpha changes, so the palette colors survive the toggle.
        if (enabled) {
            colorCanva.color = Color.white;

            previousElement.enabled = true;
            nextElement.enabled = true;

            head.enabled = true;
            hair.enabled = true;

            colorPanel.GetComponent<ScrollRect> ().enabled = true;

            previousElement.gameObject.GetComponent<Image>().color = Color.white;
            nextElement.gameObject.GetComponent<Image>().color = Color.white;

            for (int i = 0; i < colorPanel.colorElement.Count; i++)
            {

                colorPanel.colorElement[i].GetComponent<Button>().enabled = true;
                var temporyImage = colorPanel.colorElement [i].GetComponent<Image> ();
                temporyImage.color = new Color (temporyImage.color.r, temporyImage.color.g, temporyImage.color.b, 255);
            }

            this.enableUI = true;

        }else{
            colorCanva.color = colorDisable;

            previousElement.enabled = false;
            nextElement.enabled = false;

            head.enabled = false;
            hair.enabled = false;

            colorPanel.GetComponent<ScrollRect> ().enabled = false;

            previousElement.gameObject.GetComponent<Image>().color = colorDisable;
            nextElement.gameObject.GetComponent<Image>().color = colorDisable;

            for (int i = 0; i < colorPanel.colorElement.Count; i++)
            {
                
                colorPanel.colorElement[i].GetComponent<Button>().enabled = false;
                var temporyImage = colorPanel.colorElement [i].GetComponent<Image> ();
                temporyImage.color = new Color (temporyImage.color.r, temporyImage.color.g, temporyImage.color.b, colorDisable.a);
            }
            this.enableUI = false;
        }

    }

    /// <summary>
    /// Copies array[i] into swatch i, so the array needs at least as many entries as the panel has
    /// swatches.
    /// </summary>
    private void ColorPanelInit(Color[] array){
        for (int i = 0; i < colorPanel.colorElement.Count; i++)
        {
            colorPanel.colorElement[i].GetComponent<Image>().color = array[i];
        }
    }

	/// <summary>
	/// Fills the swatches for the selected part and race and scrolls to the stored index. For the
	/// head it also chooses currentColorsHead, and this is the only place that field is set; hair
	/// uses currentColorsHair for both races.
	/// </summary>
	private void ChangeColorForPanel(){
        //Human
        if (GlobalData.userRase == RaseState.Human) {
            if (_headHearState == HeadHearState.Head) {
                //set basic color for head
                ColorPanelInit (colorsHumanHeadArray);
                currentColorsHead = colorsHumanHeadArray;
                colorPanel.SetScreen (currentIndexColorHead);
            } else {
                //set current collor for hair
                ColorPanelInit (currentColorsHair);
                colorPanel.SetScreen (currentIndexColorHair);
            }
        } else { //Syntetic
            if (_headHearState == HeadHearState.Head) {
                //set basic color for head
                ColorPanelInit (colorsSintaticHeadArray); 
				currentColorsHead = colorsSintaticHeadArray;
                colorPanel.SetScreen (currentIndexColorHead);
            } else {
                //set current collor for hair
                ColorPanelInit (currentColorsHair); 
                colorPanel.SetScreen (currentIndexColorHair);
            }
        }
	}

    /// <summary>
    /// Callback given to SetGlowAll and SetGlowOnly: it unlocks the UI if it was locked, marks the
    /// glow as finished and reapplies the selected part's color.
    /// </summary>
    private void AppearenceUIManager_eventEndGlow(){
        if (!enableUI) {
            UIEnabled (true);
        }
        glow = false;

        ColorElementCustomixation(_headHearState);
    }

    /// <summary>
    /// Coroutine that moves an arrow image's fill between 0 and 1 at 4 units per second, one step
    /// per frame, so a full sweep takes about a quarter of a second.
    /// </summary>
    IEnumerator ArrowsSetEnabled (Image arrow, bool state) {
		if (state) {
			arrow.fillAmount = 0;
			while (arrow.fillAmount < 1) {
				arrow.fillAmount += Time.deltaTime * 4;
				yield return null;
			}
		} else {
			arrow.fillAmount = 1;
			while (arrow.fillAmount > 0) {
				arrow.fillAmount -= Time.deltaTime * 4;
				yield return null;
			}

		}
	}
        /// <summary>
        /// Applies to both managers regardless of gender, so the character not in use is set too.
        /// </summary>
        private void SetDeault () {
        SlotGroupTexture(groupOveralls,customizationManagerMan);
        SlotGroupTexture(groupOveralls, customizationManagerWoman);
        }
        /// <summary>
        /// Throws ArgumentNullException for a null manager or group, and does nothing when the
        /// group lookup returns null. For each item, the group's material index goes into that
        /// slot's config and the slot gets a material from the item's view list.
        /// </summary>
        private void SlotGroupTexture(UIGroupSlot group, CharacterCustomizationManager managet) {
            if (managet == null || group == null) {
                throw new ArgumentNullException ();
            } else {
                var temp = managet.GetItemsGroup (group.Name);
                if (temp != null) {
                    for (int i = 0; i < temp.Length; i++) {
						managet.Config [temp [i].Item.Slot].IndexMaterial = group.materialIndex;
						managet.SetSlotMaterial (temp [i].Item.Slot, temp [i].Item.View.Materials [temp [i].IndexMaterial]);
                    }
                }
            }
        }
    /// <summary>
    /// Loads the data customization.
    /// </summary>
    private void LoadDataCustomization(){
        // Loading models hair
        if (GlobalData.userGender == GenderState.Man) { // Man

            // Hair items are reloaded from Resources on every call. Face materials load only for
            // the current race and only when the serialized array is empty, so arrays filled in
            // the inspector take precedence.
            hairMan = Resources.LoadAll<ItemCustomizationMonoBehavior> (customizationManagerMan.PathToResourceHair);

            // Loading face material
            if(GlobalData.userRase == RaseState.Human && hummanFaceMaterialsMan.Length == 0){ // Humman && Man (if false not load)
				hummanFaceMaterialsMan = Resources.LoadAll<Material> (customizationManagerMan.PathToResourceFaceHumman);
            }else if(GlobalData.userRase == RaseState.Syntetic && sintFaceMaterialsMan.Length == 0){ // Syntetic && Man (if false not load)
				sintFaceMaterialsMan = Resources.LoadAll<Material> (customizationManagerMan.PathToResourceFaceSint);
            }

        } else { // Woman
            
			hairWom = Resources.LoadAll<ItemCustomizationMonoBehavior> (customizationManagerWoman.PathToResourceHair);

            // Loading face material
            if(GlobalData.userRase == RaseState.Human && hummanFaceMaterialsWom.Length == 0){ // Humman && Woman (if false not load)
				hummanFaceMaterialsWom = Resources.LoadAll<Material> (customizationManagerWoman.PathToResourceFaceHumman);
            }else if(GlobalData.userRase == RaseState.Syntetic && sintFaceMaterialsWom.Length == 0){ // Syntetic && Woman (if false not load)
				sintFaceMaterialsWom = Resources.LoadAll<Material> (customizationManagerWoman.PathToResourceFaceSint);
            }
        }
    }
	/// <summary>
	/// Drops references to the managers, resource arrays and platform so they can be released;
	/// buttons, color palettes and the color panel stay assigned.
	/// </summary>
	public void Unload()
	{
		customizationManagerWoman = null;
		customizationManagerMan = null;
		currentCustomizationManager = null;
		groupOveralls = null;
		currenGlowCharacter = null;
		hairMan = null;
		hummanFaceMaterialsMan = null;
		sintFaceMaterialsMan = null;
		hairWom = null;
		hummanFaceMaterialsWom = null;
		sintFaceMaterialsWom = null;
		hummanFaceMaterials = null;
		sintFaceMaterials = null;
		currentHair = null;
		platform = null;
	}
}
