/*
 * Drives the character selection screen. LoadView localizes the labels, fills the currency
 * counters, rebinds the buttons, builds the scrolling list and shows the current character model.
 * LoadItems rebuilds that list from SaveLoadDelete._user: one CharItem per saved character, one
 * Slot per unused slot and a final AddnewSlot entry, which AnimateItems then slides into place.
 * When E_UIInvokeSelectedCharacter fires, UpdateItem reads
 * chatacterSelectModel.selectedCharacterId, refreshes the stats panel and swaps the displayed
 * character. Deleting, selecting and buying slots change the shared user record and dispatch
 * E_SaveProgress, and RemoveView drops the listener that LoadView adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using System.Linq;

using UnityEngine.EventSystems;

/// <summary>
/// Its life on screen runs from LoadView to RemoveView, and every list entry and popup it creates
/// reaches back into its private handlers.
/// </summary>
public class UISelectCharacterView : BaseView
{
    [SerializeField]
    public Text screenTitle;

    [SerializeField]
    public Text irridiyCount;

    [SerializeField]
    public Text moneyCount;

    [SerializeField]
    public Text className;

    [SerializeField]
    public Text characterName;

    [SerializeField]
    public Text lvlCount;

    [SerializeField]
    public Text health;

    [SerializeField]
    public Text mastery;

    [SerializeField]
    public Text healthCount;

    [SerializeField]
    public Text DPR;

    [SerializeField]
    public Text corpName;

    [SerializeField]
    public Text deleteText;

    [SerializeField]
    public Text charactersText;

    [SerializeField]
    public Text backText;

    [SerializeField]
    public Text selectText;

    [SerializeField]
    public Button plus;

    [SerializeField]
    public Button delete;

    [SerializeField]
    public Button back;

    [SerializeField]
    public Button select;

    [SerializeField]
    public Button addNewCharacter;

    [SerializeField]
    public RectTransform content;

    [SerializeField]
    public Image corporationImage;

    /// <summary>
    /// Hidden from the Inspector so it is set only from code.
    /// </summary>
    [HideInInspector]
    public CharItemView lastTapedCharacter;

    /// <summary>
    /// Placement cursor for LoadItems: each new entry is put here, and the cursor then moves down
    /// by that entry's height plus 50.
    /// </summary>
    private Vector2 currentYPosition;

    /// <summary>
    /// Set when delete is pressed and read by back, which dispatches E_SaveProgress only when it is
    /// true and then clears it.
    /// </summary>
    private bool needSave = false;

    /// <summary>
    /// Turns the item names stored on a character into CharacterItemModel objects, which UpdateItem
    /// uses for the mastery total.
    /// </summary>
    [Inject]
    public I_ItemManager itemManager { get; private set; }

    /// <summary>
    /// Shared selection state: selectedCharacterId indexes SaveLoadDelete._user.characters and
    /// inventory in parallel, and items collects the Image of each character entry built by
    /// LoadItems.
    /// </summary>
    [Inject]
    public CharacterSelectModel chatacterSelectModel { get; private set; }
    /// <summary>
    /// The select button writes the chosen character into this model through UpdateField before the
    /// city screen opens.
    /// </summary>
    [Inject]
    public CharacterBuildModel charModel { get; private set; }
    /// <summary>
    /// activeGroup is set to "ecoins" before the shop opens when the player cannot afford a slot.
    /// </summary>
    [Inject]
    public UIShopModel uiShopModel { get; private set; }
    /// <summary>
    /// Navigation stack: LoadView pushes this screen's show event, and back pops it and then
    /// dispatches the event beneath it.
    /// </summary>
    [Inject]
    public ScreenMapModel screenMapModel { get; private set; }
    /// <summary>
    /// Starts as the injected build model; UpdateItem replaces this reference with the selected
    /// character, so back and the next UpdateItem pass whichever character is currently displayed.
    /// </summary>
    [Inject]
    public CharacterBuildModel characterBuildModel { get; private set; }

    /// <summary>
    /// AnimateItems moves the direct children of this object, while LoadItems parents its entries
    /// under content.
    /// </summary>
    public GameObject contentForItems;

    /// <summary>
    /// Gap added to an entry's height, both for the content height in LoadItems and for the target
    /// spacing in AnimateItems.
    /// </summary>
    private int offset = 20;

    private int offsetAnimation = 20;

    /// <summary>
    /// Extra downward shift applied to the first entry's start position in LoadItems.
    /// </summary>
    private int startOffsetAnimation = 600;

    private int lastEquipedIndex;

    /// <summary>
    /// When false, AnimateItems places entries at their targets without tweening and then sets this
    /// back to true, so a skip applies to one rebuild only.
    /// </summary>
    private bool needAnimation = true;

    /// <summary>
    /// True while AnimateItems is running its cascade.
    /// </summary>
    bool itemsAnimation;

    //	size of description on normal item
    private Vector2 item_description_normal_AnchorPosition = new Vector2(4f, -203f);
    private Vector2 item_description_normal_Delta_Size = new Vector2(-32f, 231f);
    //	and on big item
    private Vector2 item_description_big_AnchorPosition = new Vector2(4f, -257f);
    private Vector2 item_description_big_Delta_Size = new Vector2(-32f, 340f);

    /// <summary>
    /// Target anchored position of the first entry in AnimateItems; later entries end below it.
    /// </summary>
    private Vector2 startPos = new Vector2(0f, 0f);

    /// <summary>
    /// Adds an EventTrigger component, then registers action for the given pointer event on the
    /// trigger that GetComponent returns; the event data from the EventSystem is ignored.
    /// </summary>
    private void AddEventTrigger(GameObject go, EventTriggerType triggerType, UnityAction action)
    {
        go.AddComponent<EventTrigger>();
        EventTrigger trigger = go.GetComponent<EventTrigger>();

        var clickEvent = new EventTrigger.Entry();
        clickEvent.eventID = triggerType;

        clickEvent.callback.AddListener((data) => { action(); });
        trigger.triggers.Add(clickEvent);
    }

    /// <summary>
    /// Entry point when the screen opens. Each button's onClick listeners are cleared before new
    /// ones are added, so opening the screen again does not stack duplicate click handlers.
    /// </summary>
    public void LoadView()
    {
        // The delete button is hidden each time the screen opens.
        delete.gameObject.SetActive(false);
        // Recorded so that back, after popping this entry, can dispatch the screen that was open
        // before.
        screenMapModel.screenMapStack.Push(EventGlobal.E_UISelectCharacterShow);
        // Clears the character shown by the border screen before this screen creates its own at
        // the end of LoadView.
        dispatcher.Dispatch(EventGlobal.E_HidePersInBorderScreen);
        screenTitle.text = texts.GetLocalizationText("ui.selectCharacter");
        health.text      = texts.GetLocalizationText("ui.health");
        mastery.text     = texts.GetLocalizationText("ui.mastery");
        deleteText.text  = texts.GetLocalizationText("ui.delete");
        charactersText.text = texts.GetLocalizationText("ui.characters");
        backText.text   = texts.GetLocalizationText("ui.back");
        selectText.text = texts.GetLocalizationText("ui.next");
        // The add button's label is the Text on its first child.
        addNewCharacter.transform.GetChild(0).GetComponent<Text>().text = texts.GetLocalizationText("ui.addNewCharacter");

        // The counters are filled here and refreshed in UpdateItem and after each purchase.
        irridiyCount.text = characterBuildModel.iridium.ToString();
        moneyCount.text   = SaveLoadDelete._user.money.ToString();

        // Removes only onClick listeners; the pointer colour triggers added further down are
        // EventTrigger entries and are not affected.
        plus.onClick.RemoveAllListeners();
        delete.onClick.RemoveAllListeners();
        back.onClick.RemoveAllListeners();
        select.onClick.RemoveAllListeners();
        addNewCharacter.onClick.RemoveAllListeners();

        addNewCharacter.onClick.AddListener(delegate
        {
            AddNewCharacter();
        });

        // Opens the shop on the ecoins tab. It removes the displayed character, hides this screen
        // and shows the border screen, then open_ecoins_in_shop clicks the tab once the frame has
        // ended.
        plus.onClick.AddListener(delegate
        {
            SFXManager.PlaySFX("UIpressNeutral");

            dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
            // Like every handler that reads characters[selectedCharacterId], this needs the
            // selected index to exist in the list.
            dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId]);
            dispatcher.Dispatch(EventGlobal.E_UISelectCharacterHide);
            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
            CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
        });

        // Deletion removes the same index from characters and inventory so the two lists stay
        // aligned, then saves and rebuilds the list.
        delete.onClick.AddListener(delegate
        {
            SFXManager.PlaySFX("UIpressNeutral");
            
            // Set before the confirmation, so leaving through back saves even if the deletion is
            // declined.
            needSave = true;
            // Any index above 0 can be removed, and the entry before it becomes current; deleting
            // index 2 of [0,1,2] leaves [0,1] with index 1 selected.
            if (chatacterSelectModel.selectedCharacterId > 0)
            {
                PopUpModel PopUpYesNo = new PopUpModel(PopUpModel.PopUpType.PopUpYesNo, texts.GetLocalizationText("ui.deleteCharacter.title"), texts.GetLocalizationText("ui.deleteCharacter.question"), delegate (PopUpReturnModel Result)
                {
                    if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                    {

                        // Written before the removal, so it already points at the entry that
                        // remains once the list shrinks.
                        SaveLoadDelete._user.lastPlayedCharacterId = chatacterSelectModel.selectedCharacterId - 1;

                        // The model is removed while the index still refers to the character being
                        // deleted.
                        dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId]);

                        SaveLoadDelete._user.characters.RemoveAt(chatacterSelectModel.selectedCharacterId);
                        SaveLoadDelete._user.inventory.RemoveAt(chatacterSelectModel.selectedCharacterId);
                        chatacterSelectModel.selectedCharacterId = SaveLoadDelete._user.lastPlayedCharacterId;
                        dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                        // LoadItems renumbers itemId and characterid from the shortened list.
                        LoadItems();
                    }
                    dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                }, null, new Color(), true);
                dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, PopUpYesNo);
            }
            else
            {
                // Index 0 can be deleted only when another character exists; that character shifts
                // into index 0, which stays selected.
                if (SaveLoadDelete._user.characters.Count > 1)
                {
                    PopUpModel PopUpYesNo = new PopUpModel(PopUpModel.PopUpType.PopUpYesNo, texts.GetLocalizationText("ui.deleteCharacter.title"), texts.GetLocalizationText("ui.deleteCharacter.question"), delegate (PopUpReturnModel Result)
                    {
                        if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                        {

                            SaveLoadDelete._user.lastPlayedCharacterId = chatacterSelectModel.selectedCharacterId;
                            dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId]);

                            SaveLoadDelete._user.characters.RemoveAt(chatacterSelectModel.selectedCharacterId);
                            SaveLoadDelete._user.inventory.RemoveAt(chatacterSelectModel.selectedCharacterId);
                            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                            LoadItems();
                        }
                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                    }, null, new Color(), true);

                    dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, PopUpYesNo);
                }
                else
                {

                    // Deleting the only character is refused with a warning popup, and nothing is
                    // removed.
                    PopUpModel PopUpWarning = new PopUpModel(PopUpModel.PopUpType.PopUpWarning, texts.GetLocalizationText("ui.deleteCharacter.title"), texts.GetLocalizationText("ui.deleteCharacter.reject"), delegate (PopUpReturnModel Result)
                    {
                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                    }, null, new Color(), true);

                    dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, PopUpWarning);

                    Log.Write("YOU MUST HAVE MINIMUM ONE CHARACTER");
                }
            }
        });

        // Leaves the screen: removes the displayed model, hides this screen and the border screen,
        // then returns to the previous screen through the navigation stack.
        back.onClick.AddListener(delegate
        {
            SFXManager.PlaySFX("UIpressNeutral");

            //	we need to delete character from screen to prevent doubling on equip
            dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, characterBuildModel);  
            dispatcher.Dispatch(EventGlobal.E_UISelectCharacterHide);
            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenHide);
            // The first Pop discards the entry pushed by LoadView; the second returns the previous
            // screen's show event, which is dispatched.
            screenMapModel.screenMapStack.Pop();
            dispatcher.Dispatch(screenMapModel.screenMapStack.Pop());
            // Saves only if delete was pressed during this visit.
            if (needSave == true)
            {
                dispatcher.Dispatch(EventGlobal.E_SaveProgress);
            }
            needSave = false;
        });

        select.onClick.AddListener(delegate
        {
                // Choosing a character other than the last played one resets the stored
                // PlayerPrefs key ActiveItemFadeInventory to 0 and writes it to disk.
                if(chatacterSelectModel.selectedCharacterId != SaveLoadDelete._user.lastPlayedCharacterId)
                {
                    PlayerPrefs.SetInt("ActiveItemFadeInventory", 0);
                    PlayerPrefs.Save();
                       
                }

            SFXManager.PlaySFX("UIpressNeutral");

            // Commits the choice: lastPlayedCharacterId and charModel both take the selected
            // character before the city screen is requested.
            SaveLoadDelete._user.lastPlayedCharacterId = chatacterSelectModel.selectedCharacterId;
            charModel.UpdateField(SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId]);
            
            Log.Write("We selected character:" + charModel.characterName);

            dispatcher.Dispatch(EventGlobal.E_UISelectCharacterHide);

            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenHide);
            dispatcher.Dispatch(EventGlobal.E_UICityScreenShow);
            // The model shown on this screen is removed after the city screen has been requested,
            // and the change is then saved.
            dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId]);
            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
        });

        // Pointer colour feedback: back and delete turn black while pressed and cyan otherwise,
        // and select uses the opposite colours.
        AddEventTrigger(back.gameObject, EventTriggerType.PointerDown, delegate { back.transform.GetChild(0).GetComponent<Text>().color = Color.black; });
        AddEventTrigger(back.gameObject, EventTriggerType.PointerUp, delegate { back.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });
        AddEventTrigger(back.gameObject, EventTriggerType.PointerExit, delegate { back.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });

        AddEventTrigger(select.gameObject, EventTriggerType.PointerDown, delegate { select.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });
        AddEventTrigger(select.gameObject, EventTriggerType.PointerUp, delegate { select.transform.GetChild(0).GetComponent<Text>().color = Color.black; });
        AddEventTrigger(select.gameObject, EventTriggerType.PointerExit, delegate { select.transform.GetChild(0).GetComponent<Text>().color = Color.black; });


        AddEventTrigger(delete.gameObject, EventTriggerType.PointerDown, delegate { delete.transform.GetChild(0).GetComponent<Text>().color = Color.black; });
        AddEventTrigger(delete.gameObject, EventTriggerType.PointerUp, delegate { delete.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });
        AddEventTrigger(delete.gameObject, EventTriggerType.PointerExit, delegate { delete.transform.GetChild(0).GetComponent<Text>().color = Color.cyan; });

        // Builds the list, then subscribes UpdateItem so that picking an entry refreshes the stats
        // panel; RemoveView unsubscribes it.
        LoadItems();
        dispatcher.AddListener(EventGlobal.E_UIInvokeSelectedCharacter, UpdateItem);

        // Shows the current build model when the screen opens; UpdateItem later swaps it for the
        // picked character.
        dispatcher.Dispatch(EventGlobal.E_CreateCharacterInUI, characterBuildModel);
    }

    /// <summary>
    /// Called by the add button and by each empty Slot. With a free slot (availibleCharSlots above
    /// characters.Count) it opens character creation straight away. Otherwise, with one character a
    /// rewarded video buys the slot, and with more than one the slot costs (characters.Count - 1) *
    /// 100 money, so 3 characters cost 200. With no characters and no free slot nothing happens.
    /// </summary>
    private void AddNewCharacter()
    {
        SFXManager.PlaySFX("UIpressNeutral");

        if (SaveLoadDelete._user.availibleCharSlots <= SaveLoadDelete._user.characters.Count)
        {
            Log.Write("Char count + 1 = " + (SaveLoadDelete._user.characters.Count + 1));
            Log.Write("Availibil slots = " + SaveLoadDelete._user.availibleCharSlots);
            if (SaveLoadDelete._user.characters.Count == 1)
            {

                PopUpModel PopUpYesNo = new PopUpModel(PopUpModel.PopUpType.PopUpIconYesNo, texts.GetLocalizationText("ui.ads.title"), texts.GetLocalizationText("ui.ads.description"), delegate (PopUpReturnModel Result)
                {
                    if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                    {
                        Log.Write("ADS");
                        // Everything that follows a watched video runs in this callback: the
                        // creation screen opens, availibleCharSlots grows by one and progress is
                        // saved.
                        AdColonyTest.PlayAVideo(delegate
                        {
                            Log.Write("ads watched ");
                            UICreateCharacterModel UICreateCharacter = new UICreateCharacterModel(UICreateCharacterModel.LastScreenState.City);

                            dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId]);

                            dispatcher.Dispatch(EventGlobal.E_UISelectCharacterHide);
                            dispatcher.Dispatch(EventGlobal.E_UICreateCharacterShow, UICreateCharacter);

                            SaveLoadDelete._user.availibleCharSlots += 1;

                            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                        });
                    }
                    dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                }, Resources.Load<Sprite>("Textures/UI/Avatars/characters_avatars/avatar_sniper_man"), new Color(), true);
                dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, PopUpYesNo);
            }
            else
            {
                if (SaveLoadDelete._user.characters.Count > 1)
                {
                    PopUpModel PopUpYesNo = new PopUpModel(PopUpModel.PopUpType.PopUpYesNo, texts.GetLocalizationText("ui.buyCharacter.title"), string.Format(texts.GetLocalizationText("ui.buyCharacter.description"), (SaveLoadDelete._user.characters.Count - 1) * 100), delegate (PopUpReturnModel Result)
                    {
                        if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                        {
                            // Money is checked again when Yes is pressed; on a shortfall the else
                            // branch sends the player to the shop.
                            if (SaveLoadDelete._user.money >= (SaveLoadDelete._user.characters.Count - 1) * 100)
                            {
                                SaveLoadDelete._user.money -= (SaveLoadDelete._user.characters.Count - 1) * 100;
                                moneyCount.text = SaveLoadDelete._user.money.ToString();
                                Log.Write("Money");
                                UICreateCharacterModel UICreateCharacter = new UICreateCharacterModel(UICreateCharacterModel.LastScreenState.City);

                                dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId]);

                                dispatcher.Dispatch(EventGlobal.E_UISelectCharacterHide);
                                dispatcher.Dispatch(EventGlobal.E_UICreateCharacterShow, UICreateCharacter);

                                SaveLoadDelete._user.availibleCharSlots += 1;

                                dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                            }
                            else
                            {
                                uiShopModel.activeGroup = "ecoins";
                                dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);

                                dispatcher.Dispatch(EventGlobal.E_UISelectCharacterHide);
                                dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
                                dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId]);
                            }

                        }
                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                    }, null, new Color(), true);

                    dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, PopUpYesNo);
                }
            }
        }
        else
        {
            // A free slot exists, so creation opens with no cost and no change to the slot count.
            UICreateCharacterModel UICreateCharacter = new UICreateCharacterModel(UICreateCharacterModel.LastScreenState.City);

            dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId]);

            dispatcher.Dispatch(EventGlobal.E_UISelectCharacterHide);
            dispatcher.Dispatch(EventGlobal.E_UICreateCharacterShow, UICreateCharacter);
        }
    }

    /// <summary>
    /// Because it resumes at the end of the frame, the warning is shown after the ad popup's own
    /// E_UIPopUpHide has been dispatched, so that hide does not close it.
    /// </summary>
    IEnumerator WaitForNoAdsWarning()
    {
        yield return new WaitForEndOfFrame();

        PopUpModel PopUpWarning = new PopUpModel(PopUpModel.PopUpType.PopUpWarning, texts.GetLocalizationText("ui.noads.title"), texts.GetLocalizationText("ui.noads.descr"), delegate (PopUpReturnModel Result)
        {
            Log.Warning("There is no video available!");
            dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
        }, null, new Color(), true);

        dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, PopUpWarning);
    }

    /// <summary>
    /// Buys one more empty slot without opening character creation; used by the AddnewSlot entry.
    /// Pricing follows availibleCharSlots: at exactly 1 a rewarded video pays, and above 1 it costs
    /// (availibleCharSlots - 1) * 100, so 4 slots cost 300. Both success paths add one slot,
    /// rebuild the list with LoadItems and save. At 0 or fewer slots nothing happens.
    /// </summary>
    private void AddNewSlot()
    {
        SFXManager.PlaySFX("UIpressNeutral");

        Log.Write("Char count + 1 = " + (SaveLoadDelete._user.characters.Count + 1));
        Log.Write("Availibil slots = " + SaveLoadDelete._user.availibleCharSlots);

        if (SaveLoadDelete._user.availibleCharSlots == 1)
        {
            PopUpModel PopUpYesNo = new PopUpModel(PopUpModel.PopUpType.PopUpIconYesNo, texts.GetLocalizationText("ui.ads.title"), texts.GetLocalizationText("ui.ads.description"), delegate (PopUpReturnModel Result)
            {
                if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                {
                    Log.Write("ADS");
                    // When no video is available, the warning is deferred through
                    // WaitForNoAdsWarning.
                    if (AdColonyTest.GetIsVideoAwailable())
                    {
                        AdColonyTest.PlayAVideo(delegate
                        {
                            Log.Write("ads watched ");

                            SaveLoadDelete._user.availibleCharSlots += 1;

                            LoadItems();
                            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                        });
                    }
                    else
                    {
                        StartCoroutine(WaitForNoAdsWarning());
                    }
                }
                dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
            }, Resources.Load<Sprite>("Textures/UI/Avatars/characters_avatars/avatar_sniper_man"), new Color(), true);
            dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, PopUpYesNo);
        }
        else
        {
            if (SaveLoadDelete._user.availibleCharSlots > 1)
            {
                // Computed once when the popup is built, so the price shown and the price charged
                // are the same figure.
                int moneyToBye = (SaveLoadDelete._user.availibleCharSlots - 1) * 100;
                PopUpModel PopUpYesNo = new PopUpModel(PopUpModel.PopUpType.PopUpYesNo, texts.GetLocalizationText("ui.buyCharacter.title"), string.Format(texts.GetLocalizationText("ui.buyCharacter.description"), moneyToBye), delegate (PopUpReturnModel Result)
                {
                    if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                    {
                        if (SaveLoadDelete._user.money >= moneyToBye)
                        {
                            SaveLoadDelete._user.money -= moneyToBye;
                            moneyCount.text = SaveLoadDelete._user.money.ToString();
                            Log.Write("Money");

                            SaveLoadDelete._user.availibleCharSlots += 1;

                            LoadItems();

                            dispatcher.Dispatch(EventGlobal.E_SaveProgress);
                        }
                        else
                        {
                            // Not enough money: sets the shop to the ecoins group, opens the shop
                            // and leaves this screen.
                            uiShopModel.activeGroup = "ecoins";
                            dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);

                            dispatcher.Dispatch(EventGlobal.E_UISelectCharacterHide);
                            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
                            dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId]);
                        }

                    }
                    dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                }, null, new Color(), true);

                dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, PopUpYesNo);
            }
        }
    }

    /// <summary>
    /// Waits until the end of the frame, giving the shop requested by E_UIShopScreenShow a frame to
    /// appear, then clicks its ecoins button from code.
    /// </summary>
    IEnumerator open_ecoins_in_shop()
    {
        yield return new WaitForEndOfFrame();

        FindObjectOfType<UIShopView>().ecoins.onClick.Invoke();
    }

    /// <summary>
    /// Counterpart of LoadView: removes the UpdateItem subscription so a closed screen no longer
    /// reacts to selection events.
    /// </summary>
    public void RemoveView()
    {
        dispatcher.RemoveListener(EventGlobal.E_UIInvokeSelectedCharacter, UpdateItem);
    }

    /// <summary>
    /// Rebuilds the list from scratch: characters from the highest index down, then
    /// availibleCharSlots - characters.Count empty Slot entries, then one AddnewSlot entry. It also
    /// rewrites characterid on every character to its list index, so the stored ids match positions
    /// after a deletion.
    /// </summary>
    private void LoadItems()
    {
        DeleteItems();

        // A fresh list, so no Images from destroyed entries are kept.
        chatacterSelectModel.items = new List<Image>();

        float size = 0f;

        // Start cursor: content.pivot minus (pivot.x, pivot.y + 20) gives (0, -20), and
        // startOffsetAnimation then moves it to (0, -620).
        currentYPosition = content.pivot - new Vector2(content.pivot.x, content.pivot.y + 20) - Vector2.up * startOffsetAnimation;

        Log.Write("current y position " + currentYPosition);


        float shildSize = 0f;

        Log.Write("availible slots = " + SaveLoadDelete._user.availibleCharSlots + "availible character = " + SaveLoadDelete._user.characters.Count);
        // Descending order: with 3 characters the entries run CharItem2, CharItem1, CharItem0 from
        // top to bottom, each tagged with its index as itemId.
        for (int i  = SaveLoadDelete._user.characters.Count - 1; i >= 0; i--)
        {
            GameObject listItem = Instantiate(Resources.Load("Prefabs/UI/CharItem") as GameObject);
            listItem.GetComponent<CharItemView>().itemId = i;
            SaveLoadDelete._user.characters[i].characterid = i;
            listItem.name = "CharItem" + i;
            chatacterSelectModel.items.Add(listItem.GetComponent<Image>());
            listItem.transform.SetParent(content, false);
            var rectListItem = listItem.GetComponent<RectTransform>();
            rectListItem.localPosition = currentYPosition;
            currentYPosition -= new Vector2(0f, rectListItem.sizeDelta.y + 50);
            // Only the last entry's height plus offset is kept after the loop, and it stays 0 when
            // there are no characters.
            shildSize = rectListItem.sizeDelta.y + offset;
        }

        // Negative when characters outnumber slots, in which case the loop below adds no Slot
        // entries.
        int slotsCount = SaveLoadDelete._user.availibleCharSlots - SaveLoadDelete._user.characters.Count;
        Log.Write("Slots Count =" + slotsCount + " and plashka size:" + shildSize);

        Log.Write("Slots count :" + SaveLoadDelete._user.availibleCharSlots);

        // Content height is (availibleCharSlots + 1) * shildSize, where the +1 covers the
        // AddnewSlot entry; 3 slots with 180-high entries and offset 20 give 4 * 200 = 800.
        size = (SaveLoadDelete._user.availibleCharSlots + 1) * shildSize;//calculate size of content

        for (int i = 0; i < slotsCount; i++)
        {
            GameObject listItem = Instantiate(Resources.Load("Prefabs/UI/Slot") as GameObject);

            var rectListItem = listItem.GetComponent<RectTransform>();
            listItem.transform.SetParent(content, false);
            rectListItem.localPosition = currentYPosition;
            currentYPosition -= new Vector2(0f, rectListItem.sizeDelta.y + 50);

            if (listItem.GetComponent<SlotView>() != null)
            {
                // Empty slots open character creation directly through AddNewCharacter.
                listItem.GetComponent<SlotView>().createNewCharacterAction = AddNewCharacter;
            }

            if (listItem.transform.childCount > 0)
            {
                if (listItem.transform.GetChild(0).GetComponent<Text>() != null)
                {
                    listItem.transform.GetChild(0).GetComponent<Text>().text = texts.GetLocalizationText("ui.newcharacter");
                }
            }
        }


        // Always appended last; its action buys a slot through AddNewSlot.
        GameObject AddNewItem = Instantiate(Resources.Load("Prefabs/UI/AddnewSlot") as GameObject);
        if(AddNewItem.transform.childCount > 0)
        {
            if (AddNewItem.transform.GetChild(0).GetComponent<Text>() != null)
            {
                AddNewItem.transform.GetChild(0).GetComponent<Text>().text = "+" + texts.GetLocalizationText("ui.addnewcharacter");
            }
        }


        var rectAddNewItem = AddNewItem.GetComponent<RectTransform>();
        AddNewItem.transform.SetParent(content, false);
        rectAddNewItem.localPosition = currentYPosition;
        currentYPosition -= new Vector2(0f, rectAddNewItem.sizeDelta.y + 50);

        if (AddNewItem.GetComponent<SlotView>() != null)
        {
            AddNewItem.GetComponent<SlotView>().createNewCharacterAction = () => { AddNewSlot();  };
        }

        Log.Write("current y pos :" + size);
        content.sizeDelta = new Vector2(content.sizeDelta.x, size);
        // The positions set above are only starting points; AnimateItems moves the entries to
        // their final places.
        StartCoroutine(AnimateItems());
    }

    /// <summary>
    /// Waits until the end of the frame, when objects passed to Destroy in LoadItems have been
    /// removed, then records each child's current and target anchored position. It then starts one
    /// AnimateItem per child, 0.08 s apart, or places them directly when needAnimation is false.
    /// </summary>
    private IEnumerator AnimateItems()
    {
        yield return new WaitForEndOfFrame();

        float _offset = 0.05f;

        float animationTime = 0.2f;

        itemsAnimation = true;

        List<Vector2> _startPositions = new List<Vector2>();
        List<RectTransform> _itemsTransforms = new List<RectTransform>();
        List<Vector2> _endPositions = new List<Vector2>();

        float timeDelta = 0.08f;

        RectTransform _panelRect = contentForItems.GetComponent<RectTransform>();

        for (int i = 0; i < contentForItems.transform.childCount; i++)
        {
            RectTransform _curRect = contentForItems.transform.GetChild(i).GetComponent<RectTransform>();

            if (_curRect != null)
            {
                _itemsTransforms.Add(_curRect);

                _startPositions.Add(_curRect.anchoredPosition);

                Vector2 _endPosition = Vector2.zero;

                // Entry i ends at startPos.y - i * (height + offset); with 200-high entries, child
                // 2 ends at y = -440.
                _endPosition = startPos + new Vector2(0f, -i * (_curRect.sizeDelta.y + offset));

                _endPositions.Add(_endPosition);
            }
            else
            {
                Log.Error("Cant access to item's rect transform. Check it out!");
            }
        }

        //	check if we need to animate items
        if (needAnimation == true)
        {
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < _itemsTransforms.Count; i++)
            {
                StartCoroutine(AnimateItem(_startPositions[i], _endPositions[i], _itemsTransforms[i], animationTime));

                // Staggers the starts so entries slide in one after another; the last entry starts
                // 0.08 s times its index after the first.
                yield return new WaitForSeconds(timeDelta);
            }
        }
        else
        {
            for (int i = 0; i < _itemsTransforms.Count; i++)
            {
                _itemsTransforms[i].anchoredPosition = _endPositions[i];
            }


            needAnimation = true;
        }

        // Waits one animation length plus 0.01 s so the last AnimateItem started has finished
        // before itemsAnimation is cleared.
        if (itemsAnimation == true)
        {
            yield return new WaitForSeconds(animationTime + 0.01f);
        }

        itemsAnimation = false;
    }

    /// <summary>
    /// Linear tween from _start to _end: lerpCoef grows by deltaTime / _animationTime each frame,
    /// so 0.2 s at 60 fps takes about 12 frames. It stops early if the transform is destroyed, and
    /// otherwise ends exactly on _end.
    /// </summary>
    private IEnumerator AnimateItem(Vector2 _start, Vector2 _end, RectTransform _transf, float _animationTime)
    {
        float lerpCoef = 0f;
        float animationTime = _animationTime;
        float animationSpeed = 1f / animationTime;

        while (lerpCoef < 1f && _transf != null)
        {
            if (_transf != null)
            {
                _transf.anchoredPosition = Vector2.Lerp(_start, _end, lerpCoef);
                lerpCoef += Time.deltaTime * animationSpeed;
                yield return new WaitForEndOfFrame();
            }
        }

        if (_transf != null)
        {
            // Final placement, since the last lerp step can stop short of 1.
            _transf.anchoredPosition = _end;
        }
    }

    /// <summary>
    /// Destroys every RectTransform under content except objects named "Content", which spares the
    /// content object itself; GetComponentsInChildren returns content and all nested children, not
    /// only the direct entries.
    /// </summary>
    private void DeleteItems()
    {
        if (content.GetComponentsInChildren<RectTransform>().Length > 0)
        {
            foreach (var v in content.GetComponentsInChildren<RectTransform>())
            {
                if (v.name != "Content")
                {
                    Destroy(v.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Handler for E_UIInvokeSelectedCharacter: fills the info panel from
    /// characters[selectedCharacterId] and replaces the displayed model with that character.
    /// </summary>
    private void UpdateItem()
    {
        irridiyCount.text = characterBuildModel.iridium.ToString();
        moneyCount.text   = SaveLoadDelete._user.money.ToString();
        className.text    = texts.GetLocalizationText(SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId].classLocalizationKey);
        characterName.text = SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId].characterName;
        lvlCount.text     = SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId].lvl.ToString();
        healthCount.text  = SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId].MaxHP.ToString();
        //	calculate mastery
        CharacterItemModel weapon = itemManager.GetItem(SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId].weaponName_2);
        CharacterItemModel armor  = itemManager.GetItem(SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId].armorName);

        weapon.mastery = BalanceManager.Instance.GetI($"Weapon.MasteryBonus.Grade_{weapon.grade}.Enchant_{weapon.EnchantLvl}");
        armor.mastery  = BalanceManager.Instance.GetI($"Armor.MasteryBonus.Grade_{armor.grade}.Enchant_{armor.EnchantLvl}");

        DPR.text = (weapon.mastery + armor.mastery).ToString();

        corpName.text = texts.GetLocalizationText(SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId].corporationLocalizationKey);

        // The corporation state is turned into an image name under Textures/UI/Corporations by
        // GetPictureCorpName.
        string picturePath = "Textures/UI/Corporations/" + GetPictureCorpName(SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId].corporation);
        corporationImage.sprite = Resources.Load<Sprite>(picturePath);

        // The old model is removed while characterBuildModel still points at it; the reference is
        // then switched, so the next removal targets the new character.
        dispatcher.Dispatch(EventGlobal.E_DeleteCharacterFromUI, characterBuildModel); //	first, we need to delete  current character from city

        characterBuildModel = SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId];
        // Display position and rotation are written onto the character before it is passed to
        // E_CreateCharacterInUI.
        SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId].characterPosition = new Vector3(0f, -2.7f, -7.71f);
        SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId].rotation = new Vector3(0f, 180f, 0f);

        dispatcher.Dispatch(EventGlobal.E_CreateCharacterInUI, SaveLoadDelete._user.characters[chatacterSelectModel.selectedCharacterId]);        //	and create
    }

    /// <summary>
    /// Maps each of the four corporation states to an image file name, and any other value to an
    /// empty string.
    /// </summary>
    public string GetPictureCorpName(CorporationState corp)
    {
        switch (corp)
        {
            case CorporationState.Corp1: return "Sinta";
            case CorporationState.Corp2: return "Sistex";
            case CorporationState.Corp3: return "Genotetic";
            case CorporationState.Corp4: return "S_O";
        }
        return string.Empty;
    }
}
