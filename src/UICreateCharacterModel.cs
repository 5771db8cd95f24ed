/*
 * Records which screen the character creation screen was opened from, either None or City.
 */
using UnityEngine;

public class UICreateCharacterModel {

	#region LastScreenState
	public enum LastScreenState{
		None,City
	}
	public LastScreenState _lastScreenState;
	#endregion LastScreenState


	public UICreateCharacterModel(LastScreenState lss){
		_lastScreenState = lss;
	}
}
