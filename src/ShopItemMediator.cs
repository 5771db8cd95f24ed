using UnityEngine;
using strange.extensions.mediation.impl;

/// <summary>
/// Mediator for one shop card; registration calls LoadView, which fills the card and wires its
/// selection, and removal calls RemoveView.
/// </summary>
public class ShopItemMediator : BaseMediator
{
	[Inject]
	public ShopItemView view { get; set; }

	public override void PreRegister ()
	{
	}

	public override void OnRegister ()
	{
		view.LoadView ();
	}

	public override void OnRemove ()
	{
		view.RemoveView ();
	}

	public override void onAppBackButton ()
	{
	}
}
