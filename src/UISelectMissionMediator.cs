/*
 * Drives the injected mission-selection view's lifecycle: registering loads it, and removal calls
 * its teardown.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

public class UISelectMissionMediator : BaseMediator {
	[Inject]
	public UISelectMissionView view { get; set; }

	public override void PreRegister () {
		
	}
		
	public override void OnRegister(){
		view.LoadView();
	}
	
	public override void OnRemove()
	{	
		view.RemoveView();
	}

	/// <summary>
	/// Empty override, so no action is taken here for the app back button.
	/// </summary>
	public override void onAppBackButton ()
	{
	}
}
