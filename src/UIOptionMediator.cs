/*
 * Mediator for the options view: it logs each lifecycle step, builds the view through LoadView on
 * registration and calls RemoveView on removal. The back button is ignored.
 */
using UnityEngine;

public class UIOptionMediator : strange.extensions.mediation.impl.BaseMediator
{

	[Inject]
	public UIOptionView view { set; get;  }

	public UIOptionMediator ()
	{
		
	}

	public override void PreRegister ()
	{
		Log.Write ("UIOptionMediator PreRegister");
    }

	public override void OnRegister () 
	{
		Log.Write ("UIOptionMediator OnRegister");
		view.LoadView ();
	}

	public override void OnRemove () 
	{
		Log.Write ("UIOptionMediator OnRemove");
		view.RemoveView ();
	}

    public override void onAppBackButton()
    {

    }
}
