using UnityEngine;
using strange.extensions.mediation.impl;

/// <summary>
/// Mediator for the boosters popup; registration calls LoadView, removal calls RemoveView, and the
/// device back button is passed on to the view.
/// </summary>
public class UIBoostersPopUpMediator : BaseMediator
{
	[Inject]
	public UIBoostersPopUpView view { get; set; }

	public override void PreRegister ()
	{
		Log.Write ("UIBoostersPopUpMediator PreRegister");
	}

	public override void OnRegister ()
	{
		Log.Write ("UIBoostersPopUpMediator OnRegister");
		view.LoadView ();
	}

	public override void OnRemove ()
	{
		Log.Write ("UIBoostersPopUpMediator OnRemove");
		view.RemoveView ();
	}

	public override void onAppBackButton ()
	{
		view.onAppBackButton ();
	}
}
