/*
 * Wires the injected PVPLevelView to the global event dispatcher. On registration it calls
 * LoadView and subscribes the view's handlers for game-result updates, level initialisation and
 * the scene-start event. On removal it unsubscribes those same three handlers before calling
 * RemoveView, and the back button is forwarded to the view.
 */
using UnityEngine;
using strange.extensions.context.api;
using SimpleJSON;

public class PVPLevelMediator : strange.extensions.mediation.impl.BaseMediator
{
    [Inject]
    public PVPLevelView view { get; set; }
    public override void PreRegister()
    {
        Log.Write("UISearchPlayersMediator PreRegister");
    }
    public override void OnRegister()
    {
        Log.Write("UISearchPlayersMediator OnRegister");
        view.LoadView();
        dispatcher.AddListener(EventGlobal.E_WWWUpdateGameResult, view.UpdateGameResult);
        dispatcher.AddListener(EventGlobal.E_InitLevel, view.InitLevel);
        dispatcher.AddListener(EventJsonWWW.E_InitToScene, view.StartFrom);
    }
    public override void OnRemove()
    {
        Log.Write("UISearchPlayersMediator OnRemove");
        dispatcher.RemoveListener(EventGlobal.E_WWWUpdateGameResult, view.UpdateGameResult);
        dispatcher.RemoveListener(EventGlobal.E_InitLevel, view.InitLevel);
        dispatcher.RemoveListener(EventJsonWWW.E_InitToScene, view.StartFrom);
        view.RemoveView();
    }
    public override void onAppBackButton()
    {
        view.onAppBackButton();
    }
}
