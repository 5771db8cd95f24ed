/*
 * Records whether the options screen was opened from City or Gameplay, with None as the default
 * value.
 */
using UnityEngine;

public class UIOptionModel {

	#region LastScreenState
	public enum LastScreenState{
		City,Gameplay,None
	}
	public LastScreenState _lastScreenState = LastScreenState.None;
	#endregion LastScreenState


	public UIOptionModel(LastScreenState lss){
		_lastScreenState = lss;
	}

}
