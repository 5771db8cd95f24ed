/*
 * Strange mediator for the credits view: on register it loads the view, on removal it calls the
 * view's empty teardown, and it passes the app back button to the view.
 */
using UnityEngine;

public class UICreditsMediator : strange.extensions.mediation.impl.BaseMediator 
{
	[Inject]
	public UICreditsView view { get; set; }

    public override void PreRegister()
    {
        Log.Write("UICreditsMediator PreRegister");
    }

    public override void OnRegister()
    {
        Log.Write("UICreditsMediator OnRegister");
		view.LoadView ();
    }

    public override void OnRemove()
    {
        Log.Write("UICreditsMediator OnRemove");
		view.RemoveView ();
    }

	public override void onAppBackButton ()
	{
		view.onAppBackButton ();
	}
}
