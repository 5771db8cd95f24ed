/*
 * Drives the game menu. On enable it hides the base and border screens, caches the customization
 * components of both the man and woman characters, and shows the corporation emblem saved in
 * GlobalData.corporation. It then wires the buttons to UIManager screens. The missions button
 * opens a sub menu through the parent's Animator, and the story, PvP and daily buttons close it
 * before starting their screen. Menu shows a shevron panel that Wiki, Back and Shadow hide.
 * GlobalDataToPlayer then shows only the character matching GlobalData.userGender and applies the
 * stored data to it. After a scene load the cached references are cleared, so the next enable
 * fetches them again.
 */
using UnityEngine;
using CharacterCustomization;
using UnityEngine.UI;


public class GameMenuUIManager : MonoBehaviour {
    [Header ("Tower")]
    public Button corporation;

    public Button improvement;
    public Button headquarter;
    public Button shop;
    public Button missions;

    [Header ("Mission 3 buttons")]
    public Button StoryMission;

    public Button PvpMission;
    public Button DaylyMission;
    public Button closeSubMenu;

    [Header ("MenuView buttons")]
    public Button Menu;

    public Button Wiki;
    public Button Option;
    public Button Social;
    public Button Back;
    public Button Shadow;
    [Header ("Sub panels")]

    public GameObject SubPanel;
    public GameObject ShevronPanel;
    public Image CorporationOnCity;
    public Image Corporation;
    public Sprite corp1, corp2, corp3, corp4;
    public Sprite corp1City, corp2City, corp3City, corp4City;

    private CharacterCustomizationManager characterManagerWoman;
    private InventoryCustomizationManager inventoryManagerWoman;
    private CharacterItemPosition itemPositionWoman;

    private CharacterCustomizationManager characterManagerMan;
    private InventoryCustomizationManager inventoryManagerMan;
    private CharacterItemPosition itemPositionMan;

    private CharacterCustomizationManager currentCharacterCM;
    private InventoryCustomizationManager currentInventoryCM;
    private CharacterItemPosition currentItemPosition;

    private CharacterCustomization.GlowPartModel currenGlowCharacter;

    private void OnEnable () {
        UIManager.instance.BaseScreen.SetActive (false);
        UIManager.instance.BorderScreen.SetActive (false);

        // Components of both characters are cached because GlobalDataToPlayer picks between them
        // at the end of this method.
        characterManagerMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterCustomization.CharacterCustomizationManager> ();
        inventoryManagerMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterCustomization.InventoryCustomizationManager> ();
        itemPositionMan = Castomization_UI_Bridge.instance.manGO.GetComponent<CharacterItemPosition> ();

        characterManagerWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterCustomization.CharacterCustomizationManager> ();
        inventoryManagerWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterCustomization.InventoryCustomizationManager> ();
        itemPositionWoman = Castomization_UI_Bridge.instance.womanGO.GetComponent<CharacterItemPosition> ();

        // OnEnable runs on every activation, so all handlers are removed before being added again.
        // Otherwise a click would trigger stacked copies.
        missions.onClick.RemoveAllListeners ();
        improvement.onClick.RemoveAllListeners ();
        headquarter.onClick.RemoveAllListeners ();
        shop.onClick.RemoveAllListeners ();
        closeSubMenu.onClick.RemoveAllListeners ();
        StoryMission.onClick.RemoveAllListeners ();
        PvpMission.onClick.RemoveAllListeners ();
        DaylyMission.onClick.RemoveAllListeners ();
        Menu.onClick.RemoveAllListeners ();
        Option.onClick.RemoveAllListeners ();
        Wiki.onClick.RemoveAllListeners ();
        Social.onClick.RemoveAllListeners ();
        Back.onClick.RemoveAllListeners ();
        Shadow.onClick.RemoveAllListeners ();

        // The menu emblem and the city emblem both follow the saved corporation. A value outside
        // Corp1 to Corp4 leaves the previous sprites in place.
        switch (GlobalData.corporation) {
            case CorporationState.Corp1:
                Corporation.sprite = corp1;
                CorporationOnCity.sprite = corp1City;
                break;
            case CorporationState.Corp2:
                Corporation.sprite = corp2;
                CorporationOnCity.sprite = corp2City;
                break;
            case CorporationState.Corp3:
                Corporation.sprite = corp3;
                CorporationOnCity.sprite = corp3City;
                break;
            case CorporationState.Corp4:
                Corporation.sprite = corp4;
                CorporationOnCity.sprite = corp4City;
                break;
        }

        // Besides opening the sub menu, each press logs the DeathGumanoid counter and increments
        // it. It logs a second line whenever the new value exceeds 10, for example when going from
        // 10 to 11, and then reports the test achievement.
        missions.onClick.AddListener (() => {

            Log.Write(AchievmentandLeaderbordManager.DeathGumanoid.ToString());
            AchievmentandLeaderbordManager.DeathGumanoid++;
            if(AchievmentandLeaderbordManager.DeathGumanoid > 10)
            {
                Log.Write("AchievmentandLeaderbordManager.DeathGumanoid");
            }
          
            AchievmentandLeaderbordManager.SetAchievment(AchievmentandLeaderbordManager.AchievmentsID.TEST_NAME_ACHIEVMENT,null);
            
            OpenSubMenu ();
        });
        improvement.onClick.AddListener (() => {
            // This records GameMenu as the skills screen's parent in UIManager.
            UIManager.instance.StartScr (UIManager.instance.Skills);
            UIManager._skillsParent = UIManager.SkillsParent.GameMenu;
        });
        headquarter.onClick.AddListener (() => {
            UIManager.instance.StartScr (UIManager.instance.HeadQuarters);
            UIManager._headQuartersParent = UIManager.HeadQuartersParent.GameMenu;
        });
        shop.onClick.AddListener (() => {
            UIManager._shopParent = UIManager.ShopParent.GameMenu;
            UIManager.instance.StartScr (UIManager.instance.Shop);
        });
        closeSubMenu.onClick.AddListener (() => {
            print ("close");
            CloseSubMenu ();
        });
        // Each mission entry closes the sub menu first, which resets the animator flag and
        // re-enables Menu, before its screen starts.
        DaylyMission.onClick.AddListener (() => {
            CloseSubMenu ();
            UIManager.instance.StartScr (UIManager.instance.DaylyMissions);
        });
        PvpMission.onClick.AddListener (() => {
            CloseSubMenu ();
            UIManager.instance.StartScr (UIManager.instance.HeadQuarters);
            UIManager._headQuartersParent = UIManager.HeadQuartersParent.PvpMission;
        });
        StoryMission.onClick.AddListener (() => {
            CloseSubMenu ();
            UIManager.instance.StartScr (UIManager.instance.ChooseMission);
        });
        // Menu only shows the shevron panel; Wiki, Back and Shadow are the handlers that hide it.
        Menu.onClick.AddListener (() => {
            ShevronPanel.SetActive (true);
        });
        Option.onClick.AddListener (() => {
            UIManager._optionParent = UIManager.OptionParent.GameManu;
            UIManager.instance.StartScr (UIManager.instance.options);
        });
        Wiki.onClick.AddListener (() => {
            ShevronPanel.SetActive (false);
            UIManager.instance.StartScr (UIManager.instance.Wiki);
        });
        Social.onClick.AddListener (() => {
        });
        // Back is the only handler here that uses ChangeScr with this object rather than StartScr.
        // It hides the shevron panel after the switch.
        Back.onClick.AddListener (() => {
            UIManager.instance.ChangeScr (this.gameObject, UIManager.instance.mainMenu);
            ShevronPanel.SetActive (false);
        });
        // Shadow closes the panel without opening any screen.
        Shadow.onClick.AddListener (() => {
            ShevronPanel.SetActive (false);
        });

        // This runs last because it reads the managers cached above.
        GlobalDataToPlayer ();
    }

