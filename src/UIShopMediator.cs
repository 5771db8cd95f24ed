/*
 * Binds the injected shop view to the mediator lifecycle, loading it on registration and calling
 * its teardown on removal.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

public class UIShopMediator : BaseMediator {
	[Inject]
	public UIShopView view { get; set; }
	
	public override void PreRegister ()
	{
	}
	
	public override void OnRegister()
	{
		view.LoadView ();
	}
	
	public override void OnRemove()
	{	
		
		view.RemoveView();
	}

	public override void onAppBackButton ()
	{
	}
}
