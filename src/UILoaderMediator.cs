/*
 * Mediator for the loader view: registering it calls LoadView, removing it calls RemoveView, and
 * the back button is ignored.
 */
using UnityEngine;

public class UILoaderMediator : strange.extensions.mediation.impl.BaseMediator
{

	[Inject]
	public UILoaderView view { set; get;  }

	public UILoaderMediator ()
	{

	}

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

    public override void onAppBackButton()
    {

    }
}