    /// <summary>
    /// The "isPlay" bool on the parent's Animator drives the sub-menu animation. Menu is disabled
    /// while the sub menu is open and re-enabled by CloseSubMenu.
    /// </summary>
    public void OpenSubMenu () {
        transform.parent.gameObject.GetComponent<Animator> ().SetBool ("isPlay", true);
        Menu.enabled = false;
    }

    public void CloseSubMenu () {
        transform.parent.gameObject.GetComponent<Animator> ().SetBool ("isPlay", false);
        Menu.enabled = true;
    }

    private void GlobalDataToPlayer () {
        // Any value other than Man selects the woman components. The other character is
        // deactivated so only one is visible.
        if (GlobalData.userGender == GenderState.Man) {
            currentCharacterCM = characterManagerMan;
            currentInventoryCM = inventoryManagerMan;
            currentItemPosition = itemPositionMan;

            Castomization_UI_Bridge.instance.womanGO.SetActive (false);
            Castomization_UI_Bridge.instance.manGO.SetActive (true);
        } else {
            currentCharacterCM = characterManagerWoman;
            currentInventoryCM = inventoryManagerWoman;
            currentItemPosition = itemPositionWoman;

            Castomization_UI_Bridge.instance.manGO.SetActive (false);
            Castomization_UI_Bridge.instance.womanGO.SetActive (true);
        }

        // This applies the global character data to the chosen managers, so it depends on OnEnable
        // having cached them.
        GlobalDataToCharacter.ApplayDataCharacter (currentCharacterCM, currentInventoryCM, currentItemPosition);

        GameObject turnTable = Castomization_UI_Bridge.instance.turnTable;
        // The turntable may be absent, hence the null check. When it is present, it is hidden in
        // this menu.
        if (turnTable != null) {
            turnTable.SetActive(false);
        }
    }

    /// <summary>
    /// Cached component references are cleared after a scene load, and OnEnable fetches them again
    /// on the next activation.
    /// </summary>
    private void OnLevelWasLoaded (int level) {
        characterManagerWoman = null;
        inventoryManagerWoman = null;
        characterManagerMan = null;
        inventoryManagerMan = null;
        itemPositionMan = null;

        currentCharacterCM = null;
        currentInventoryCM = null;
        currentItemPosition = null;
        currenGlowCharacter = null;
    }
}
