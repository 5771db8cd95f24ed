/*
 * Drives the character-creation screen where the player picks a gender and a race for a
 * customizable character shown on a turntable. On enable it caches components from the shared man
 * and woman character objects, loads per-gender hair, face and overalls assets from Resources, and
 * wires the six buttons. ChangeGender swaps which character object is active and which asset set
 * is current, then reapplies the race face. ChangeRase recolors the race buttons, updates the
 * description and reapplies the face. The chosen states are copied into GlobalData when leaving
 * through back or next, and Unload drops cached references that the next OnEnable rebuilds.
 */
using UnityEngine;
using UnityEngine.UI;
using CharacterCustomization;

/// <summary>
/// Selects which of the two character objects and which per-gender asset set is current.
/// </summary>
public enum GenderState
{
    Man,
    Woman
}
/// <summary>
/// Selects whether the current character's Head slot gets the human or the synthetic face material.
/// </summary>
public enum RaseState
{
    Human,
    Syntetic
}


public class ChoseGenderAndRaceUIManager : MonoBehaviour, IUnloadMemory
{
    public Button human, syntetic, man, woman, back, next;
    public Text description;
    private string HumanDescription = "Human Description";
    private string SynteticDescription = "Syntetic Description";

    /// <summary>
    /// Each name field below is appended to the matching path prefix from that gender's
    /// CharacterCustomizationManager and loaded through Resources in LoadDataCustomization; an
    /// empty name leaves the asset null.
    /// </summary>
    [Space(4)]
    [Header("Woman:")]
    [SerializeField]
    [Space(4)]
    [Header("Customization Resource:")]
    private string nameHairDefaultWom;    // GameObject
    private GameObject hairDefaultWom;    // GameObject
    [SerializeField]
    private string nameHummanFaceWom;     // Material
    private Material hummanFaceWom;
    [SerializeField]
    private string nameSintFaceWom;       // Material
    private Material sintFaceWom;
    [SerializeField]
    private string nameOverallsWom;       // GameObject
    private GameObject overallsWom;

    private CharacterCustomizationManager customizationManagerWoman;
    private InventoryCustomizationManager inventoryManagerWoman;


    [Header("Man:")]
    [SerializeField]
    private string nameHairDefaultMan;    // GameObject
    private GameObject hairDefaultMan;    // GameObject
    [SerializeField]
    private string nameHummanFaceMan;     // Material
    private Material hummanFaceMan;
    [SerializeField]
    private string nameSintFaceMan;       // Material
    private Material sintFaceMan;
    [SerializeField]
    private string nameOverallsMan;       // GameObject
    private GameObject overallsMan;


    private CharacterCustomizationManager customizationManagerMan;
    private InventoryCustomizationManager inventoryManagerMan;


    /// <summary>
    /// Y angle, in degrees, that the turntable is reset to when the screen opens with the turntable
    /// hidden.
    /// </summary>
    [Header("Customization:")]
    public float defaultAnglePlatform = 195;
    Color colorHair = Color.white;
    Color colorHead = Color.white;

    /// <summary>
    /// Starts as Woman, but OnEnable overwrites it from GlobalData before any button is used;
    /// ChangeGender reads it as the previous state, so it must hold the last applied value.
    /// </summary>
    private GenderState _genderState = GenderState.Woman;
    /// <summary>
    /// These current references are copies of the man or woman fields, chosen by the stored gender
    /// in OnEnable and by CustomizationGender.
    /// </summary>
    private Material hummanFaceMaterial;    //Material
    private Material sintFaceMaterial;      //Material
    private GameObject meshHair;    // GameObject
    private CharacterCustomizationManager currentCustomizationManager;
    private InventoryCustomizationManager currentInventoryManager;

    private GlowPartModel glowMan;
    private GlowPartModel glowWom;
    private GlowPartModel currenGlowCharacter;

    private RaseState _raseState;

