/*
 * Runs the defeat screen shown after a lost match. LoadView sets HP for the kind of match, saves
 * progress, uses up active boosters, counts the death achievement once and starts the blink and
 * effect coroutines. In a networked match, HP returns to the snapshot taken before the match and
 * battle rating drops. In the daily scenes, HP also returns to the snapshot that the daily screen
 * stored. Any other defeat drops HP to a tenth. The OK button sends the player back through the
 * screen stack.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UIDefeatView : BaseView {

	public Image defeat;
    public Button Ok;
    public Sprite crackTexture;
    public GameObject vfxParent;
	[Inject]
	public CharacterBuildModel charModel {get; set;}

    [Inject]
    public ScreenMapModel screenMapModel { get; private set; }

    bool _itsPVP = false;
    bool _toSaveHP = true;

    public void LoadView(){
		// Sets time scale back to 1 so the WaitForSeconds delays in Anim and WaitForVFXActivation
		// can run out even if the game was paused.
		Time.timeScale = 1;

        Ok.onClick.RemoveAllListeners();
        Ok.onClick.AddListener(() => {
            SFXManager.PlaySFX("UIpressConfirming");
            // This flag makes the daily mission screen show the health recover popup once when HP
            // is below 90 percent.
            SaveLoadDelete.iNeedRecover = true;

            if (_itsPVP) {
                dispatcher.Dispatch (EventGlobal.E_UIDefeatHide);
                // After a networked match the stack is cleared and City is pushed then popped, so
                // the stack ends empty and the city screen loads.
                screenMapModel.screenMapStack.Clear();
                screenMapModel.screenMapStack.Push(EventGlobal.E_UICityScreenShow);
                dispatcher.Dispatch(EventGlobal.E_LoadUISceneFromGame, screenMapModel.screenMapStack.Pop());
               } else {
                dispatcher.Dispatch (EventGlobal.E_UIDefeatHide);
                // Pops the defeat screen's own entry, then pops and loads the screen that was
                // below it.
                screenMapModel.screenMapStack.Pop();
                dispatcher.Dispatch(EventGlobal.E_LoadUISceneFromGame, screenMapModel.screenMapStack.Pop());
            }
        });

		CharacterBuildModel.instance.UpdateField (charModel);

		// In a networked match the achievement is counted here; the count below covers every
		// other defeat.
		if (networkCache != null && networkCache.isNetworking == true) {
			MakingAchievement ();
			dispatcher.Dispatch(EventGlobal.E_WWPlayerDefeat);
            dispatcher.Dispatch(EventGlobal.E_LoadWWWGameEnd);
			_itsPVP = true;				
			LoadPreviousHP ();
            CharacterBuildModel.instance.DecBattleRating();
            SaveProgress ();
		} else {
			_itsPVP = false;
            // Daily scenes restore the hpBeforePVP snapshot that the daily screen saved; any other
            // level drops HP to 10 percent.
            if (Application.loadedLevelName == "Daily_1" || Application.loadedLevelName == "Daily_2") {
				LoadPreviousHP ();
			} else {
				SetLowHP ();
			}
            SaveProgress();
		}
        SFXManager.Instance.StopBGM();
        SFXManager.PlaySFX("UIDefeat");
        SFXManager.PlaySFX("UIGlassCrash");

		StartCoroutine(Anim());
		Ok.transform.GetComponent<Text>().text = texts.GetLocalizationText("ui.exit");
		ClearBoosters ();
		if (!_itsPVP) {
			MakingAchievement ();
		}

        StartCoroutine(WaitForVFXActivation());
    }

    /// <summary>
    /// Stamps LastSavedDate, which the daily screen uses to work out HP regained. It then copies
    /// the shared instance into the saved character, dispatches the save, and copies the instance
    /// back into charModel.
    /// </summary>
    private void SaveProgress()
    {
        Log.Write("saving saves");
        SaveLoadDelete.LastSavedDate = DateTime.UtcNow;
        SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
        dispatcher.Dispatch(EventGlobal.E_SaveProgress);
        charModel.UpdateField(CharacterBuildModel.instance);
    }

    private void MakingAchievement() {
		MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(UpdateAchivementType.IncrementCounter, Achive.dead25,1));
	}

	/// <summary>
	/// Loops over a copy of activeBoosters. Blank names, and names with no matching inventory item,
	/// are removed from the list. Each owned booster has its inventory item passed to RemoveItem.
	/// </summary>
	private void ClearBoosters() {		
		foreach (string _item in CharacterBuildModel.instance.activeBoosters.ToArray()) {
			Log.Write (_item + "+++++++++++++++++++++++++++++++++");
			if (_item == string.Empty || _item == " ") {
				if (CharacterBuildModel.instance.activeBoosters.Contains (_item)) {
					CharacterBuildModel.instance.activeBoosters.Remove (_item);
				}
			}else if (SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem (_item) == null) {
				if (CharacterBuildModel.instance.activeBoosters.Contains (_item)) {
					CharacterBuildModel.instance.activeBoosters.Remove (_item);	
				}	
			}else {
				Log.Write (SaveLoadDelete._user.inventory [SaveLoadDelete._user.lastPlayedCharacterId].GetItem (_item).item_name + " is removing item name!");
				SaveLoadDelete._user.inventory [SaveLoadDelete._user.lastPlayedCharacterId].RemoveItem (SaveLoadDelete._user.inventory [SaveLoadDelete._user.lastPlayedCharacterId].GetItem (_item));		
			}
		}

		// The list is replaced with an empty one anyway, so removals inside the loop only affect
		// the copy being walked.
		CharacterBuildModel.instance.activeBoosters = new List<string>();
	}

	/// <summary>
	/// Reads the snapshot, or 100 if none exists, and caps it at MaxHP. AddedHP is reset to 0
	/// because the daily screen already added it into the snapshot.
	/// </summary>
	private void LoadPreviousHP() {
		Log.Write ("Loading prev hp!");
		CharacterBuildModel.instance.HP = PlayerPrefs.GetFloat ("hpBeforePVP", 100f);
		if (CharacterBuildModel.instance.HP > CharacterBuildModel.instance.MaxHP) {
			CharacterBuildModel.instance.HP = CharacterBuildModel.instance.MaxHP;
		}

		SaveLoadDelete.AddedHP = 0;
	}

	private void SetLowHP() {
		Log.Write ("Setting low hp. 10%");
		// Example: MaxHP 250 gives 250 × 10 / 100 = 25 HP.
		CharacterBuildModel.instance.HP = CharacterBuildModel.instance.MaxHP * 10 / 100;
	}

    /// <summary>
    /// Turns on the effects one second after LoadView, and only if vfxParent is assigned.
    /// </summary>
    IEnumerator WaitForVFXActivation()
    {
        yield return new WaitForSeconds(1.0f);
        if (vfxParent != null)
        {
            vfxParent.SetActive(true);
        }
    }


    /// <summary>
    /// Fires the DefeatBlink animator trigger half a second after LoadView; the object needs an
    /// Animator.
    /// </summary>
    public IEnumerator Anim()
    {
        yield return new WaitForSeconds(0.5f);
        GetComponent<Animator>().SetTrigger("DefeatBlink");
    }

    

    public void RemoveView(){    
	}
}
