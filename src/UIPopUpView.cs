using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The common popup: shows the model's title and text with the buttons of its type, hands the
/// answer to the model's callback as a PopUpReturnModel and then closes itself.
/// </summary>
public class UIPopUpView : BaseView
{
	public Text title;
	public Text description;
	public Image icon;

	public InputField editBox;
	public Text editBoxHint;

	public Button ok;
	public Button yes;
	public Button no;
	public Button variant1;
	public Button variant2;
	public Button variant3;
	public Button cancel;

	/// <summary>
	/// PopUpDailyReward: one copy of dailyItem per day is added under dailyItems.
	/// </summary>
	public Transform dailyItems;
	public DailyItemView dailyItem;

	PopUpModel model;

	public void LoadView()
	{
		ok.GetComponentInChildren<Text>().text = texts.GetLocalizationText("button.ok");
		yes.GetComponentInChildren<Text>().text = texts.GetLocalizationText("button.yes");
		no.GetComponentInChildren<Text>().text = texts.GetLocalizationText("button.no");

		ok.onClick.AddListener(() => Answer(PopUpReturnModel.PopUpReturn.PopUpPressOk));
		yes.onClick.AddListener(() => Answer(PopUpReturnModel.PopUpReturn.PopUpPressYes));
		no.onClick.AddListener(() => Answer(PopUpReturnModel.PopUpReturn.PopUpPressNo));
		variant1.onClick.AddListener(() => Answer(PopUpReturnModel.PopUpReturn.PopUpPressVariant1));
		variant2.onClick.AddListener(() => Answer(PopUpReturnModel.PopUpReturn.PopUpPressVariant2));
		variant3.onClick.AddListener(() => Answer(PopUpReturnModel.PopUpReturn.PopUpPressVariant3));
		cancel.onClick.AddListener(() => Answer(PopUpReturnModel.PopUpReturn.PopUpPressCancel));
	}

	public void InitPopUp(PopUpModel _model)
	{
		model = _model;
		PopUpModel.PopUpType type = model.type;

		title.text = model.title;
		description.text = model.text;
		if (model.color.a > 0f)
			description.color = model.color;

		icon.gameObject.SetActive((type == PopUpModel.PopUpType.PopUpIconOk || type == PopUpModel.PopUpType.PopUpIconYesNo) && model.icon != null);
		icon.sprite = model.icon;

		editBox.gameObject.SetActive(type == PopUpModel.PopUpType.PopUpEditBox);
		editBoxHint.gameObject.SetActive(type == PopUpModel.PopUpType.PopUpEditBox);
		editBoxHint.text = model.editBoxHint;

		bool yesNo = type == PopUpModel.PopUpType.PopUpYesNo || type == PopUpModel.PopUpType.PopUpIconYesNo || type == PopUpModel.PopUpType.PopUpEditBox;
		bool threeActions = type == PopUpModel.PopUpType.PopUpThreeActions;
		ok.gameObject.SetActive(!yesNo && !threeActions);
		yes.gameObject.SetActive(yesNo);
		no.gameObject.SetActive(yesNo);
		variant1.gameObject.SetActive(threeActions);
		variant2.gameObject.SetActive(threeActions);
		variant3.gameObject.SetActive(threeActions);
		cancel.gameObject.SetActive(threeActions);
		variant1.interactable = model.variant1Enabled;
		variant1.GetComponentInChildren<Text>().text = model.variant1;
		variant2.GetComponentInChildren<Text>().text = model.variant2;
		variant3.GetComponentInChildren<Text>().text = model.variant3;

		dailyItems.gameObject.SetActive(type == PopUpModel.PopUpType.PopUpDailyReward);
		dailyItem.gameObject.SetActive(false);
		if (model.dailyItems != null)
		{
			for (int i = 0; i < model.dailyItems.Count; i++)
			{
				GameObject itemGO = (GameObject)Instantiate(dailyItem.gameObject);
				itemGO.transform.SetParent(dailyItems, false);
				itemGO.SetActive(true);
				DailyItemView item = itemGO.GetComponent<DailyItemView>();
				item.SetItem(model.dailyItems[i].title, model.dailyItems[i].count, model.dailyItems[i].spr);
				// UpdateDailyRewards lists two days after today, so today is third from the end.
				item.selectedBorder.SetActive(i == model.dailyItems.Count - 3);
			}
		}
	}

	/// <summary>
	/// The popup is destroyed at the end of the frame, so a callback that dispatches
	/// E_UIPopUpHide still finds it.
	/// </summary>
	void Answer(PopUpReturnModel.PopUpReturn status)
	{
		SFXManager.PlaySFX("UIpressNeutral");
		Destroy(gameObject);
		model.yesnoFunction(new PopUpReturnModel(status, editBox.text, true));
	}

	public void RemoveView()
	{
	}

	/// <summary>
	/// Back gives the answer that declines: No, Cancel, or Ok where Ok is the only button.
	/// </summary>
	public void onAppBackButton()
	{
		if (yes.gameObject.activeSelf)
			Answer(PopUpReturnModel.PopUpReturn.PopUpPressNo);
		else if (cancel.gameObject.activeSelf)
			Answer(PopUpReturnModel.PopUpReturn.PopUpPressCancel);
		else
			Answer(PopUpReturnModel.PopUpReturn.PopUpPressOk);
	}
}
