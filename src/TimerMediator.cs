using UnityEngine;
using strange.extensions.mediation.impl;

/// <summary>
/// Mediator for the HP recovery timer; registration calls LoadView, which computes the time left
/// until HP is full, and removal calls RemoveView.
/// </summary>
public class TimerMediator : BaseMediator
{
	[Inject]
	public CustomTimerView view { get; set; }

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
