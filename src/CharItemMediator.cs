/*
 * Strange mediator that calls the character item view's LoadView when registered and RemoveView
 * when removed; its other hooks do nothing.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

public class CharItemMediator : BaseMediator {
	[Inject]
	public CharItemView view {get;set;}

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
