/*
 * Carries the action to run for opening a level, as passed to the constructor.
 */
using UnityEngine;

public class UIBoostersPopupModel  {

	public System.Action openLevelAction;

	public UIBoostersPopupModel(System.Action _openLevelAction){
		openLevelAction = _openLevelAction;
	}
}
