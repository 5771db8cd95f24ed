/*
 * Runs a wiki screen with quest, inventory, character and info panels plus popups, and switches
 * between them through ChangWikiButton and a static panel state. OnEnable loads the localized XML
 * resources that are still missing, clears and rewires the button listeners, then opens the quest
 * panel. The info panel is a two-level menu: top categories, and under Items a set of weapon
 * categories that reuse the same buttons with new labels, with a static sub-state recording which
 * level is open. An info click runs AnimateInfo (fade the other buttons, shrink and abbreviate the
 * pushed one, move it), Back runs AnimateInfoBack in reverse order, and blockBackButton and the
 * carousel flag lock input while either runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DevToDev;
using System.Linq;
using System.Xml;
using UnityEngine.UI;
using System.Collections;

public class UIWIKIView : BaseView
{
    public enum WikiPanelState
    {
        None,
        Quest,
        Inventary,
        Character,
        Info,
        Chat
    }
    [HideInInspector]
    public static UIWIKIView.WikiPanelState _wikiPanelState = UIWIKIView.WikiPanelState.None;
    public enum WikiInfoPanelState
    {
        None,
        New,
        Story,
        Enemies,
        Items,
        World,
        Tutorial
    }
    /// <summary>
    /// Top level of the info menu; Items means the buttons are relabelled as weapon categories, and
    /// the other values name the category whose animation is open.
    /// </summary>
    public static UIWIKIView.WikiInfoPanelState _wikiInfoPanelState = UIWIKIView.WikiInfoPanelState.None;
    public enum WikiInfoItemPanelState
    {
        None,
        Heavy_Weapons,
        Submachine_Guns,
        Sniper_Rifles,
        Assault_Rifles,
        Pistols,
        Active_Items,
        Modules
    }
    /// <summary>
    /// Second level under Items; None means the weapon list itself is showing, and any other value
    /// means a weapon category's animation is open.
    /// </summary>
    public static UIWIKIView.WikiInfoItemPanelState _wikiInfoItemPanelState = UIWIKIView.WikiInfoItemPanelState.None;

    [Header("Inventory's buttons")]
    public Button WeapponButton;
    public Button ArmorButton;
    public Button ModuleWeapponButton;
    public Button ModuleArmorButton;
    public Button PistolButton;
    public Button InvantorySubButton;
    public Button BoostersSubButton;

    [Header("InfoPanelButtons")]
    public Button[] InfoButtons;

    [Header("QuestPanelButtons")]
    public Button BriffingButton;

    [Header("CharacterPanelButtons")]
    public Button t1;
    public Button t2;
    public Button t3;
    public Text CharName;
    public Text ShortList;

    [Header("Other")]
    public Button Back;
    public GameObject DinamicScroll;
    public CarusellRectScroll Carusel;

    [Header("BasePanel")]
    public GameObject QuestPanel;
    public GameObject InventaryPanel;
    public GameObject CharacterPanel;
    public GameObject InfoPanel;

    [Header("popups")]
    public GameObject BriffingPopup;
    public GameObject Popup;
    public GameObject SkillsPopup;
    public GameObject InfoItemPanel;

    /// <summary>
    /// Label of the pushed info button, saved before it is abbreviated and written back when the
    /// back animation rescales it.
    /// </summary>
    private System.String infoPushedText;
    /// <summary>
    /// Local position of the pushed info button before it moves, used by both the back move and
    /// SetDefaultInfoPanel to put it back. There is one slot, so only one pushed button is tracked
    /// at a time.
    /// </summary>
    private Vector2 infoPushedposition;
    /// <summary>
    /// Set by AnimateInfo and cleared by AnimateInfoBack; SetDefaultInfoPanel uses it to tell the
    /// still-pushed button apart from the rest.
    /// </summary>
    private string LastPushedButtonName;
    /// <summary>
    /// True while an info animation coroutine runs, so the Back handler ignores clicks until the
    /// steps finish.
    /// </summary>
    private bool blockBackButton = false;

    public void LoadView() { }

    public void RemoveView() { }

    #region XMLFILES
    private System.Xml.XmlDocument xmlBriefing;
    [HideInInspector]
    public System.Xml.XmlDocument xmlInventory;
    private System.Xml.XmlDocument xmlSkills;
    [HideInInspector]
    public System.Xml.XmlDocument xmlEnemies;
    [HideInInspector]
    public System.Xml.XmlDocument xmlTutorial;
    [HideInInspector]
    public System.Xml.XmlDocument xmlStory;
    private System.Xml.XmlDocument xmlWorld;
    private System.Xml.XmlDocument xmlShortList;
    #endregion

    private void OnEnable()
    {
        // Each document loads only while its field is null. A failed load leaves null, since
        // LoadXML returns null, so it is tried again on the next enable.
        if (xmlBriefing == null)
            xmlBriefing = LoadXML("XML/Briefings/" + GlobalData.levelName + "/" + GlobalData.language);
        if (xmlInventory == null)
            xmlInventory = LoadXML("XML/Inventory/" + GlobalData.language);
        if (xmlSkills == null)
            xmlSkills = LoadXML("XML/Skills/" + GlobalData.language);
        if (xmlEnemies == null)
            xmlEnemies = LoadXML("XML/Enemies/" + GlobalData.language);
        if (xmlTutorial == null)
            xmlTutorial = LoadXML("XML/Tutorial/" + GlobalData.language);
        if (xmlStory == null)
            xmlStory = LoadXML("XML/Story/" + GlobalData.language);
        if (xmlShortList == null)
            xmlShortList = LoadXML("XML/ShortList/" + GlobalData.language);
        

        // The name line is written only when userName is set; otherwise CharName keeps its earlier
        // text.
        if (GlobalData.userName != null)
            CharName.text = GlobalData.playerName + " " + GlobalData.skillsClass+ " lvl:";
        ShortList.text = LocalizationManager.instance.GetLocalizationText("ui.wiki.shortlist");

        // OnEnable runs on every activation. Without clearing first, each enable would stack
        // another copy of every listener below, and one click would fire them all.
        BriffingButton.onClick.RemoveAllListeners();

        WeapponButton.onClick.RemoveAllListeners();
        ArmorButton.onClick.RemoveAllListeners();
        ModuleWeapponButton.onClick.RemoveAllListeners();
        ModuleArmorButton.onClick.RemoveAllListeners();
        PistolButton.onClick.RemoveAllListeners();

        t1.onClick.RemoveAllListeners();
        t2.onClick.RemoveAllListeners();
        t3.onClick.RemoveAllListeners();

        #region info buttons
        InfoButtons[0].onClick.RemoveAllListeners();
        InfoButtons[1].onClick.RemoveAllListeners();
        InfoButtons[2].onClick.RemoveAllListeners();
        InfoButtons[3].onClick.RemoveAllListeners();
        InfoButtons[4].onClick.RemoveAllListeners();
        InfoButtons[5].onClick.RemoveAllListeners();
        InfoButtons[6].onClick.RemoveAllListeners();
        #endregion

        Back.onClick.RemoveAllListeners();
        InvantorySubButton.onClick.RemoveAllListeners();
        BoostersSubButton.onClick.RemoveAllListeners();

        #region Back
        Back.onClick.AddListener(() =>
            {
                // Both locks are raised by the info animation coroutines. A click during an
                // animation is dropped so a second coroutine cannot start over a half-moved
                // button.
                if (blockBackButton)
                {
                    return;
                }
                if (Carusel.blockcarusel)
                {
                    return;
                }
                //close briffing popup
                if (BriffingPopup.activeInHierarchy)
                {
                    BriffingPopup.SetActive(false);
                    BriffingButton.gameObject.SetActive(true);
                    return;
                }
                //close weapons popup
                if (Popup.activeInHierarchy)
                {
                    Popup.SetActive(false);
                    return;
                }
                //close skill popup
                if (SkillsPopup.activeInHierarchy)
                {
                    SkillsPopup.SetActive(false);
                    DisableSkillButtonColor();
                    return;
                }

                // The string passed to AnimateInfoBack must equal the GameObject name of an
                // InfoButtons entry. For these top categories the enum name is used, so those
                // buttons must be named exactly Story, Enemies, World, Tutorial and New.
                switch (_wikiInfoPanelState)
                {
                    case UIWIKIView.WikiInfoPanelState.None:
                        break;
                    case UIWIKIView.WikiInfoPanelState.New:
                        StartCoroutine(AnimateInfoBack(_wikiInfoPanelState.ToString()));
                        return;
                    case UIWIKIView.WikiInfoPanelState.Story:
                        StartCoroutine(AnimateInfoBack(_wikiInfoPanelState.ToString()));
                        return;
                    case UIWIKIView.WikiInfoPanelState.Enemies:
                        StartCoroutine(AnimateInfoBack(_wikiInfoPanelState.ToString()));
                        return;
                    case UIWIKIView.WikiInfoPanelState.Items:
                        // The weapon categories reuse the top buttons, so each one maps back to
                        // the name of the button it sits on. For example, Heavy_Weapons was opened
                        // from InfoButtons[0], so "Story" is passed.
                        switch(_wikiInfoItemPanelState)
                        {
                            case UIWIKIView.WikiInfoItemPanelState.None:
                                // With no weapon category open, Back leaves the weapon list:
                                // labels revert and the panel state becomes None. The break only
                                // exits the inner switch, and the return that follows stops the
                                // handler from also leaving the wiki.
                                DisableItemPanel();
                                break;
                            case UIWIKIView.WikiInfoItemPanelState.Heavy_Weapons:
                                StartCoroutine(AnimateInfoBack("Story"));
                                return;
                            case UIWIKIView.WikiInfoItemPanelState.Submachine_Guns:
                                StartCoroutine(AnimateInfoBack("Enemies"));
                                return;
                            case UIWIKIView.WikiInfoItemPanelState.Sniper_Rifles:
                                StartCoroutine(AnimateInfoBack("World"));
                                return;
                            case UIWIKIView.WikiInfoItemPanelState.Assault_Rifles:
                                StartCoroutine(AnimateInfoBack("Items"));
                                return;
                            case UIWIKIView.WikiInfoItemPanelState.Pistols:
                                StartCoroutine(AnimateInfoBack("Tutorial"));
                                return;
                            case UIWIKIView.WikiInfoItemPanelState.Active_Items:
                                StartCoroutine(AnimateInfoBack("New"));
                                return;
                            case UIWIKIView.WikiInfoItemPanelState.Modules:
                                StartCoroutine(AnimateInfoBack("Modules"));
                                return;
                        }
                        return;
                    case UIWIKIView.WikiInfoPanelState.Tutorial:
                        StartCoroutine(AnimateInfoBack(_wikiInfoPanelState.ToString()));
                        return;
                    case UIWIKIView.WikiInfoPanelState.World:
                        StartCoroutine(AnimateInfoBack(_wikiInfoPanelState.ToString()));
                        return;
                }

                // Reached only when no popup and no info level is open: ChangWikiButton(None)
                // closes the panels and popups before the hide event is dispatched.
                ChangWikiButton(WikiPanelState.None);
                dispatcher.Dispatch(EventGlobal.E_UIWIKIHide);
            });
        #endregion
        
        #region BriffingButtons
        BriffingButton.onClick.AddListener(() =>
            {
                BriffingPopup.SetActive(true);
                BriffingButton.gameObject.SetActive(false);
            });
        #endregion

        #region Popups
        // The five inventory buttons all open the same Popup with the same animator trigger; none
        // of them sets content here.
        WeapponButton.onClick.AddListener(() =>
            {
                Popup.SetActive(true);
                Popup.GetComponent<Animator>().SetTrigger("WikiPopup");
            });
        ArmorButton.onClick.AddListener(() =>
            {
                Popup.SetActive(true);
                Popup.GetComponent<Animator>().SetTrigger("WikiPopup");
            });
        ModuleWeapponButton.onClick.AddListener(() =>
            {
                Popup.SetActive(true);
                Popup.GetComponent<Animator>().SetTrigger("WikiPopup");
            });
        ModuleArmorButton.onClick.AddListener(() =>
            {
                Popup.SetActive(true);
                Popup.GetComponent<Animator>().SetTrigger("WikiPopup");
            });
        PistolButton.onClick.AddListener(() =>
            {
                Popup.SetActive(true);
                Popup.GetComponent<Animator>().SetTrigger("WikiPopup");
            });
        #endregion

        #region Skills
        //skill buttons
        try
        {
            // The sprite path joins the picture corp and class names from GlobalData with the tier
            // number, giving skills_<corp>_<class>_T1 under Textures/UI/Skills.
            t1.transform.FindChild("SkillSprite").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/Skills/skills_" + GlobalData.instance.GetPictureCorpName(GlobalData.corporation) + "_" + GlobalData.instance.GetPictureClassName(GlobalData.skillsClass) + "_T" + (int)1);
            t1.onClick.AddListener(() =>
            {
                SkillsPopup.SetActive(true);
                // Marks the clicked skill as selected; DisableSkillButtonColor, called when Back
                // closes the popup or the character panel is left, restores the default tint.
                t1.GetComponent<Image>().color = new Color32(0, 184, 255, 122);
                SkillsPopup.GetComponent<Animator>().SetTrigger("SkillsPopup");
                // The localization keys are built from the raw corporation and skillsClass values
                // plus the tier, for example ui.wiki.<corp>.<class>.T1.name for the title and
                // .T1.Description for the scroll text.
                SkillsPopup.transform.FindChild("Mask").FindChild("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText("ui.wiki." + GlobalData.corporation + "." + GlobalData.skillsClass + ".T1.name");
                SkillsPopup.transform.FindChild("Mask").FindChild("Scroll").FindChild("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText("ui.wiki." + GlobalData.corporation + "." + GlobalData.skillsClass + ".T1.Description");
            });

            t2.transform.FindChild("SkillSprite").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/Skills/skills_" + GlobalData.instance.GetPictureCorpName(GlobalData.corporation) + "_" + GlobalData.instance.GetPictureClassName(GlobalData.skillsClass) + "_T" + (int)2);
            t2.onClick.AddListener(() =>
            {
                SkillsPopup.SetActive(true);
                t2.GetComponent<Image>().color = new Color32(0, 184, 255, 122);
                SkillsPopup.GetComponent<Animator>().SetTrigger("SkillsPopup");
                SkillsPopup.transform.FindChild("Mask").FindChild("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText("ui.wiki." + GlobalData.corporation + "." + GlobalData.skillsClass + ".T2.name");
                SkillsPopup.transform.FindChild("Mask").FindChild("Scroll").FindChild("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText("ui.wiki." + GlobalData.corporation + "." + GlobalData.skillsClass + ".T2.Description");
            });

            t3.transform.FindChild("SkillSprite").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/Skills/skills_" + GlobalData.instance.GetPictureCorpName(GlobalData.corporation) + "_" + GlobalData.instance.GetPictureClassName(GlobalData.skillsClass) + "_T" + (int)3);
            t3.onClick.AddListener(() =>
            {
                SkillsPopup.SetActive(true);
                t3.GetComponent<Image>().color = new Color32(0, 184, 255, 122);
                SkillsPopup.GetComponent<Animator>().SetTrigger("SkillsPopup");
                SkillsPopup.transform.FindChild("Mask").FindChild("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText("ui.wiki." + GlobalData.corporation + "." + GlobalData.skillsClass + ".T3.name");
                SkillsPopup.transform.FindChild("Mask").FindChild("Scroll").FindChild("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizationText("ui.wiki." + GlobalData.corporation + "." + GlobalData.skillsClass + ".T3.Description");
            });
        }
        catch (Exception e)
        {
            Log.Write(e.ToString());
        }
        #endregion

        #region InfoButtons
        //info buttons
        InfoButtons[0].onClick.AddListener(() =>
            {
                if (_wikiInfoPanelState == WikiInfoPanelState.Items)
                {
                    StartCoroutine(AnimateInfo("Story"));
                    _wikiInfoItemPanelState = WikiInfoItemPanelState.Heavy_Weapons;
                }
                else
                {
                    StartCoroutine(AnimateInfo("Story"));
                    _wikiInfoPanelState = WikiInfoPanelState.Story;
                }

            });
        InfoButtons[1].onClick.AddListener(() =>
            {
                if (_wikiInfoPanelState == WikiInfoPanelState.Items)
                {
                    StartCoroutine(AnimateInfo("Enemies"));
                    _wikiInfoItemPanelState = WikiInfoItemPanelState.Submachine_Guns;
                }
                else
                {
                    StartCoroutine(AnimateInfo("Enemies"));
                    _wikiInfoPanelState = WikiInfoPanelState.Enemies;
                }

            });
        InfoButtons[2].onClick.AddListener(() =>
            {
                if(_wikiInfoPanelState == WikiInfoPanelState.Items)
                {
                    StartCoroutine(AnimateInfo("World"));
                    _wikiInfoItemPanelState = WikiInfoItemPanelState.Sniper_Rifles;
                }
                else
                {
                    StartCoroutine(AnimateInfo("World"));
                    _wikiInfoPanelState = WikiInfoPanelState.World;
                }

            });
        // Outside Items mode this button plays no animation and only swaps the labels into the
        // weapon list through EnableItemPanel.
        InfoButtons[3].onClick.AddListener(() =>
            {
                if(_wikiInfoPanelState == WikiInfoPanelState.Items)
                {
                    StartCoroutine(AnimateInfo("Items"));
                    _wikiInfoItemPanelState = WikiInfoItemPanelState.Assault_Rifles;
                }
                else
                    EnableItemPanel();

            });
        InfoButtons[4].onClick.AddListener(() =>
            {
                if(_wikiInfoPanelState == WikiInfoPanelState.Items)
                {
                    StartCoroutine(AnimateInfo("Tutorial"));
                    _wikiInfoItemPanelState = WikiInfoItemPanelState.Pistols;
                }
                else
                {
                    StartCoroutine(AnimateInfo("Tutorial"));
                    _wikiInfoPanelState = WikiInfoPanelState.Tutorial;
                }
            });
        InfoButtons[5].onClick.AddListener(() =>
            {
                if(_wikiInfoPanelState == WikiInfoPanelState.Items)
                {
                    StartCoroutine(AnimateInfo("New"));
                    _wikiInfoItemPanelState = WikiInfoItemPanelState.Active_Items;
                }
                else
                {
                    StartCoroutine(AnimateInfo("New"));
                    _wikiInfoPanelState = WikiInfoPanelState.New;
                }
            });
        // This button is shown only by EnableItemPanel, and it acts only in Items mode.
        InfoButtons[6].onClick.AddListener(() =>
            {
                if(_wikiInfoPanelState == WikiInfoPanelState.Items)
                {
                    StartCoroutine(AnimateInfo("Modules"));
                    _wikiInfoItemPanelState = WikiInfoItemPanelState.Modules;
                }
            });
        #endregion

        // The two sub-buttons form a toggle by colour: the clicked one gets the bright tint and
        // the other the dark tint.
        InvantorySubButton.onClick.AddListener(() =>
            {
                InvantorySubButton.GetComponent<Image>().color = new Color32(42, 130, 173, 255);
                BoostersSubButton.GetComponent<Image>().color = new Color32(14, 53, 73, 255);
            });
        BoostersSubButton.onClick.AddListener(() =>
            {
                BoostersSubButton.GetComponent<Image>().color = new Color32(42, 130, 173, 255);
                InvantorySubButton.GetComponent<Image>().color = new Color32(14, 53, 73, 255);
            });

        // Simulates a click so every enable starts with the inventory sub-button highlighted.
        InvantorySubButton.onClick.Invoke();

        // Since _wikiPanelState is static, this does nothing if Quest is still the stored state
        // from an earlier enable. Back sets it to None before hiding, so normally the quest panel
        // opens here.
        ChangWikiButton(WikiPanelState.Quest);
    }

    #region InfoButtonsAnimation
    /// <summary>
    /// Forward info animation, run in steps 0.1 seconds apart: hide the other buttons, shrink and
    /// abbreviate the pushed one, move it, then show the scroll content. The locks are raised at
    /// the start and lowered only after the last step, so Back cannot interleave.
    /// </summary>
    private IEnumerator AnimateInfo(string pushButton)
    {
        Carusel.blockcarusel = true;
        blockBackButton = true;
        LastPushedButtonName = pushButton;
        HideAllButtonsInInfo(pushButton);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
        ScalePushedButton(pushButton);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
        MovePushedButton(pushButton);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
        DinamicScroll.SetActive(true);
        blockBackButton = false;
        Carusel.blockcarusel = false;
    }
    /// <summary>
    /// back = false fades the other visible buttons out and disables their custom button script,
    /// and only the pushed button's collider is turned off. back = true reverses this. Buttons that
    /// are inactive in the hierarchy are skipped in both directions.
    /// </summary>
    private void HideAllButtonsInInfo(string pushedButton, bool back = false)
    {
        if(back == false)
        {
            for (int i = 0; i < InfoButtons.Length; i++)
            {

                if (InfoButtons[i].name != pushedButton)
                {
                    if (!InfoButtons[i].gameObject.activeInHierarchy)
                        continue;
                    else
                    {
                        InfoButtons[i].gameObject.GetComponent<UICustomButton>().enabled = false;
                        InfoButtons[i].gameObject.GetComponent<UIFadeAnimation>().Play();
                        InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().color = new Color32(128, 227, 250, 0);

                        // GetComponentsInChildren also returns the button's own UIFadeAnimation,
                        // so the root fade is set to 0 and played again here together with its
                        // children.
                        foreach (var item in InfoButtons[i].gameObject.transform.GetComponentsInChildren<UIFadeAnimation>())
                        {
                            item.fadeFromCurrentAlpha = true;
                            item.to = 0f;
                            item.speed = 100000f;
                            item.Play();
                        }
                    }
                }
                else
                {
                    InfoButtons[i].gameObject.GetComponent<PolygonCollider2D>().enabled = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < InfoButtons.Length; i++)
            {
                if (InfoButtons[i].name != pushedButton)
                {
                    if (!InfoButtons[i].gameObject.activeInHierarchy)
                        continue;
                    else
                    {
                        InfoButtons[i].gameObject.GetComponent<UICustomButton>().enabled = true;
                        InfoButtons[i].gameObject.GetComponent<UIFadeAnimation>().fadeFromCurrentAlpha = true;
                        // The root image fades back to 0.25 alpha, while the name check in the
                        // loop below keeps the root out so only its children return to full alpha.
                        InfoButtons[i].gameObject.GetComponent<UIFadeAnimation>().to = 0.25f;
                        InfoButtons[i].gameObject.GetComponent<UIFadeAnimation>().speed = 50000f;
                        InfoButtons[i].gameObject.GetComponent<UIFadeAnimation>().Play();
                        InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().color = new Color32(128, 227, 250, 255);

                        foreach (var item in InfoButtons[i].gameObject.transform.GetComponentsInChildren<UIFadeAnimation>())
                        {
                            if (item.name != InfoButtons[i].name)
                            {
                                item.fadeFromCurrentAlpha = true;
                                item.to = 1f;
                                item.speed = 100000f;
                                item.Play();
                            }
                        }
                    }
                }
                else
                {
                    InfoButtons[i].gameObject.GetComponent<PolygonCollider2D>().enabled = true;
                }
            }
        }


    }
    /// <summary>
    /// Forward: shrinks the pushed button to 0.3 scale and replaces its label with initials,
    /// enlarging the text to 1.8 to stay readable. Back: stops the running scale animation, snaps
    /// to scale 1 and writes back the saved label.
    /// </summary>
    private void ScalePushedButton(string pushedButton, bool back = false)
    {
        if(back == false)
        {
            for (int i = 0; i < InfoButtons.Length; i++)
            {
                if (InfoButtons[i].name == pushedButton)
                {
                    InfoButtons[i].gameObject.GetComponent<UIScaleAnimation>().MoveFromCurrentPosition = true;
                    InfoButtons[i].gameObject.GetComponent<UIScaleAnimation>().from = new Vector3(1f, 1f, 1f);
                    InfoButtons[i].gameObject.GetComponent<UIScaleAnimation>().to = new Vector3(.3f, .3f, .3f);
                    InfoButtons[i].gameObject.GetComponent<UIScaleAnimation>().speed = 10;
                    InfoButtons[i].gameObject.GetComponent<UIScaleAnimation>().Play();
                    infoPushedText = InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().text;
                    InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().gameObject.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
                    string curText = InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().text;
                    // The initials come from the first character plus the character after the
                    // first space, so "Heavy Weapons" becomes "HW" and "Story" becomes "S". This
                    // needs a non-empty label and, when a space exists, a character after it.
                    if (InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().text.Contains(" "))
                    {
                       string changedText = curText.Substring(0, 1) + curText.Substring(curText.IndexOf(" ") + 1, 1);
                       InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().text = changedText;
                    }
                    else
                    {
                        InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().text = InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().text.Substring(0, 1);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < InfoButtons.Length; i++)
            {
                if (InfoButtons[i].name == pushedButton)
                {
                    InfoButtons[i].gameObject.GetComponent<UIScaleAnimation>().StopAllCoroutines();
                    InfoButtons[i].gameObject.GetComponent<UIScaleAnimation>().MoveFromCurrentPosition = true;
                    InfoButtons[i].gameObject.GetComponent<UIScaleAnimation>().to = new Vector3(1f, 1f, 1f);
                    InfoButtons[i].gameObject.GetComponent<UIScaleAnimation>().speed = 10;
                    InfoButtons[i].gameObject.GetComponent<UIScaleAnimation>().Play();
                    // The scale is set directly after Play as well, so the button is at full size
                    // even if the animation is cut short.
                    InfoButtons[i].transform.localScale = Vector3.one;
                    InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    InfoButtons[i].gameObject.transform.GetComponentInChildren<Text>().text = infoPushedText;
                }
            }
        }

    }
    /// <summary>
    /// Forward saves the button's current local position and animates it to a fixed local position.
    /// Back animates it to the saved position, so the back move depends on a forward move having
    /// saved it first.
    /// </summary>
    private void MovePushedButton(string pushedButton, bool back = false)
    {
        if(back == false)
        {
            for (int i = 0; i < InfoButtons.Length; i++)
            {
                if (InfoButtons[i].name == pushedButton)
                {
                    infoPushedposition = InfoButtons[i].gameObject.GetComponent<RectTransform>().localPosition;
                    InfoButtons[i].gameObject.GetComponent<UIMoveAnimation>().MoveFromCurrentPosition = true;
                    InfoButtons[i].gameObject.GetComponent<UIMoveAnimation>().to = new Vector3(-554f, 351f, 0);
                    InfoButtons[i].gameObject.GetComponent<UIMoveAnimation>().speed = 10000f;
                    InfoButtons[i].gameObject.GetComponent<UIMoveAnimation>().Play();
                }
            }
        }
        else
        {
            for (int i = 0; i < InfoButtons.Length; i++)
            {
                if (InfoButtons[i].name == pushedButton)
                {
                    InfoButtons[i].gameObject.GetComponent<UIMoveAnimation>().MoveFromCurrentPosition = true;
                    InfoButtons[i].gameObject.GetComponent<UIMoveAnimation>().to = infoPushedposition;
                    InfoButtons[i].gameObject.GetComponent<UIMoveAnimation>().speed = 10000f;
                    InfoButtons[i].gameObject.GetComponent<UIMoveAnimation>().Play();
                }
            }
        }

    }
    #endregion

    #region BackButtonAnimation

    /// <summary>
    /// Back runs the forward steps in reverse: move back, rescale, then restore the other buttons,
    /// 0.1 seconds apart, after the scroll is hidden and its content destroyed.
    /// </summary>
    private IEnumerator AnimateInfoBack(string pushButton)
    {
        Carusel.blockcarusel = true;
        blockBackButton = true;
        LastPushedButtonName = String.Empty;
        // Only one level is closed per Back: from a weapon category the sub-state clears and the
        // weapon list stays, and from a top category the panel state becomes None.
        if (_wikiInfoItemPanelState == WikiInfoItemPanelState.None)
            _wikiInfoPanelState = WikiInfoPanelState.None;
        else
        _wikiInfoItemPanelState = WikiInfoItemPanelState.None;
        DinamicScroll.SetActive(false);
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and each index still reaches a live child.
        for (int i = 0; i < DinamicScroll.transform.GetChild(0).childCount; i++)
        {
            Destroy(DinamicScroll.transform.GetChild(0).GetChild(i).gameObject);
        }
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
        MovePushedButton(pushButton, true);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
        ScalePushedButton(pushButton, true);
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.1f));
        HideAllButtonsInInfo(pushButton, true);
        Carusel.blockcarusel = false;
        blockBackButton = false;
    }
    #endregion

    #region Infopanel
    /// <summary>
    /// Switches the info buttons to weapon labels and shows the seventh button. Button names stay
    /// the same, which is why later calls still pass the top category names.
    /// </summary>
    private void EnableItemPanel()
    {
        _wikiInfoPanelState = WikiInfoPanelState.Items;
        InfoButtons[0].transform.GetChild(0).GetComponent<Text>().text = "Heavy Weapons";
        InfoButtons[1].transform.GetChild(0).GetComponent<Text>().text = "Submachine guns";
        InfoButtons[2].transform.GetChild(0).GetComponent<Text>().text = "Sniper Rifles";
        InfoButtons[3].transform.GetChild(0).GetComponent<Text>().text = "Assault Rifles";
        InfoButtons[4].transform.GetChild(0).GetComponent<Text>().text = "Pistols";
        InfoButtons[5].transform.GetChild(0).GetComponent<Text>().text = "Active Items";
        InfoButtons[6].gameObject.SetActive(true);

    }
    /// <summary>
    /// Reverses EnableItemPanel and sets the panel state to None; the item sub-state is not changed
    /// here.
    /// </summary>
    private void DisableItemPanel()
    {
        _wikiInfoPanelState = WikiInfoPanelState.None;
        InfoButtons[0].transform.GetChild(0).GetComponent<Text>().text = "Story";
        InfoButtons[1].transform.GetChild(0).GetComponent<Text>().text = "Enemies";
        InfoButtons[2].transform.GetChild(0).GetComponent<Text>().text = "World";
        InfoButtons[3].transform.GetChild(0).GetComponent<Text>().text = "Items";
        InfoButtons[4].transform.GetChild(0).GetComponent<Text>().text = "Tutorial";
        InfoButtons[5].transform.GetChild(0).GetComponent<Text>().text = "New";
        InfoButtons[6].gameObject.SetActive(false);
    }

    /// <summary>
    /// Hard reset used when the info panel is left mid-animation. It restores labels, clears and
    /// hides the scroll, re-enables every button, and brings alphas and colours back, except for
    /// the pushed button, which instead gets its scale and saved position back. Both info states
    /// end as None.
    /// </summary>
    private void SetDefaultInfoPanel()
    {
        InfoButtons[0].transform.GetChild(0).GetComponent<Text>().text = "Story";
        InfoButtons[1].transform.GetChild(0).GetComponent<Text>().text = "Enemies";
        InfoButtons[2].transform.GetChild(0).GetComponent<Text>().text = "World";
        InfoButtons[3].transform.GetChild(0).GetComponent<Text>().text = "Items";
        InfoButtons[4].transform.GetChild(0).GetComponent<Text>().text = "Tutorial";
        InfoButtons[5].transform.GetChild(0).GetComponent<Text>().text = "New";
        InfoButtons[6].gameObject.SetActive(false);
        DinamicScroll.SetActive(false);
        for (int i = 0; i < DinamicScroll.transform.GetChild(0).childCount; i++)
        {
            Destroy(DinamicScroll.transform.GetChild(0).GetChild(i).gameObject);
        }

        for (int j = 0; j < InfoButtons.Length; j++)
        {
            InfoButtons[j].gameObject.GetComponent<UICustomButton>().enabled = true;
            InfoButtons[j].gameObject.GetComponent<PolygonCollider2D>().enabled = true;
            if (InfoButtons[j].name != LastPushedButtonName)
            {
                InfoButtons[j].gameObject.transform.GetComponentInChildren<Text>().color = new Color32(128, 227, 250, 255);
                // Keeps the root image's colour and only sets its alpha to 0.25, the same resting
                // value the back fade uses.
                InfoButtons[j].gameObject.transform.GetComponent<Image>().color = new Color(InfoButtons[j].gameObject.transform.GetComponent<Image>().color.r, InfoButtons[j].gameObject.transform.GetComponent<Image>().color.g, InfoButtons[j].gameObject.transform.GetComponent<Image>().color.b, 0.25f);
                foreach (var item in InfoButtons[j].gameObject.transform.GetComponentsInChildren<Image>())
                {
                    // The name check leaves out the button's own Image, which
                    // GetComponentsInChildren also returns, so only child images go back to full
                    // alpha.
                    if (item.gameObject.name != InfoButtons[j].name)
                        item.color = new Color(item.color.r, item.color.g, item.color.b, 1f);
                }

            }
            else
            {
                InfoButtons[j].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                InfoButtons[j].gameObject.transform.GetComponentInChildren<Text>().gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                InfoButtons[j].GetComponent<RectTransform>().localPosition = infoPushedposition;
            }
        }

        _wikiInfoItemPanelState = WikiInfoItemPanelState.None;
        _wikiInfoPanelState = WikiInfoPanelState.None;
    }
    #endregion

    private void CloseAllPanel()
    {
        QuestPanel.SetActive(false);
        InventaryPanel.SetActive(false);
        CharacterPanel.SetActive(false);
        InfoPanel.SetActive(false);
    }
    /// <summary>
    /// Besides hiding every popup, this shows the briefing button again, which the briefing popup
    /// hides while it is open.
    /// </summary>
    private void CloseAllPopups()
    {
        Popup.SetActive(false);
        BriffingPopup.SetActive(false);
        SkillsPopup.SetActive(false);
        //show briffing button
        BriffingButton.gameObject.SetActive(true);
    }

    public void DisableSkillButtonColor()
    {
        t1.GetComponent<Image>().color = new Color32(42, 83, 105, 149);
        t2.GetComponent<Image>().color = new Color32(42, 83, 105, 149);
        t3.GetComponent<Image>().color = new Color32(42, 83, 105, 149);
    }

    /// <summary>
    /// Switches panels through the static state. A repeated request returns early. The previous
    /// panel's state decides whether the panels are closed, which happens for Quest, Inventary,
    /// Character and Info, and the new state decides which panel opens and which animator trigger
    /// fires.
    /// </summary>
    public void ChangWikiButton(UIWIKIView.WikiPanelState setState)
    {
        // Because the state is static, a request matching a state left over from an earlier enable
        // also returns here, and nothing is reopened.
        if (_wikiPanelState == setState)
        {
            return;
        }

        #region Last focus panel button
        GameObject fastFocusButton = null;
        switch (_wikiPanelState)
        {
            case WikiPanelState.None:
                fastFocusButton = null;
                break;
            case WikiPanelState.Quest:
                CloseAllPanel();
                break;
            case WikiPanelState.Inventary:
                CloseAllPanel();
                break;
            case WikiPanelState.Character:
                CloseAllPanel();
                break;
            case WikiPanelState.Info:
                CloseAllPanel();
                break;
            case WikiPanelState.Chat:
                break;
            default:
                break;
        }
        #endregion

        #region Focus panel button
        GameObject focusButton = null;
        switch (setState)
        {
            case WikiPanelState.None:
                focusButton = null;
                break;
            case WikiPanelState.Quest:
                QuestPanel.SetActive(true);
                QuestPanel.GetComponent<Animator>().SetTrigger("WikiBriefing");
                break;
            case WikiPanelState.Inventary:
                InventaryPanel.SetActive(true);
                break;
            case WikiPanelState.Character:
                CharacterPanel.SetActive(true);
                CharacterPanel.GetComponent<Animator>().SetTrigger("WikiSkillButton");
                break;
            case WikiPanelState.Info:
                InfoPanel.SetActive(true);
                break;
            case WikiPanelState.Chat:
                
                break;
            default:
                break;
        }
        #endregion

        if (fastFocusButton != null)
        {
            fastFocusButton.GetComponent<Image>().color = Color.white;
        }
        if (focusButton != null)
        {
            focusButton.GetComponent<Image>().color = Color.cyan;
        }
        // These checks run before the assignment below, so they refer to the panel being left: the
        // info menu is fully reset and the skill highlights are cleared.
        if (_wikiPanelState == WikiPanelState.Info)
        {
            SetDefaultInfoPanel();
            Log.Write("update panel");

        }
        if (_wikiPanelState == WikiPanelState.Character)
        {
            DisableSkillButtonColor();
        }
        _wikiPanelState = setState;
        // Popups close on every real panel change, including the change to None when Back leaves
        // the wiki.
        CloseAllPopups();
    }

    /// <summary>
    /// Loads a TextAsset from Resources, with the path given without an extension, and parses it. A
    /// missing asset or invalid XML throws inside the try, so the error is logged and null is
    /// returned.
    /// </summary>
    public XmlDocument LoadXML(string path)
    {
        try
        {
            XmlDocument doc = new XmlDocument();
            TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            doc.LoadXml(asset.text);
            return doc;
        }
        catch (Exception e)
        {
            Log.Write(e.ToString());
            return null;
        }
    }
}