    private void OnEnable()
    {
		// Turn on table and director if turn off
		if(!Castomization_UI_Bridge.instance.turnTable.activeSelf) {
			// Only when the turntable was hidden are both objects shown and the platform turned to
			// defaultAnglePlatform, so reopening with the turntable still visible keeps its
			// current rotation.
			Castomization_UI_Bridge.instance.direction.SetActive(true);
			Castomization_UI_Bridge.instance.turnTable.SetActive(true);
            Castomization_UI_Bridge.instance.turnTable.transform.rotation = Quaternion.Euler(0, defaultAnglePlatform, 0);
		}

        // Assign components
        customizationManagerMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterCustomization.CharacterCustomizationManager>();
        // The managers must be fetched before LoadDataCustomization, which reads their resource
        // path prefixes.
        customizationManagerWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterCustomization.CharacterCustomizationManager>();
        inventoryManagerMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterCustomization.InventoryCustomizationManager>();
        inventoryManagerWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterCustomization.InventoryCustomizationManager>();
        // Both inventories are emptied, not only the current one, so neither character keeps
        // equipped items from earlier visits.
        inventoryManagerWoman.SlotClearAll();
        inventoryManagerMan.SlotClearAll();

        glowMan = Castomization_UI_Bridge.instance.manGO.GetComponent<GlowPartModel>();
        glowWom = Castomization_UI_Bridge.instance.womanGO.GetComponent<GlowPartModel>();

        if(!Castomization_UI_Bridge.instance.cameraCustomization.Active) 
        {
            Castomization_UI_Bridge.instance.cameraCustomization.Active = true;
        }

        Castomization_UI_Bridge.instance.cameraCustomization.Target = CharacterCustomization.CameraCustomizationTarget.Body;
        // Loads only assets not yet cached, so later enables load nothing new unless Unload
        // cleared them.
        LoadDataCustomization();

        // Pre-selects the current assets from the stored gender so currenGlowCharacter is set
        // before ClearGlow; ChangeGender below repeats this selection and also sets the inventory
        // manager.
        if(GlobalData.userGender == GenderState.Man)
        {
            sintFaceMaterial = sintFaceMan;
            hummanFaceMaterial = hummanFaceMan;
            meshHair = hairDefaultMan;
            currentCustomizationManager = customizationManagerMan;
            glowMan.FindModelInChildren();
            currenGlowCharacter = glowMan;
        }
        else
        {
            sintFaceMaterial = sintFaceWom;
            hummanFaceMaterial = hummanFaceWom;
            meshHair = hairDefaultWom;
            currentCustomizationManager = customizationManagerWoman;
            glowWom.FindModelInChildren();
            currenGlowCharacter = glowWom;
        }

        currenGlowCharacter.ClearGlow();
        
        // Listeners are removed before adding because OnEnable runs each time the screen opens;
        // otherwise each visit would stack another handler and one click would fire several times.
        human.onClick.RemoveAllListeners();
        syntetic.onClick.RemoveAllListeners();
        man.onClick.RemoveAllListeners();
        woman.onClick.RemoveAllListeners();
        back.onClick.RemoveAllListeners();
        next.onClick.RemoveAllListeners();
        man.onClick.AddListener(() => { ChangeGender(GenderState.Man); });
        woman.onClick.AddListener(() => { ChangeGender(GenderState.Woman); });
        human.onClick.AddListener(() => { ChangeRase(RaseState.Human); });
        syntetic.onClick.AddListener(() => { ChangeRase(RaseState.Syntetic); });
        // Back returns to the user-name screen, hides the turntable and direction objects, and
        // still saves the current choices to GlobalData.
        back.onClick.AddListener(()=> 
		{
            UIManager.instance.ChangeScr(gameObject,UIManager.instance.userName,false);
			Castomization_UI_Bridge.instance.direction.SetActive(false);
			Castomization_UI_Bridge.instance.turnTable.SetActive(false);

            GlobalData.userGender = _genderState;
            GlobalData.userRase = _raseState;

        }); 

        // Next saves the choices, switches to the Appearance screen and refreshes the glow model
        // lookup for the character now shown.
        next.onClick.AddListener(()=> 
		{
            GlobalData.userGender = _genderState;
            GlobalData.userRase = _raseState;

            UIManager.instance.ChangeScr(gameObject,UIManager.instance.Appearance,false);
            GlobalData.userRase = _raseState;
            GlobalData.userGender = _genderState;
            currenGlowCharacter.FindModelInChildren();
        });

        // Restores the last saved choices; ChangeGender runs first because it sets
        // currentCustomizationManager and the face materials that CustomizationRace uses.
        _genderState = GlobalData.userGender;
        _raseState = GlobalData.userRase;

        ChangeGender(_genderState);
        ChangeRase(_raseState);

        SetDeault();
    }

