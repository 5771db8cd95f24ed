/*
 * Connects the injected UISearchPlayersView to the dispatcher. Registration loads the view and
 * routes E_SearchPlayersResult to SearchPlayersResult, and removal unsubscribes that handler
 * before calling RemoveView.
 */
using UnityEngine;
using strange.extensions.context.api;
using SimpleJSON;
public class UISearchPlayersMediator : strange.extensions.mediation.impl.BaseMediator
{
    [Inject]
    public UISearchPlayersView view { get; set; }
    public override void PreRegister()
    {
        Log.Write("UISearchPlayersMediator PreRegister");
    }
    public override void OnRegister()
    {
        Log.Write("UISearchPlayersMediator OnRegister");
        view.LoadView();
        dispatcher.AddListener(EventGlobal.E_SearchPlayersResult, view.SearchPlayersResult);
    }
    public override void OnRemove()
    {
        Log.Write("UISearchPlayersMediator OnRemove");
        dispatcher.RemoveListener(EventGlobal.E_SearchPlayersResult, view.SearchPlayersResult);
        view.RemoveView();
    }
    public override void onAppBackButton()
    {
        view.onAppBackButton();
    }
}
