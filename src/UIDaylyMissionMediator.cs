/*
 * Strange mediator that loads the daily mission view on register and calls its teardown on
 * removal; it ignores the back button.
 */
using UnityEngine;


public class UIDaylyMissionMediator : strange.extensions.mediation.impl.BaseMediator 
{
	[Inject]
	public UIDailyMissionView view { get; set; }

	public override void PreRegister()
	{
		
	}

	public override void OnRegister()
	{        
		view.LoadView(); 
	}

	public override void OnRemove()
	{   
		view.RemoveView ();  
	}

	public override void onAppBackButton ()
	{

	}
}
