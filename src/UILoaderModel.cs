/*
 * Carries a picture name and help text; the private constructor defaults both to empty strings.
 */
using UnityEngine;

public class UILoaderModel  {

	private UILoaderModel(string _pictureName = "",string _helpText = ""){
		pictureName = _pictureName;
		helpText = _helpText;
	}


	public string pictureName;
	public string helpText;

}
