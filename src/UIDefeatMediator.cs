/*
 * Strange mediator that loads the defeat view on register and calls its teardown on removal; it
 * ignores the back button.
 */
using UnityEngine;



public class UIDefeatMediator : strange.extensions.mediation.impl.BaseMediator 
{
	[Inject]
	public UIDefeatView view { get; set; }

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
