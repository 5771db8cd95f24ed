using UnityEngine;
using strange.extensions.mediation.impl;

/// <summary>
/// Mediator for an empty character slot row; registration calls LoadView, which wires the row's
/// button, and removal calls RemoveView.
/// </summary>
public class SlotMediator : BaseMediator
{
	[Inject]
	public SlotView view { get; set; }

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
