/*
 * Shows a popup that lets the player either continue or watch a rewarded video to get one of three
 * boosters. Init stores the callback that opens the level, and LoadView sets the localized texts,
 * loads the three booster items and marks the ones already active as null. It then wires the
 * buttons. The receive button gets a click handler only when at least one booster is inactive and
 * a video is reported available; otherwise it is greyed out and made non-interactable. The
 * continue button and the fallback branches hide the popup and then call the stored callback,
 * while the reward path waits for OK on a confirmation popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBoostersPopUpView : BaseView
{

    /// <summary>
    /// Used only by LoadBoosters to look up the three booster items by their fixed system names.
    /// </summary>
    [Inject] public I_ItemManager itemManager { get; private set; }
    /// <summary>
    /// activeBoosters holds the system names of boosters already granted: those are excluded from
    /// the draw, and a won booster's name is added to it.
    /// </summary>
    [Inject] public CharacterBuildModel characterBuildModel { get; private set; }

    public Text title;
    public Text description;
    public Text continueText;
    public Text reciveBoostersText;
    public Text boosterText1;
    public Text boosterText2;
    public Text boosterText3;

    public Button ContinueButton;
    public Button ReciveButton;

    public Image boosterImage1;
    public Image boosterImage2;
    public Image boosterImage3;

    /// <summary>
    /// Callback that opens the level, set by Init; it may be null, so every call site checks it
    /// before invoking.
    /// </summary>
    System.Action levelloadAction;
    SimpleJSON.JSONNode node;

    /// <summary>
    /// After LoadView this holds three entries in the order hp, accuracy, damage, and a null entry
    /// means that booster is already active.
    /// </summary>
    List<CharacterItemModel> boosters = new List<CharacterItemModel>();
    List<int> boosterIndex;
    

    /// <summary>
    /// Kept in a field so the video completion callback and the confirmation popup can still read
    /// the drawn booster after the click handler has returned.
    /// </summary>
    CharacterItemModel selectedBooster;

    /// <summary>
    /// Must run before a button is pressed; otherwise levelloadAction stays null and the buttons
    /// only hide the popup.
    /// </summary>
    public void Init(UIBoostersPopupModel _boostersModel) {
        levelloadAction = _boostersModel.openLevelAction;
    }

    /// <summary>
    /// Adds an EventTrigger to go and registers one entry for triggerType whose callback ignores
    /// the event data and just runs action.
    /// </summary>
    void AddEventTrigger(GameObject go, EventTriggerType triggerType, UnityEngine.Events.UnityAction action)
    {
        go.AddComponent<EventTrigger>();
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = triggerType;
        entry.callback.AddListener((data) => { action(); });
        trigger.triggers.Add(entry);
    }

    public void LoadView()
    {
        title.text = texts.GetLocalizationText("ui.boostersPopUpTitle");
        description.text = texts.GetLocalizationText("ui.boostersPopUpDescription");
        continueText.text = texts.GetLocalizationText("ui.continue");
        reciveBoostersText.text = texts.GetLocalizationText("ui.reciveBoosters");


        // Existing click listeners are removed first so that calling LoadView again does not stack
        // duplicate handlers.
        ContinueButton.onClick.RemoveAllListeners();
        ReciveButton.onClick.RemoveAllListeners();
        ContinueButton.onClick.AddListener(delegate() {
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_UIHideBoosters);
            if (levelloadAction != null)
                levelloadAction();
        });

        // LoadBoosters appends to the list, so it is cleared first to keep exactly three entries.
        boosters.Clear();
        LoadBoosters();

        // True when at least one of the three boosters is not yet active; together with the video
        // check it decides whether the receive button is enabled.
        bool isAnyBoosterAvailable = false;

        // Example: if activeBoosters contains only buster_hp, entry 0 becomes null, entries 1 and
        // 2 stay, and isAnyBoosterAvailable ends up true.
        for (var i = 0; i < boosters.Count; i++)
        {
            if (characterBuildModel.activeBoosters.Contains(boosters[i].systemName))
            {
                Log.Write("bosters count " + i);
                boosters[i] = null;
            }
            else {
                isAnyBoosterAvailable = true;
            }
        }

        // Video availability is checked again inside the handler, so a video that is gone by click
        // time falls through to the plain continue path.
        if (isAnyBoosterAvailable && AdColonyTest.GetIsVideoAwailable())
        {
            ReciveButton.onClick.AddListener(delegate () {

                // Reported before any availability check, so every click on the receive button is
                // counted.
                AnalyticManager.ReportEvent("ad_button_click", "ads_buster");

                if (AdColonyTest.GetIsVideoAwailable())
                {
                    SFXManager.PlaySFX("UIpressConfirming");
                    // Repeats the active filter with null guards, so that boosters granted after
                    // LoadView are also excluded.
                    for (var i = 0; i < boosters.Count; i++)
                    {
                        if (characterBuildModel.activeBoosters != null && boosters[i] != null)
                            if (characterBuildModel.activeBoosters.Contains(boosters[i].systemName))
                            {
                                Log.Write("bosters count " + i);
                                boosters[i] = null;
                            }
                    }

                    // Example: with entries [null, accuracy, damage], filteredBoosters has 2 items
                    // and Random.Range(0, 2) returns 0 or 1, picking accuracy or damage.
                    List<CharacterItemModel> filteredBoosters = new List<CharacterItemModel>();
                    for (var i = 0; i < boosters.Count; i++)
                    {
                        if (boosters[i] != null)
                            filteredBoosters.Add(boosters[i]);
                    }

                    if (filteredBoosters.Count > 0)
                    {
                        Log.Write("booosters count");
                        var index = UnityEngine.Random.Range(0, filteredBoosters.Count);
                        selectedBooster = filteredBoosters[index];

                        // The boosters popup is hidden before the SDK check, whether or not a
                        // video then plays.
                        dispatcher.Dispatch(EventGlobal.E_UIHideBoosters);

                        // This second check asks the AdColony SDK directly about the default zone;
                        // if it fails, the player continues without a booster.
                        if (AdColony.IsVideoAvailable(AdColonyTest.defaultZone))
                        {
                            // The reward is granted only inside the completion callback: the
                            // booster's name goes into activeBoosters and the item into the
                            // inventory of the last played character in the saved user.
                            AdColonyTest.PlayAVideo(delegate () {
                                Log.Write("play daily now");
                                characterBuildModel.activeBoosters.Add(selectedBooster.systemName);
                                SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].AddItem(selectedBooster);

                                // The confirmation popup shows the won booster's icon, and the
                                // level opens only after OK, which hides this popup through
                                // E_UIPopUpHide.
                                PopUpModel popUpModel = new PopUpModel(PopUpModel.PopUpType.PopUpIconOk, texts.GetLocalizationText("ui.boostersPopUpTitle"), texts.GetLocalizationText("ui.boosterspopupget"), delegate (PopUpReturnModel result) {
                                    if (result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
                                    {
                                        dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                                        if (levelloadAction != null)
                                            levelloadAction();
                                    }

                                }, Resources.Load<Sprite>(selectedBooster.iconPath));
                                dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, popUpModel);

                            });
                        }
                        else {
                            dispatcher.Dispatch(EventGlobal.E_UIHideBoosters);
                            if (levelloadAction != null)
                                levelloadAction();
                        }

                    }
                    else {
                        // Reached when every booster has become active by click time; the player
                        // simply continues.
                        Log.Write("Nooo booosters");
                        dispatcher.Dispatch(EventGlobal.E_UIHideBoosters);
                        if (levelloadAction != null)
                            levelloadAction();
                    }
                }
                else {
                    // No video at click time, so this behaves like the continue button.
                    SFXManager.PlaySFX("UIpressNeutral");
                    dispatcher.Dispatch(EventGlobal.E_UIHideBoosters);
                    if (levelloadAction != null)
                        levelloadAction();
                }
            });
        }
        else {
            // Greys out every Image on the receive button and its children, then disables
            // interaction, so no click handler is needed here.
            var childImages = ReciveButton.gameObject.transform.GetComponentsInChildren<Image>();
            for (var i = 0; i < childImages.Length; i++)
            {
                if (childImages[i] != null)
                    childImages[i].color = Color.grey;
            }
            ReciveButton.interactable = false;
        }


        // Press feedback: the first child's Text turns black while pressed and back to cyan on
        // release or pointer exit, so child 0 must carry a Text.
        AddEventTrigger(ContinueButton.gameObject, EventTriggerType.PointerDown, delegate () {
            ContinueButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = UnityEngine.Color.black;
        });
        AddEventTrigger(ContinueButton.gameObject, EventTriggerType.PointerUp, delegate () {
            ContinueButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = UnityEngine.Color.cyan;
        });
        AddEventTrigger(ContinueButton.gameObject, EventTriggerType.PointerExit, delegate () {
            ContinueButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = UnityEngine.Color.cyan;
        });

        // The receive button gets the same feedback only when it is enabled.
        if (isAnyBoosterAvailable && AdColonyTest.GetIsVideoAwailable())
        {
            AddEventTrigger(ReciveButton.gameObject, EventTriggerType.PointerDown, delegate () {
                ReciveButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = UnityEngine.Color.black;
            });
            AddEventTrigger(ReciveButton.gameObject, EventTriggerType.PointerUp, delegate () {
                ReciveButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = UnityEngine.Color.cyan;
            });
            AddEventTrigger(ReciveButton.gameObject, EventTriggerType.PointerExit, delegate () {
                ReciveButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = UnityEngine.Color.cyan;
            });
        }


    }

    /// <summary>
    /// The three slots read boosters[0] to [2] directly, so the list must be empty on entry for
    /// each slot to show its own booster's name and icon.
    /// </summary>
    void LoadBoosters()
    {
        boosters.Add(itemManager.GetItem("buster_hp"));
        boosters.Add(itemManager.GetItem("buster_accuracy"));
        boosters.Add(itemManager.GetItem("buster_damage"));



        boosterText1.text = boosters[0].item_name;
        boosterText2.text = boosters[1].item_name;
        boosterText3.text = boosters[2].item_name;

        boosterImage1.sprite = Resources.Load<Sprite>(boosters[0].iconPath);
        boosterImage2.sprite = Resources.Load<Sprite>(boosters[1].iconPath);
        boosterImage3.sprite = Resources.Load<Sprite>(boosters[2].iconPath);
    }

    public void RemoveView()
    {
    }

    public void onAppBackButton()
    {
    }

}
