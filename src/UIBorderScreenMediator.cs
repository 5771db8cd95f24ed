/*
 * Connects the border screen view to the global event dispatcher. On registration it loads the
 * view and subscribes six show/hide events to view methods, and on removal it calls RemoveView and
 * unsubscribes the same six pairs. Add and remove pass the same method groups, so each listener is
 * matched when it is removed.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

public class UIBorderScreenMediator : BaseMediator
{
	[Inject]
	public UIBorderScreenView view { get; set; }

	public override void PreRegister ()
	{
		Log.Write ("UIBorderScreenMediator PreRegister");
	}

	public override void OnRegister ()
	{
		Log.Write ("UIBorderScreenMediator OnRegister");

		view.LoadView ();
		// The events come in show/hide pairs for the character object, the base background with
		// its panel, and the mission selection background.
		dispatcher.AddListener(EventGlobal.E_HidePersInBorderScreen, view.HidePers);
		dispatcher.AddListener(EventGlobal.E_ShowPersInBorderScreen, view.ShowPers);
		dispatcher.AddListener(EventGlobal.E_HideBaseBGInBorderScreen, view.HideBaseBG);
		dispatcher.AddListener(EventGlobal.E_ShowBaseBGInBorderScreen, view.ShowBaseBG);

		dispatcher.AddListener(EventGlobal.E_HideSelectMissionBGInBorderScreen, view.HideMissonBG);
		dispatcher.AddListener(EventGlobal.E_ShowSelectMissionBGInBorderScreen, view.ShowMissonBG);
	}


	public override void OnRemove ()
	{
		Log.Write ("UIBorderScreenMediator OnRemove");
		// The view is torn down before unsubscribing; RemoveView currently does nothing.
		view.RemoveView ();
		dispatcher.RemoveListener(EventGlobal.E_HidePersInBorderScreen, view.HidePers);
		dispatcher.RemoveListener(EventGlobal.E_ShowPersInBorderScreen, view.ShowPers);
		dispatcher.RemoveListener(EventGlobal.E_HideBaseBGInBorderScreen, view.HideBaseBG);
		dispatcher.RemoveListener(EventGlobal.E_ShowBaseBGInBorderScreen, view.ShowBaseBG);

		dispatcher.RemoveListener(EventGlobal.E_HideSelectMissionBGInBorderScreen, view.HideMissonBG);
		dispatcher.RemoveListener(EventGlobal.E_ShowSelectMissionBGInBorderScreen, view.ShowMissonBG);
	}


	public override void onAppBackButton ()
	{
	}


}
