/*
 * Drives the headquarters screen. On each enable it takes the turntable, the direction object, the
 * camera and both character models from the Castomization_UI_Bridge singleton, shows the turntable
 * and resets its angle, then rewires every button. Equipment buttons set a static shop category
 * and open the shop, and skill buttons open the skills screen; each records HeadQuarters as the
 * parent of the screen it opens. Back and battle pick their target from
 * UIManager._headQuartersParent, and battle goes on only when a weapon slot holds an item,
 * otherwise BlankWeapon flashes the slots. Unload drops the cached component references, and the
 * next OnEnable fetches them again.
 */
using UnityEngine;
using CharacterCustomization;
using UnityEngine.UI;
using System.Collections;

public class HeadQuartersUIManager : MonoBehaviour, IUnloadMemory {

    public Button armor;
    public Button weappon1;
    public Button weappon2;
    public Button MiscHp;
    public Button MiscGadget;
    public Button MiscnotWar;
    public Button Skill_1;
    public Button Skill_2;
    public Button Skill_3;
    public Button back;
    public Button buttle;

    [Space(4)]
    [Header("Woman")]
    CharacterCustomizationManager characterManagerWoman;
    InventoryCustomizationManager inventoryManagerWoman;
    CharacterItemPosition itemPositionWoman;

    [Header("Man:")]
    CharacterCustomizationManager characterManagerMan;
    InventoryCustomizationManager inventoryManagerMan;
    CharacterItemPosition itemPositionMan;

    CharacterCustomizationManager currentCharacterCM;
    InventoryCustomizationManager currentInventoryCM;
    CharacterItemPosition currentItemPosition;

    [Header("Customization:")]
    public float defaultAnglePlatform=195f;

    Transform platform;

    /// <summary>
    /// Flashes the two weapon slots, "Weappon" and "Weappon2", together with their second children
    /// (index 1). If the first slot's image is white, all four images turn red; otherwise they turn
    /// white. After 0.2 seconds all four are set back to white. The loop body runs one pass,
    /// because i becomes 1 inside it and 2 after the step.
    /// </summary>
    IEnumerator BlankWeapon()

    {

        Color baseColor = Color.white;

        Color blankColor = Color.red;

        for (int i = 0; i < 1; i++)

        {

            i++;

            Color currColor = base.transform.FindChild("Weappon").GetComponent<Image>().color;

            // Only the first slot's own image is checked, and its colour decides the state of all
            // four images.
            if (currColor == baseColor)

            {

                base.transform.FindChild("Weappon").GetComponent<Image>().color = blankColor;

                base.transform.FindChild("Weappon").GetChild(1).GetComponent<Image>().color = blankColor;

                base.transform.FindChild("Weappon2").GetComponent<Image>().color = blankColor;

                base.transform.FindChild("Weappon2").GetChild(1).GetComponent<Image>().color = blankColor;

            }

            else

            {

                base.transform.FindChild("Weappon").GetComponent<Image>().color = baseColor;

                base.transform.FindChild("Weappon").GetChild(1).GetComponent<Image>().color = baseColor;

                base.transform.FindChild("Weappon2").GetComponent<Image>().color = baseColor;

                base.transform.FindChild("Weappon2").GetChild(1).GetComponent<Image>().color = baseColor;

            }

            yield return new WaitForSeconds(0.2f);

        }

        // The reset after the wait means the slots end white whichever branch ran.
        base.transform.FindChild("Weappon").GetComponent<Image>().color = baseColor;

        base.transform.FindChild("Weappon").GetChild(1).GetComponent<Image>().color = baseColor;

        base.transform.FindChild("Weappon2").GetComponent<Image>().color = baseColor;

        base.transform.FindChild("Weappon2").GetChild(1).GetComponent<Image>().color = baseColor;

        yield break;

    }