    public void ChangeRase(RaseState setState)
    {
        // The new choice's button is tinted and its description shown, while the button of the
        // previous _raseState is dimmed.
        GameObject toActiveImage = null;
        switch (setState)
        {
            case RaseState.Human:
                toActiveImage = human.gameObject;
                description.text = LocalizationManager.instance.GetLocalizationText("ui.human.description");
                break;
            case RaseState.Syntetic:
                toActiveImage = syntetic.gameObject;
                description.text = LocalizationManager.instance.GetLocalizationText("ui.sint.description");
                break;
        }
        GameObject toInactiveImage = null;
        switch (_raseState)
        {
            case RaseState.Human:
                toInactiveImage = human.gameObject;
                break;
            case RaseState.Syntetic:
                toInactiveImage = syntetic.gameObject;
                break;
        }
        // Dimming happens before tinting, so when setState equals the previous state, as on the
        // call from OnEnable, the same button is darkened and then ends highlighted. Alpha 132 of
        // 255 leaves both colors about half transparent.
        if(toInactiveImage != null)
            toInactiveImage.GetComponent<Image>().color = new Color32(0, 0, 0, 132);


        if(toActiveImage != null)
            toActiveImage.GetComponent<Image>().color = new Color32(64, 194, 244, 132);

        // State is updated only after the previous value was used to find the button to dim.
        _raseState = setState;
        
        CustomizationRace();
    }

    public void ChangeGender(GenderState setState)
    {
        
        GameObject toInactiveImage = null;
        switch (_genderState)
        {
            case GenderState.Man:
                toInactiveImage = man.gameObject;
                break;
            case GenderState.Woman:
                toInactiveImage = woman.gameObject;
                break;
        }
        GameObject toActiveImage = null;
        switch (setState)
        {
            case GenderState.Man:
                toActiveImage = man.gameObject;
                break;
            case GenderState.Woman:
                toActiveImage = woman.gameObject;
                break;
        }
        if(toInactiveImage != null)
            toInactiveImage.GetComponent<Image>().color = new Color32(0, 0, 0, 132);


        if(toActiveImage != null)
            toActiveImage.GetComponent<Image>().color = new Color32(64, 194, 244, 132);


        _genderState = setState;
        
        // Race is reapplied after the gender switch because the face material goes to the newly
        // active character's Head slot.
        CustomizationGender();
        CustomizationRace();
    }

    private void LoadDataCustomization()
    {
        // Each asset loads only if not cached and its name is set. Resources.Load returns null
        // when nothing exists at the path, and the as cast yields null for a wrong type, so a
        // missing asset stays null and is tried again on the next enable.
        if (hairDefaultMan == null && !string.IsNullOrEmpty(nameHairDefaultMan))
        {
            hairDefaultMan = Resources.Load(customizationManagerMan.PathToResourceHair + nameHairDefaultMan, typeof(GameObject)) as GameObject;
        }

        if (hairDefaultWom == null && !string.IsNullOrEmpty(nameHairDefaultWom))
        {
            hairDefaultWom = Resources.Load(customizationManagerWoman.PathToResourceHair + nameHairDefaultWom, typeof(GameObject)) as GameObject;
        }

        if (hummanFaceMan == null && !string.IsNullOrEmpty(nameHummanFaceMan))
        {
            hummanFaceMan = Resources.Load(customizationManagerMan.PathToResourceFaceHumman + nameHummanFaceMan, typeof(Material)) as Material;
        }

        if (hummanFaceWom == null && !string.IsNullOrEmpty(nameHummanFaceWom))
        {
            hummanFaceWom = Resources.Load(customizationManagerWoman.PathToResourceFaceHumman + nameHummanFaceWom, typeof(Material)) as Material;
        }

        if (sintFaceMan == null && !string.IsNullOrEmpty(nameSintFaceMan))
        {
            sintFaceMan = Resources.Load(customizationManagerMan.PathToResourceFaceSint + nameSintFaceMan, typeof(Material)) as Material;
        }

        if (sintFaceWom == null && !string.IsNullOrEmpty(nameSintFaceWom))
        {
            sintFaceWom = Resources.Load(customizationManagerWoman.PathToResourceFaceSint + nameSintFaceWom, typeof(Material)) as Material;
        }

        if (overallsMan == null && !string.IsNullOrEmpty(nameOverallsMan))
        {
            overallsMan = Resources.Load<GameObject>(customizationManagerMan.PathToResourceCorporation + nameOverallsMan);
        }

        if (overallsWom == null && !string.IsNullOrEmpty(nameOverallsWom))
        {
            overallsWom = Resources.Load<GameObject>(customizationManagerWoman.PathToResourceCorporation + nameOverallsWom);
        }
    }

