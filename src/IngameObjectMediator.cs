/*
 * Logs each mediator lifecycle stage for the injected IngameObject view, and overrides
 * onAppBackButton with an empty body, so the base back-button handling is not run.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.api;

public class IngameObjectMediator : BaseMediator
{
	[Inject] public IngameObject view{ get; private set; }

	public override void PreRegister()
	{
		Log.Write("IngameObjectMediator PreRegister");
	}

	public override void OnRegister()
	{
		Log.Write("IngameObjectMediator OnRegister");
	}

	public override void OnRemove()
	{
		Log.Write("IngameObjectMediator OnRemove");
	}
    public override void onAppBackButton()
    {

    }
}
