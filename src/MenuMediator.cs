/*
 * Loads the injected MenuView when the mediator registers; removal and the app back button are
 * overridden with empty bodies.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class MenuMediator : BaseMediator
{
    [Inject]
    public MenuView view { get; set; }

    public override void PreRegister()
    {
    }

    public override void OnRegister()
    {
        view.LoadView();
    }

    public override void OnRemove()
    {

    }
    public override void onAppBackButton()
    {

    }
}
