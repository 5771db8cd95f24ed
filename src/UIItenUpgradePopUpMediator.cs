/*
 * Mediator for the item upgrade popup: registering it builds the popup through the view's
 * LoadView, removing it calls RemoveView, and the back button does nothing.
 */
using UnityEngine;

public class UIItenUpgradePopUpMediator : strange.extensions.mediation.impl.BaseMediator
{
	[Inject]
	public UIItenUpgradePopUpView view { set; get;  }

	public UIItenUpgradePopUpMediator ()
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
