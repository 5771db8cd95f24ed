/*
 * Carries a screen object, a callback for hiding it and a language string.
 */
using UnityEngine;

public class UpdateOptionsScreenModel {
	public GameObject screenGO;
	public System.Action callBackHideScreen;
	public string language;
}
