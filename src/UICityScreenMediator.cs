/*
 * A mediator that calls the city screen view's LoadView on registration and RemoveView on removal,
 * with no event subscriptions.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

public class UICityScreenMediator : BaseMediator
{
	
	[Inject]
	public UICityScreenView view { get; set; }
	
	public override void PreRegister()
	{
	}
	
	public override void OnRegister()
	{
		view.LoadView ();
	}
	
	public override void OnRemove()
	{
		view.RemoveView ();
	}

	public override void onAppBackButton ()
	{
	}
}
