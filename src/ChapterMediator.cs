using UnityEngine;
using strange.extensions.mediation.impl;

/// <summary>
/// Mediator for one chapter panel of the mission selection; registration calls LoadView, which wires
/// the seven mission buttons and fills them for the panel's Chapter.
/// </summary>
public class ChapterMediator : BaseMediator
{
	[Inject]
	public ChapterView view { get; set; }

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
