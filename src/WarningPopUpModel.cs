/*
 * Carries popup text and colors. The one-argument constructor keeps the red text and white outline
 * defaults, as the achievement popup uses.
 */
using UnityEngine;

public class WarningPopUpModel {
	public string description = "test description";
	public Color colorText = Color.red;
	public Color colorOutLine = Color.white;
	public WarningPopUpModel(string _description,Color _colorText,Color _colorOutline){
		colorText = _colorText;
		colorOutLine = _colorOutline;
		description = _description;
	}

	public WarningPopUpModel(string _description){
		description = _description;
	}


}