    /// <summary>
    /// Runs each time the screen is shown. The man and woman components are fetched again every
    /// time, because Unload may have set them to null.
    /// </summary>
    void OnEnable()
    {
        platform = Castomization_UI_Bridge.instance.turnTable.transform;
        Castomization_UI_Bridge.instance.direction.SetActive(true);
        characterManagerMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterCustomizationManager>();
        inventoryManagerMan = Castomization_UI_Bridge.instance.manGO.GetComponent<InventoryCustomizationManager>();
        itemPositionMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterItemPosition>();

        characterManagerWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterCustomizationManager>();
        inventoryManagerWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<InventoryCustomizationManager>();
        itemPositionWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterItemPosition>();

        // Brings the turntable back if it is hidden, as the back button leaves it.
        if (platform != null&&!platform.gameObject.activeSelf)
        {
            platform.gameObject.SetActive(true);
        }

        if (!Castomization_UI_Bridge.instance.cameraCustomization.Active)
        {
            Castomization_UI_Bridge.instance.cameraCustomization.Active = true;
        }
        
        // Resets the turntable's yaw to defaultAnglePlatform (195 unless set in the inspector), so
        // each visit starts at the same angle.
        platform.rotation = Quaternion.Euler(0, defaultAnglePlatform, 0);

        // Listeners are removed before new ones are added, so enabling the screen again doesn't
        // stack duplicate handlers that would fire several screen changes per click.
        back.onClick.RemoveAllListeners();
        buttle.onClick.RemoveAllListeners();

        armor.onClick.RemoveAllListeners();
        weappon1.onClick.RemoveAllListeners();
        weappon2.onClick.RemoveAllListeners();
        MiscHp.onClick.RemoveAllListeners();
        MiscGadget.onClick.RemoveAllListeners();
        MiscnotWar.onClick.RemoveAllListeners();

        Skill_1.onClick.RemoveAllListeners();
        Skill_2.onClick.RemoveAllListeners();
        Skill_3.onClick.RemoveAllListeners();

		back.onClick.RemoveAllListeners();
		// Disables the customization camera component and hides the direction object and the
		// turntable, undoing what OnEnable showed.
		back.onClick.AddListener(delegate()
        {

            Castomization_UI_Bridge.instance.cameraCustomization.enabled=false;

            // Returns to the screen that opened headquarters, except that PvpMission goes back to
            // the game menu.
            switch (UIManager._headQuartersParent)
            {
                case UIManager.HeadQuartersParent.StoryMission: UIManager.instance.ChangeScr(gameObject, UIManager.instance.StoryMissions); break;
                case UIManager.HeadQuartersParent.GameMenu: UIManager.instance.ChangeScr(gameObject, UIManager.instance.GameMenu); break;
                case UIManager.HeadQuartersParent.DaylyMission: UIManager.instance.ChangeScr(gameObject, UIManager.instance.DaylyMissions); break;
                case UIManager.HeadQuartersParent.PvpMission: UIManager.instance.ChangeScr(gameObject, UIManager.instance.GameMenu); break;
            }
            Castomization_UI_Bridge.instance.direction.SetActive(false);
            platform.gameObject.SetActive(false); 
        });

        buttle.onClick.AddListener(delegate()
        {
            // itemId 0 marks an empty slot. With both slots at 0 the slots flash and the screen
            // stays; with slot 1 at 0 and slot 2 at 5, battle goes on.
            if (GlobalData.weaponSlot_1.itemId == 0 && GlobalData.weaponSlot_2.itemId == 0)
            {
                StartCoroutine(BlankWeapon());
            }
            else
            {
                // Story and daily missions go to the preloader, PvP goes to the PvP missions list,
                // and the game-menu case returns to the game menu.
                switch (UIManager._headQuartersParent)
                {
                    case UIManager.HeadQuartersParent.StoryMission: UIManager.instance.ChangeScr(gameObject, UIManager.instance.preloader); break;
                    case UIManager.HeadQuartersParent.GameMenu: UIManager.instance.ChangeScr(gameObject, UIManager.instance.GameMenu); break;
                    case UIManager.HeadQuartersParent.DaylyMission: UIManager.instance.ChangeScr(gameObject, UIManager.instance.preloader); break;
                    case UIManager.HeadQuartersParent.PvpMission: UIManager.instance.ChangeScr(gameObject, UIManager.instance.PvPMissions); break;
                }
            }
        });

        armor.onClick.AddListener(delegate()
        {
           
            // The category is stored in a static field on ShopUIManager, and the parent value
            // records that the shop was opened from headquarters.
            ShopUIManager.type = ShopUIManager.ShopType.Armor;
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.Shop);
            UIManager._shopParent = UIManager.ShopParent.HeadQuarters;
        });

        weappon1.onClick.AddListener(delegate()
        {
           
            ShopUIManager.type = ShopUIManager.ShopType.Weapon;
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.Shop);
            UIManager._shopParent = UIManager.ShopParent.HeadQuarters;
        });

        // No slot number is passed, so both weapon buttons lead to the same Weapon category.
        weappon2.onClick.AddListener(delegate()
        {
            
            ShopUIManager.type = ShopUIManager.ShopType.Weapon;
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.Shop);
            UIManager._shopParent = UIManager.ShopParent.HeadQuarters;
        });

        MiscHp.onClick.AddListener(delegate()
        {
            
            ShopUIManager.type = ShopUIManager.ShopType.MiscBattle;
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.Shop);
            UIManager._shopParent = UIManager.ShopParent.HeadQuarters;
        });

        // The health and gadget buttons share the MiscBattle category.
        MiscGadget.onClick.AddListener(delegate()
        {
           
            ShopUIManager.type = ShopUIManager.ShopType.MiscBattle;
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.Shop);
            UIManager._shopParent = UIManager.ShopParent.HeadQuarters;
        });

        MiscnotWar.onClick.AddListener(delegate()
        {
            
            ShopUIManager.type = ShopUIManager.ShopType.MiscNotWar;
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.Shop);
            UIManager._shopParent = UIManager.ShopParent.HeadQuarters;
        });

        // All three skill buttons open the same Skills screen with no slot index.
        Skill_1.onClick.AddListener(delegate()
        {
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.Skills);
            UIManager._skillsParent = UIManager.SkillsParent.HeadQuarters;
        });

        Skill_2.onClick.AddListener(delegate()
        {
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.Skills);
            UIManager._skillsParent = UIManager.SkillsParent.HeadQuarters;
        });

        Skill_3.onClick.AddListener(delegate()
        {
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.Skills);
            UIManager._skillsParent = UIManager.SkillsParent.HeadQuarters;
        });
    }

    /// <summary>
    /// Sets every cached character, inventory and item-position reference to null. OnEnable fetches
    /// the man and woman components again on the next show.
    /// </summary>
    public void Unload()
    {
        characterManagerWoman = null;
        inventoryManagerWoman = null;
        itemPositionWoman = null;
        
        characterManagerMan = null;
        inventoryManagerMan = null;
        itemPositionMan = null;

        currentCharacterCM = null;
        currentInventoryCM = null;
        currentItemPosition = null;
    }
}
