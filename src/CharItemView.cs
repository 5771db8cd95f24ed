/*
 * Shows one character entry in the character-selection list. LoadView wires the entry's button. A
 * tap on an entry that is not already the last one tapped resets AddedHP, restyles every item as
 * unselected and then this one as selected, records itemId as the selected character and
 * dispatches the selection event. Init fills the class, name and level texts from the saved
 * character at itemId. The entry for the last played character clicks itself during LoadView, so
 * it starts out selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharItemView : BaseView {

	public UnityEngine.UI.Text className;
	public UnityEngine.UI.Text characterName;
	public UnityEngine.UI.Text lvlTitle;
	public UnityEngine.UI.Text characterLvl;

	/// <summary>
	/// Index into SaveLoadDelete._user.characters; also the value stored as selectedCharacterId.
	/// </summary>
	public int itemId;

	public Sprite EnableSprite;

	public Sprite DisableSprite;

	[Inject]
	public CharacterSelectModel chatacterSelectModel{get; private set;}

	public void LoadView () {
		gameObject.GetComponent <Button> ().onClick.AddListener (() =>
			{
                UISelectCharacterView view = GameObject.FindObjectOfType<UISelectCharacterView>();

                // Repeat taps on the entry already selected are ignored, so the selection event is
                // not dispatched twice.
                if (view.lastTapedCharacter == this) return;

                SFXManager.PlaySFX("UIpressNeutral");
				SaveLoadDelete.AddedHP = 0;
				// Every item is reset first, so only this entry keeps the enabled sprite and dark
				// text.
				DisableAllButtons();
				GetComponent<Image>().sprite = EnableSprite;
				GetComponent<CharItemView>().className.color = Color.black;
				GetComponent<CharItemView>().characterName.color = new Color32 (208, 134, 47, 255);
				GetComponent<CharItemView>().lvlTitle.color = Color.black;
				GetComponent<CharItemView>().characterLvl.color = Color.black;
				chatacterSelectModel.selectedCharacterId = this.itemId;
				dispatcher.Dispatch(EventGlobal.E_UIInvokeSelectedCharacter);

                view.lastTapedCharacter = this;
            }
        );
		
		Init ();

		// Invoked after Init, so the texts are filled before the usual tap path selects this
		// character and dispatches the event.
		if(SaveLoadDelete._user.lastPlayedCharacterId == itemId)
			GetComponent <Button> ().onClick.Invoke ();
	}

	public void RemoveView() {
	}

	/// <summary>
	/// Maps each of the twelve class values to a corp-grouped localization key and returns the
	/// localized text.
	/// </summary>
	string GetClassInLocalization(ClasesStateEnum _val)
	{
		string state = "";

		switch(_val)
		{
		case ClasesStateEnum.MilitaryKinetic:	state = "ui.corp1.militarykinetic"; break;
		case ClasesStateEnum.CombatKinetic:		state = "ui.corp1.combatkinetic"; break;
		case ClasesStateEnum.MasterKinetic:		state = "ui.corp1.masterkinetic"; break;
		case ClasesStateEnum.Sniper:			state = "ui.corp2.sniper"; break;
		case ClasesStateEnum.CombatMedic:		state = "ui.corp2.combatmedic"; break;
		case ClasesStateEnum.CyberEngineer:		state = "ui.corp2.cyberengineer"; break;
		case ClasesStateEnum.MediumDestructor:	state = "ui.corp3.mediumdestructor"; break;
		case ClasesStateEnum.MediumGuardian:	state = "ui.corp3.mediumguardian"; break;
		case ClasesStateEnum.MediumMaster:		state = "ui.corp3.mediummaster"; break;
		case ClasesStateEnum.Stormtrooper:		state = "ui.corp4.stormtrooper"; break;
		case ClasesStateEnum.Destructor:		state = "ui.corp4.destructor"; break;
		case ClasesStateEnum.Agent:				state = "ui.corp4.agent"; break;
		}

		return LocalizationManager.instance.GetLocalizationText(state);
	}

    private void Init () {

		className.text = GetClassInLocalization(SaveLoadDelete._user.characters[itemId].className);
        characterName.text = SaveLoadDelete._user.characters[itemId].characterName;
        characterLvl.text = SaveLoadDelete._user.characters[itemId].lvl.ToString();
	}

	/// <summary>
	/// Each Image in chatacterSelectModel.items must have a CharItemView on the same object, or the
	/// colour changes fail.
	/// </summary>
	void DisableAllButtons(){
		foreach (Image image in chatacterSelectModel.items) {
			image.sprite = DisableSprite;
			image.gameObject.GetComponent<CharItemView>().className.color = new Color32 (251, 199, 69, 255);
			image.gameObject.GetComponent<CharItemView>().characterName.color = new Color32 (107, 246, 251, 255);
			image.gameObject.GetComponent<CharItemView>().lvlTitle.color = new Color32 (251, 199, 69, 255);
			image.gameObject.GetComponent<CharItemView>().characterLvl.color = new Color32 (107, 246, 251, 255);
		}
	}
}
