using UnityEngine;
using strange.extensions.mediation.impl;

/// <summary>
/// Mediator for the character creation screen; registration calls the view's LoadView, which wires
/// every button of the screen, and removal calls RemoveView.
/// </summary>
public class UICreateCharacterMediator : BaseMediator
{
	[Inject]
	public UICreateCharacterView view { get; set; }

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