    /// <summary>
    /// Points every current reference at one gender's cached components and assets and shows only
    /// that character's object.
    /// </summary>
    private void CustomizationGender()
    {
        if(_genderState == GenderState.Man)
        {
            currenGlowCharacter = glowMan;
            sintFaceMaterial = sintFaceMan;
            hummanFaceMaterial = hummanFaceMan;
            meshHair = hairDefaultMan;
            Castomization_UI_Bridge.instance.manGO.SetActive(true);
            Castomization_UI_Bridge.instance.womanGO.SetActive(false);
            currentCustomizationManager = customizationManagerMan;
            currentInventoryManager = inventoryManagerMan;
        }
        else
        {
            currenGlowCharacter = glowWom;
            sintFaceMaterial = sintFaceWom;
            hummanFaceMaterial = hummanFaceWom;
            meshHair = hairDefaultWom;
            Castomization_UI_Bridge.instance.manGO.SetActive(false);
            Castomization_UI_Bridge.instance.womanGO.SetActive(true);
            currentCustomizationManager = customizationManagerWoman;
            currentInventoryManager = inventoryManagerWoman;
        } 

        // Switching gender empties the newly current inventory and destroys any weapon instances
        // recorded in GlobalDataToCharacter; DestroyImmediate with allowDestroyingAssets true
        // removes them at once rather than at frame end. Unity's overloaded null check treats a
        // destroyed object as null, so a later call skips them.
        currentInventoryManager.SlotClearAll(); // Clear inventory 
        if (GlobalDataToCharacter.instanceWeaponSlot1 != null)
        {
            GameObject.DestroyImmediate(GlobalDataToCharacter.instanceWeaponSlot1, true);
        }
        if (GlobalDataToCharacter.instanceWeaponSlot2 != null)
        {
            GameObject.DestroyImmediate(GlobalDataToCharacter.instanceWeaponSlot2, true);
        }

    }


    private void CustomizationRace()
    {
        if(_raseState == RaseState.Human)
        {
            // Sets the Head slot of the current manager; the material passed is null when its name
            // was empty or its load found nothing.
            currentCustomizationManager.SetSlotMaterial("Head", hummanFaceMaterial);
        }
        else
        {
            currentCustomizationManager.SetSlotMaterial("Head", sintFaceMaterial);
        }
    }

    private void SetDeault() {
    }
    /// <summary>
    /// Clears cached component and asset references so they can be released; the name strings and
    /// chosen states stay, and OnEnable reassigns and reloads everything the next time the screen
    /// opens.
    /// </summary>
    public void Unload()
    {
        hairDefaultWom = null;
        customizationManagerMan = null;
        inventoryManagerMan = null;
        hairDefaultMan = null;
        hummanFaceWom = null;
        sintFaceWom = null;
        sintFaceMan = null;
        overallsMan = null;
        hummanFaceMaterial = null;
        sintFaceMaterial = null;
        currentCustomizationManager = null;
        currentInventoryManager = null;
        glowMan = null;
        glowWom = null;
        currenGlowCharacter = null;
        overallsWom = null;
        customizationManagerWoman = null;
        inventoryManagerWoman = null;
        hummanFaceMan = null;
        meshHair = null;
    }
}
