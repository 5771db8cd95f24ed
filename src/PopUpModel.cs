using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What UIPopUpView shows: its type sets the buttons, and each answer goes to yesnoFunction.
/// </summary>
public class PopUpModel
{
	public enum PopUpType { PopUpOk, PopUpYesNo, PopUpIconOk, PopUpIconYesNo, PopUpEditBox, PopUpThreeActions, PopUpWarning, PopUpDailyReward }

	public PopUpType type;
	public string title = string.Empty;
	public string text = string.Empty;
	public Action<PopUpReturnModel> yesnoFunction;

	public Sprite icon;
	/// <summary>
	/// Colour of the text; the default (fully transparent) keeps the prefab's colour.
	/// </summary>
	public Color color;
	public bool textOnly;

	/// <summary>
	/// PopUpEditBox: the hint shown under the edit box.
	/// </summary>
	public string editBoxHint = string.Empty;

	/// <summary>
	/// PopUpThreeActions: the labels of the three answers; the first can be switched off.
	/// </summary>
	public string variant1 = string.Empty;
	public string variant2 = string.Empty;
	public string variant3 = string.Empty;
	public bool variant1Enabled = true;

	public List<DailyItemInfo> dailyItems;

	public PopUpModel(PopUpType _type, string _title, string textString, Action<PopUpReturnModel> yesnoFunction, Sprite _icon = null, Color _color = default(Color), bool textOnly = false)
	{
		type = _type;
		title = _title;
		text = textString;
		this.yesnoFunction = yesnoFunction;
		icon = _icon;
		color = _color;
		this.textOnly = textOnly;
	}

	public PopUpModel(PopUpType _type, string _title, string textString, string _editBoxHint, Action<PopUpReturnModel> yesnoFunction)
		: this(_type, _title, textString, yesnoFunction)
	{
		editBoxHint = _editBoxHint;
	}

	public PopUpModel(PopUpType _type, string _title, string textString, string _variant1, string _variant2, string _variant3, Action<PopUpReturnModel> yesnoFunction, bool _variant1Enabled)
		: this(_type, _title, textString, yesnoFunction)
	{
		variant1 = _variant1;
		variant2 = _variant2;
		variant3 = _variant3;
		variant1Enabled = _variant1Enabled;
	}

	public PopUpModel(PopUpType _type, string _title, string textString, Action<PopUpReturnModel> yesnoFunction, List<DailyItemInfo> _dailyItems)
		: this(_type, _title, textString, yesnoFunction)
	{
		dailyItems = _dailyItems;
	}
}
