/*
 * Result of a popup: which button or variant was chosen, an accompanying text, and a showHUD flag.
 */
using UnityEngine;

public class PopUpReturnModel
{
	public enum PopUpReturn { PopUpPressOk = 0, PopUpPressYes, PopUpPressNo, PopUpPressCancel, PopUpPressVariant1, PopUpPressVariant2, PopUpPressVariant3}

	public PopUpReturn status;

	public string text = string.Empty;
	public bool showHUD = true;

	public PopUpReturnModel(PopUpReturn _status, string _text, bool _showHud)
	{
		status = _status;
		text = _text;
		showHUD = _showHud;
	}
}
