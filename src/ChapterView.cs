/*
 * Drives a chapter's mission-select panel of seven buttons. LoadView first rewires every button's
 * click handler. A click records the mission number in the shared CharacterBuildModel, swaps the
 * mission list for the inventory, writes the model into the last-played character's save and asks
 * for progress to be saved. LoadInfo then fills each button's title and preview picture, decides
 * whether the button is locked and draws its progress bar. A button is unlocked when its absolute
 * level, (Chapter - 1) * 7 + slot, is within the character's maxLvlToPlay. The progress bar
 * compares the stored rating with the idealRating entry for that level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ChapterView : BaseView {

    /// <summary>
    /// When true, LoadInfo unlocks every mission whatever the character's level; being static, it
    /// affects every ChapterView at once.
    /// </summary>
    public static bool FREE_ALL_MISSION = false;

    /// <summary>
    /// LoadView indexes entries 0 to 6 directly, so the array needs at least seven non-null
    /// buttons; LoadInfo itself skips null entries.
    /// </summary>
    public Button[] missions;
    /// <summary>
    /// Sprites UpdateBar puts on each segment of a progress bar, filled or empty.
    /// </summary>
    public Sprite fullProggresStik;
    public Sprite emptyProggresStik;

    /// <summary>
    /// 1-based chapter number, used for the absolute level, the localization keys and the preview
    /// texture path.
    /// </summary>
    public int Chapter = 1;

    /// <summary>
    /// 1-based number of the mission last clicked, copied straight into charModel.missionToLoad.
    /// </summary>
    int selectedMission = 1;

    [Inject]
    public CharacterBuildModel charModel { get; set; }

    /// <summary>
    /// Removing the old listeners first keeps repeated calls from stacking duplicate handlers, so
    /// each click runs its handler only once.
    /// </summary>
    public void LoadView () {
		missions[0].onClick.RemoveAllListeners ();
		missions[1].onClick.RemoveAllListeners ();
		missions[2].onClick.RemoveAllListeners ();
		missions[3].onClick.RemoveAllListeners ();
		missions[4].onClick.RemoveAllListeners ();
		missions[5].onClick.RemoveAllListeners ();
		missions[6].onClick.RemoveAllListeners ();

		Color whiteNoBorder = Color.white;
		whiteNoBorder.a = 0;

		// Each handler stores index + 1 as the mission number and clears dailyToLoad, so a regular
		// mission is selected instead of a daily one.
		missions [0].onClick.AddListener (() => {
			SFXManager.PlaySFX("UIpressNeutral");
			selectedMission = 1;
			charModel.missionToLoad = selectedMission;
			charModel.dailyToLoad = string.Empty;
			missions[0].transform.FindChild("Border").GetComponent<Image>().color = Color.white;

			dispatcher.Dispatch(EventGlobal.E_UISelectMissionHide);
			dispatcher.Dispatch(EventGlobal.E_UIInventoryShow);

            // The model is copied into the last-played character's save entry before the save
            // event, so the saved progress already contains the chosen mission.
            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModel);
            MainContextView.DispatchStrangeEvent((object)EventGlobal.E_SaveProgress);
		});

		// The handlers for indices 1 to 6 repeat the same steps and differ only in button index
		// and mission number.
		missions [1].onClick.AddListener (() => {
			SFXManager.PlaySFX("UIpressNeutral");
			selectedMission = 2;
			charModel.missionToLoad = selectedMission;
			charModel.dailyToLoad = string.Empty;
			missions[1].transform.FindChild("Border").GetComponent<Image>().color = Color.white;

			dispatcher.Dispatch(EventGlobal.E_UISelectMissionHide);
			dispatcher.Dispatch(EventGlobal.E_UIInventoryShow);

            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModel);
            MainContextView.DispatchStrangeEvent((object)EventGlobal.E_SaveProgress);
		});

		missions [2].onClick.AddListener (() => {
			SFXManager.PlaySFX("UIpressNeutral");
			selectedMission = 3;
			charModel.missionToLoad = selectedMission;
			charModel.dailyToLoad = string.Empty;
			missions[2].transform.FindChild("Border").GetComponent<Image>().color = Color.white;

			dispatcher.Dispatch(EventGlobal.E_UISelectMissionHide);
			dispatcher.Dispatch(EventGlobal.E_UIInventoryShow);

            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModel);
            MainContextView.DispatchStrangeEvent((object)EventGlobal.E_SaveProgress);
		});

		missions [3].onClick.AddListener (() => {
			SFXManager.PlaySFX("UIpressNeutral");
			selectedMission = 4;
			charModel.missionToLoad = selectedMission;
			charModel.dailyToLoad = string.Empty;
			missions[3].transform.FindChild("Border").GetComponent<Image>().color = Color.white;

			dispatcher.Dispatch(EventGlobal.E_UISelectMissionHide);
			dispatcher.Dispatch(EventGlobal.E_UIInventoryShow);

            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModel);
            MainContextView.DispatchStrangeEvent((object)EventGlobal.E_SaveProgress);
		});

		missions [4].onClick.AddListener (() => {
			SFXManager.PlaySFX("UIpressNeutral");
			selectedMission = 5;
			charModel.missionToLoad = selectedMission;
			charModel.dailyToLoad = string.Empty;
			missions[4].transform.FindChild("Border").GetComponent<Image>().color = Color.white;

			dispatcher.Dispatch(EventGlobal.E_UISelectMissionHide);
			dispatcher.Dispatch(EventGlobal.E_UIInventoryShow);

            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModel);
            MainContextView.DispatchStrangeEvent((object)EventGlobal.E_SaveProgress);
		});

        missions[5].onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
            selectedMission = 6;
            charModel.missionToLoad = selectedMission;
            charModel.dailyToLoad = string.Empty;
            missions[5].transform.FindChild("Border").GetComponent<Image>().color = Color.white;

            dispatcher.Dispatch(EventGlobal.E_UISelectMissionHide);
            dispatcher.Dispatch(EventGlobal.E_UIInventoryShow);

            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModel);
            MainContextView.DispatchStrangeEvent((object)EventGlobal.E_SaveProgress);

        });

        missions[6].onClick.AddListener(() =>
        {
            SFXManager.PlaySFX("UIpressNeutral");
            selectedMission = 7;
            charModel.missionToLoad = selectedMission;
            charModel.dailyToLoad = string.Empty;
            missions[6].transform.FindChild("Border").GetComponent<Image>().color = Color.white;

            dispatcher.Dispatch(EventGlobal.E_UISelectMissionHide);
            dispatcher.Dispatch(EventGlobal.E_UIInventoryShow);

            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(charModel);
            MainContextView.DispatchStrangeEvent((object)EventGlobal.E_SaveProgress);

        });


        // Runs after wiring, so the enabled or disabled state LoadInfo sets applies to the freshly
        // wired buttons.
        LoadInfo();
	}

	/// <summary>
	/// Adds an EventTrigger component and registers one entry of the given type whose callback
	/// ignores the event data and just runs the action.
	/// </summary>
	private void AddEventTrigger(GameObject go, EventTriggerType triggerType, UnityEngine.Events.UnityAction action)
	{
		go.AddComponent<EventTrigger>();
		EventTrigger trigger = go.GetComponent<EventTrigger>();
		var eventTrig = new EventTrigger.Entry();
		eventTrig.eventID = triggerType;
		eventTrig.callback.AddListener( (data) => {
			action();
		});
		trigger.triggers.Add(eventTrig);
	}

	public void LoadInfo()
	{
		// 1-based slot number; it is advanced for null entries too, so later buttons keep their
		// numbers.
		int buttonsID = 1;
		foreach (var button in missions) {
			if(button != null)
			{
				// Absolute level across chapters; for example Chapter 2, slot 3 gives (2 - 1) * 7
				// + 3 = 10.
				int fullLevel = (Chapter - 1) * 7 + buttonsID;
				button.transform.FindChild("Text").GetComponent<Text>().text = texts.GetLocalizationText("ui.wiki.chapter"+Chapter+"mission"+buttonsID+".name");
				button.transform.FindChild("Border").GetComponent<Image>().enabled = true;
				// Preview sprite is loaded from Resources by chapter and slot, e.g. chapter 2 slot
				// 3 ends in "_2_3".
				button.transform.FindChild("Panel").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/chapter selection/UI_previw_chapter_"+Chapter+"_"+buttonsID);


				// With maxLvlToPlay 10, chapter 2 slot 3 (level 10) is unlocked but slot 4 (level
				// 11) is not.
				if(FREE_ALL_MISSION || charModel.maxLvlToPlay >= fullLevel) 
				{
					if(button.transform.FindChild("Block") != null)
						button.transform.FindChild("Block").gameObject.SetActive(false);
					if(button.transform.FindChild("ProgresPanel") != null)
						button.transform.FindChild("ProgresPanel").gameObject.SetActive(true);
					if(button.GetComponent<Button>() != null)
						button.GetComponent<Button>().enabled = true;
				}
				else
				{
					// Locked buttons hide progress and border and have their Button component
					// disabled, so the click handler cannot fire.
					if(button.transform.FindChild("ProgresPanel") != null)
						button.transform.FindChild("ProgresPanel").gameObject.SetActive(false);
					if(button.GetComponent<Button>() != null)	
						button.GetComponent<Button>().enabled = false;
					button.transform.FindChild("Border").GetComponent<Image>().enabled = false;
				}

				if(button.transform.FindChild("ProgresPanel") != null)
				{
					
					GameObject bar = button.transform.FindChild("ProgresPanel").gameObject;
					// Both rating lists need an entry for this level; otherwise the bar is drawn
					// with 0 out of 1000, which fills no segments.
					if(ContainsKey(charModel.rating, fullLevel) && ContainsKey(charModel.idealRating, fullLevel))
					{
						
						Log.Write("Chapter = " + Chapter);
						Log.Write("Mission = " + buttonsID);
						// ContainsKey has just confirmed both keys, so these lookups cannot return
						// -1.
						int ratingInx = GetIndex(charModel.rating, fullLevel);
						int ideanInx = GetIndex(charModel.idealRating, fullLevel);
						Log.Write("SaveLoadDelete._user.rating[fullLevel] =" + charModel.rating[ratingInx].value);
						Log.Write("SaveLoadDelete._user.idealRating[fullLevel] = " + charModel.idealRating[ideanInx].value);

						UpdateBar(bar, charModel.rating[ratingInx].value, charModel.idealRating[ideanInx].value);
					}
					else
						UpdateBar(bar, 0, 1000);
				}
			}
			buttonsID++;
		}
	}

	/// <summary>
	/// Linear scan for the key; an empty list gives false.
	/// </summary>
	bool ContainsKey(List<SaveObjectIntInt> _list, int _key)
	{
		for(int i = 0; i < _list.Count; i++)
		{
			if (_key == _list[i].key)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the position of the first entry with the key, or -1 when none matches.
	/// </summary>
	int GetIndex(List<SaveObjectIntInt> _list, int _key)
	{
		for(int i = 0; i < _list.Count; i++)
		{
			if (_key == _list[i].key)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Appends without checking for an existing key, so a key can appear twice and GetIndex then
	/// finds the earlier entry.
	/// </summary>
	void Add(List<SaveObjectIntInt> _list, int _key, int _value)
	{
		_list.Add(new SaveObjectIntInt(_key, _value) );
	}

	/// <summary>
	/// Filled segments = current / max * child count, truncated; for example 7 of 10 with 5
	/// children gives 3.5, so 3 filled and 2 empty. Every child needs an Image component.
	/// </summary>
	public void UpdateBar(GameObject bar, int current, int max)
	{
		int fullStick = (int)(((float)current / (float)max) * bar.transform.childCount);
		for(int i = 0; i < bar.transform.childCount; i++)
		{
			if(fullStick > 0 && i < fullStick)
				bar.transform.GetChild(i).GetComponent<Image>().sprite = fullProggresStik;
			else
				bar.transform.GetChild(i).GetComponent<Image>().sprite = emptyProggresStik;
		}
	}

	public void RemoveView()
	{

	}
}
