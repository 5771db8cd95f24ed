/*
 * Binds the injected UIWarningPopUpView to its lifecycle: LoadView on registration, RemoveView on
 * removal, and the back button forwarded to the view, with no event subscriptions.
 */
using UnityEngine;
using strange.extensions.context.api;
using SimpleJSON;
public class UIWarningPopUpMediator : strange.extensions.mediation.impl.BaseMediator
{
    [Inject]
    public UIWarningPopUpView view { get; set; }
    public override void PreRegister()
    {
        Log.Write("WarningPopUpMediator PreRegister");
    }
    public override void OnRegister()
    {
        Log.Write("WarningPopUpMediator OnRegister");
        view.LoadView();
    }
    public override void OnRemove()
    {
        Log.Write("WarningPopUpMediator OnRemove");
        view.RemoveView();
    }
    
    public override void onAppBackButton()
    {
        view.onAppBackButton();
    }
}
