/*
 * Builds the daily mission screen for two dailies, Daily_1 and Daily_2, from
 * charModel.dailies_in_update, where each entry holds a daily's key and the time it was taken as
 * text. LoadView is the entry point: it pushes this screen onto the screen stack, resets every
 * button listener and runs ProcessDaily for both dailies. ProcessDaily locks a daily with a live
 * countdown or removes its expired entry. A locked daily offers a rewarded video that removes the
 * entry early. The Timer coroutine and the video callback both pop the stack entry and call
 * LoadView again to redraw. Picking an unlocked daily saves an HP snapshot, records the daily and
 * moves to the inventory screen.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UIDailyMissionView : BaseView {

	private const string daily1Name = "Daily_1";
	private const string daily2Name = "Daily_2";

    private const string restoreKey = "restore";

    /// <summary>
    /// Time of the last unlock paid by a video, kept in PlayerPrefs as text and shared by both
    /// dailies. A missing key returns default(DateTime), and a string that TryParse rejects leaves
    /// dt at DateTime.MinValue. In both cases the cooldown check in ShowAdsToplayDailyMisssionNow
    /// passes.
    /// </summary>
    private System.DateTime lastRecoverDailybyAds
    {
        get
        {
            string strDate = PlayerPrefs.GetString("lastRecoverDailybyAds", string.Empty);
            if (strDate != string.Empty)
            {
                System.DateTime dt;
                DateTime.TryParse(strDate, out dt);
                return dt;
            }
            DateTime outDef = new System.DateTime();
            Log.Write(outDef.ToString());
            return default(System.DateTime);
        }
        set
        {
            PlayerPrefs.SetString("lastRecoverDailybyAds", value.ToString());
        }
    }

    [Inject]
	public CharacterBuildModel charModel {get; set;}

    [Inject]
    public ScreenMapModel screenMapModel { get; private set; }

    public Text titleChapterText;
    public Text backText;
    public Text nextText;
    public Text storyMission, iridiumCount, ecoinsCount; 

    public Button plus;
    
    public Button prevChapter, nextChapter;
    public Button[] missions;
    public Button back, start;
    public Button storyMissions;
    public Button clearDailies;

    int selectedChapter;
	int selectedMission = 1;
	string selectedDaily = string.Empty;
	/// <summary>
	/// Countdown coroutines started by ProcessDaily. LoadView stops and clears them first, so a
	/// reload does not leave two timers writing to the same label.
	/// </summary>
	private List<Coroutine> timerCoroutines = new List<Coroutine>();

	/// <summary>
	/// Linear search that returns the index of the first entry with the given key, or -1 if there
	/// is none. Callers use it to remove an entry by key from the live list.
	/// </summary>
	private int FindIndexDaily(string _key){
		for(int i = 0; i <charModel.dailies_in_update.Count;i++){
			if(charModel.dailies_in_update[i].key == _key){
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Sets up mission button _index for the daily named _name. It loops over a ToArray copy
	/// because expired entries are removed from dailies_in_update during the loop. The list must
	/// not be null, and the button needs Panel and Timer children.
	/// </summary>
	private void ProcessDaily(string _name, int _index){
		Color c = Color.white;
		c.a = 0;
		bool daily1IsTaken = false;
		
		foreach(SaveObjectStringString daily in (charModel.dailies_in_update.ToArray())){
			if(daily != null){
				if(daily.key == _name){
					// An empty or unparsable value yields DateTime.MinValue, so the entry falls
					// through to the unlocked branch.
					DateTime daily1Date;
					DateTime.TryParse(daily.value, out daily1Date);
                    // Lock length in minutes comes from a balance key such as Daily_1.restore, or
                    // 180 if the key is missing. Example: a value that parses to 10:00 with 180
                    // minutes stays locked until 13:00, so at 12:30 the span is 30 minutes.
                    float recotTimeOfTheDaily = BalanceManager.Instance.GetI(daily.key + "." + restoreKey, 180);
					if(daily1Date.AddMinutes(recotTimeOfTheDaily) > DateTime.Now && daily.value != string.Empty){

						daily1IsTaken = true;

						missions[_index].transform.FindChild("Panel").GetComponent<Image>().color = Color.gray;
						missions[_index].GetComponent<Image>().color = Color.gray;

						missions[_index].transform.FindChild("Timer").gameObject.SetActive(true);
						TimeSpan _tSpan = daily1Date.AddMinutes(recotTimeOfTheDaily) - DateTime.Now;
						missions[_index].transform.FindChild("Timer").GetComponent<Text>().text = "0"+_tSpan.Hours.ToString() + ":" + _tSpan.Minutes.ToString() + ":" + _tSpan.Seconds.ToString();
						timerCoroutines.Add(StartCoroutine(Timer(missions[_index].transform.FindChild("Timer").GetComponent<Text>(),_tSpan)));
					}else{
						missions[_index].transform.FindChild("Timer").gameObject.SetActive(false);

						// The entry has expired, so it is removed by key. FindIndexDaily returns
						// the first entry with that key, which is this entry unless the key
						// appears more than once.
						int findCurrentDailyIndex = FindIndexDaily(daily.key);
						if(findCurrentDailyIndex == -1){//daily is not found. dont need to clean it.
							Log.Warning("Not found key! Cant remove it!");
						}else{
							charModel.dailies_in_update.RemoveAt(findCurrentDailyIndex);
						}
					}
				}
			}
		}
		// There is no live entry for this daily, so the button is shown as playable. LoadView
		// cleared the button's old listeners before this call.
		if(!daily1IsTaken){
			missions[_index].transform.FindChild("Panel").GetComponent<Image>().color = Color.white;
			missions[_index].GetComponent<Image>().color = Color.white;
			missions[_index].transform.FindChild("Timer").gameObject.SetActive(false);
			missions[_index].onClick.AddListener(() => {
				CharacterBuildModel.instance.UpdateField(charModel);
				dispatcher.Dispatch(EventGlobal.E_GetHPCoef);
				float _mainCoef = charModel.HPRecoverCoef;
				// HP regained since the last save is the seconds since
				// SaveLoadDelete.LastSavedDate times HPRecoverCoef; for example, 600 seconds times
				// 0.05 gives 30. That amount plus current HP is saved as hpBeforePVP, which
				// UIDefeatView reads back when a daily scene is lost.
				TimeSpan _tSpanHP = DateTime.UtcNow - SaveLoadDelete.LastSavedDate;
				float _hpAdded = (float)_tSpanHP.TotalSeconds * _mainCoef;
				SaveLoadDelete.AddedHP = _hpAdded;
				PlayerPrefs.SetFloat("hpBeforePVP", CharacterBuildModel.instance.HP + SaveLoadDelete.AddedHP);
				PlayerPrefs.Save ();
				SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
				dispatcher.Dispatch (EventGlobal.E_SaveProgress);

				SFXManager.PlaySFX("UIpressNeutral");
				selectedDaily = _name;
				// selectedMission counts from 1. dailyToLoad is set on charModel before charModel
				// is copied into the shared instance and saved.
				selectedMission = _index + 1;
				charModel.dailyToLoad = _name;

				CharacterBuildModel.instance.UpdateField(charModel);
				UpdateInfo();
				dispatcher.Dispatch(EventGlobal.E_UIHideDailyMission);
				dispatcher.Dispatch(EventGlobal.E_UIInventoryShow);

                //SAVE PROGRESS
                SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModel);
                MainContextView.DispatchStrangeEvent(EventGlobal.E_SaveProgress);//SAVE!
			});

		}else{
			// A locked daily does not start on click; it goes to the video unlock offer instead.
			missions[_index].onClick.AddListener(() => {
				SFXManager.PlaySFX("UIpressNeutral");
				ShowAdsToplayDailyMisssionNow(_name);
			});
		}
	}

    /// <summary>
    /// If the object already has an EventTrigger, GetComponent returns the first one, so the entry
    /// may be added to that existing trigger.
    /// </summary>
    void AddEventTrigger(GameObject go, EventTriggerType triggerType,
                               UnityEngine.Events.UnityAction action)
    {
        go.AddComponent<EventTrigger>();
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = triggerType;
        entry.callback.AddListener((data) => { action.Invoke(); });
        trigger.triggers.Add(entry);
    }

    public void LoadView(){
		foreach (Coroutine timerCoroutine in timerCoroutines) {
			StopCoroutine(timerCoroutine);
		}
		timerCoroutines.Clear();
		// The null check matters here because the list is only created further down.
		for (int i = 0; charModel.dailies_in_update != null && i < charModel.dailies_in_update.Count; i++) {
			Log.Write("ON LOADED:"+charModel.dailies_in_update[i].key + " and value " + charModel.dailies_in_update[i].value);
		}
        // The Timer coroutine and the video callback pop this entry before calling LoadView again,
        // so the stack does not collect duplicate entries.
        screenMapModel.screenMapStack.Push(EventGlobal.E_UIShowDailyMission);
        Log.Write("LoadView");

		dispatcher.Dispatch(EventGlobal.E_HideBaseBGInBorderScreen);
		dispatcher.Dispatch(EventGlobal.E_ShowSelectMissionBGInBorderScreen);
		backText.text = texts.GetLocalizationText ("ui.back");
		nextText.text = texts.GetLocalizationText ("ui.starts");
		storyMission.text = texts.GetLocalizationText ("ui.storyMissions");
		titleChapterText.text = texts.GetLocalizationText ("ui.dailyMission");
		iridiumCount.text = charModel.iridium.ToString ();
		ecoinsCount.text = SaveLoadDelete._user.money.ToString ();

        plus.onClick.RemoveAllListeners();
        prevChapter.onClick.RemoveAllListeners();
        nextChapter.onClick.RemoveAllListeners();
        // All seven mission buttons are cleared, so missions must hold at least seven buttons.
        // ProcessDaily then adds listeners back only for the first two.
        missions[0].onClick.RemoveAllListeners();
        missions[1].onClick.RemoveAllListeners();
		missions[2].onClick.RemoveAllListeners();
        missions[3].onClick.RemoveAllListeners();
        missions[4].onClick.RemoveAllListeners();
        missions[5].onClick.RemoveAllListeners();
		missions[6].onClick.RemoveAllListeners();
        back.onClick.RemoveAllListeners();
        start.onClick.RemoveAllListeners();
        storyMissions.onClick.RemoveAllListeners();
		if (clearDailies != null) {
			clearDailies.onClick.AddListener (() => {
				charModel.dailies_in_update.Clear ();

			});
		}
        plus.onClick.AddListener(() => {
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_UIShopScreenShow);
            dispatcher.Dispatch(EventGlobal.E_UIHideDailyMission);
            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenShow);
            // Runs on CoroutineExecutor.instance, not on this component, and opens the ecoins part
            // of the shop one frame later.
            CoroutineExecutor.instance.Execute(open_ecoins_in_shop());
		});

		// Truncated integer percent: HP 45 of MaxHP 60 gives 75. That shows the recover popup if
		// UIDefeatView set iNeedRecover, and clearing the flag makes it show once per defeat.
		int _curr_hp_percent = (int)(charModel.HP * 100 / charModel.MaxHP);

		if (_curr_hp_percent < 90 && SaveLoadDelete.iNeedRecover) {
            dispatcher.Dispatch (EventGlobal.E_UIShowHealthRecoverPopup);
            SaveLoadDelete.iNeedRecover = false;
		}

		// The list is created here when it does not exist yet.
		if (charModel.dailies_in_update == null) {
			charModel.dailies_in_update = new List<SaveObjectStringString>();
		}

		ProcessDaily(daily1Name, 0);
		ProcessDaily(daily2Name, 1);

        // Back pops this screen's own entry, then pops and dispatches the entry below it. With a
        // stack of City, DailyMission, City is shown and both entries leave the stack.
        back.onClick.AddListener(() => {
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_UIHideDailyMission);
            dispatcher.Dispatch(EventGlobal.E_UIBorderScreenHide);
            screenMapModel.screenMapStack.Pop();
            dispatcher.Dispatch(screenMapModel.screenMapStack.Pop());
        });

        // Start only switches to the inventory screen; it does not change the selected daily or
        // save anything.
        start.onClick.AddListener(() => {
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_UIHideDailyMission);
            dispatcher.Dispatch(EventGlobal.E_UIInventoryShow);
        });

        storyMissions.onClick.AddListener(() => {
            SFXManager.PlaySFX("UIpressNeutral");
            dispatcher.Dispatch(EventGlobal.E_UISelectMissionShow);
            dispatcher.Dispatch(EventGlobal.E_UIHideDailyMission);
        });

        UpdateInfo();
    }

    /// <summary>
    /// Offers a rewarded video that unlocks dailyName at once. It returns without a popup if the
    /// last video unlock was fewer than that daily's restore minutes ago, for example 100 minutes
    /// with 180 set. Because the timestamp is shared, one unlock blocks offers for both dailies.
    /// </summary>
    public void ShowAdsToplayDailyMisssionNow(string dailyName)
    {
        var dif = DateTime.UtcNow.Subtract(lastRecoverDailybyAds);
        Log.Write(dif.TotalHours.ToString());
        int time = BalanceManager.Instance.GetI(dailyName + "." + restoreKey, 180);

        if (dif.TotalMinutes < time)
        {
            return;
        }

        var popupModel = new PopUpModel(PopUpModel.PopUpType.PopUpIconYesNo,
                                        texts.GetLocalizationText("ui.dailyMission.ads"),
                                        texts.GetLocalizationText("ui.dailyMission.ads.text"),
                                        (result) => {
                                            if (result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
                                            {
                                                // When the video finishes, the daily's entry is
                                                // removed, the screen is rebuilt and the unlock time
                                                // is recorded. The popup is hidden as soon as the
                                                // video is requested, not after it ends.
                                                AdColonyTest.PlayAVideo(() => {
                                                    AnalyticManager.ReportEvent("ad_button_click", "ads_daily_mission");
                                                    Log.Write("play daily now");
                                                    int findCurrentDailyIndex = FindIndexDaily(dailyName);
                                                    if (findCurrentDailyIndex == -1)
                                                    {//daily is not found. dont need to clean it.
                                                        Log.Warning("Not found the same key of daily! Cant delete it!");
                                                    }
                                                    else
                                                    {
                                                        charModel.dailies_in_update.RemoveAt(findCurrentDailyIndex);
                                                    }
                                                    screenMapModel.screenMapStack.Pop();
                                                    LoadView();
                                                    lastRecoverDailybyAds = DateTime.UtcNow;
                                                }
                                                );
                                                dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                                            }

                                        },
                                        Resources.Load<Sprite>("Textures/UI/ingame_icons_timer"),
                                        Color.cyan,
                                        true
                                       );
        this.dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, popupModel);
    }

    /// <summary>
    /// Waits for the end of the frame after the shop screen was requested, then finds the first
    /// UIShopView and invokes its ecoins button click.
    /// </summary>
    IEnumerator open_ecoins_in_shop()
    {
        yield return new WaitForEndOfFrame();
        UIShopView shop_view = FindObjectOfType<UIShopView>();
        shop_view.ecoins.onClick.Invoke();
    }

    /// <summary>
    /// Counts the span down by one second per WaitForSeconds(1), which follows scaled time, and
    /// rewrites the label on each tick. At zero it pops this screen's stack entry and calls
    /// LoadView, which then shows the daily as playable.
    /// </summary>
    IEnumerator Timer(Text timer_Text, TimeSpan time_wait) {
		while (time_wait.TotalSeconds > 0) {
			time_wait = time_wait.Subtract (new TimeSpan (0,0,1));
			timer_Text.text = "0"+time_wait.Hours.ToString () + ":" + time_wait.Minutes.ToString () + ":" + time_wait.Seconds.ToString ();
			yield return new WaitForSeconds (1);
		}

		screenMapModel.screenMapStack.Pop();
		LoadView();
	}

    public void RemoveView(){    
	}

	/// <summary>
	/// Labels each mission button from a localization key. selectedChapter is never assigned, so it
	/// stays 0 and the first button uses ui.wiki.chapter0mission1.name.
	/// </summary>
	private void UpdateInfo(){	
		int i = 1;

        foreach (Button g in missions){
            g.transform.FindChild ("Text").GetComponent<Text>().text = texts.GetLocalizationText("ui.wiki.chapter" + selectedChapter + "mission" + i + ".name");
            i++;
        }
    }

}
