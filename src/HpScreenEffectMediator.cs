/*
 * Ties HpScreenEffectView to the mediator lifecycle: the injected view's LoadView runs on
 * registration and its RemoveView on removal.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class HpScreenEffectMediator : BaseMediator
{
    [Inject]
    public HpScreenEffectView view { get; private set; }

    public override void PreRegister()
    {
        Log.Write("CameraMediator PreRegister");
    }

    public override void OnRegister()
    {
        view.LoadView();
    }

    public override void OnRemove()
    {
        view.RemoveView();
    }
}
