/*
 * Strange mediator that links the global dispatcher to EnemyListView. OnRegister subscribes seven
 * enemy-panel events and then loads the view. OnRemove tears the view down and unsubscribes the
 * same seven handlers. Each handler that takes an event casts the event data to Player and passes
 * it to the matching view method.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine.UI;

public class EnemyListMediator : BaseMediator {

	[Inject]
	public EnemyListView view{get;set;}

	public override void PreRegister()
	{
	}

	public override void OnRegister()
	{
		Log.Write ("EnemyListView Mediator OnRegister", "color=white");
		dispatcher.AddListener (EventGlobal.E_AddEnemyToList_EnemyPanel, AddEnemy);
		dispatcher.AddListener (EventGlobal.E_RemoveEnemyToList_EnemyPanel, RemoveEnemy);
		dispatcher.AddListener (EventGlobal.E_UpdatePlayerUI_EnemyPanel, UpdateUIPlater);
		dispatcher.AddListener (EventGlobal.E_Ally_Enable_EnemyPanel, Ally_Enable);
		dispatcher.AddListener (EventGlobal.E_Ally_Disable_EnemyPanel, Ally_Disable);
		dispatcher.AddListener (EventGlobal.E_UpdateUiAllPlayer_EnemyPanel, UpdateUiAllPlayers);
		dispatcher.AddListener (EventGlobal.E_TurnUpdate_EnemyPanel, TurnUpdatePlayer);
		view.LoadVeiw();
	}

	public override void OnRemove()
	{
		Log.Write ("EnemyListView Mediator OnRemove", "color=white");
		view.RemoveView();
		// Each removal must name the same method that was added; otherwise that listener would
		// stay attached.
		dispatcher.RemoveListener (EventGlobal.E_AddEnemyToList_EnemyPanel, AddEnemy);
		dispatcher.RemoveListener (EventGlobal.E_RemoveEnemyToList_EnemyPanel, RemoveEnemy);
		dispatcher.RemoveListener (EventGlobal.E_UpdatePlayerUI_EnemyPanel, UpdateUIPlater);
		dispatcher.RemoveListener (EventGlobal.E_Ally_Enable_EnemyPanel, Ally_Enable);
		dispatcher.RemoveListener (EventGlobal.E_Ally_Disable_EnemyPanel, Ally_Disable);
		dispatcher.RemoveListener (EventGlobal.E_UpdateUiAllPlayer_EnemyPanel, UpdateUiAllPlayers);
		dispatcher.RemoveListener (EventGlobal.E_TurnUpdate_EnemyPanel, TurnUpdatePlayer);
	}

	public void AddEnemy(IEvent evt)
	{
		// "as" yields null when the payload is not a Player, and the view then receives null.
		Player player = evt.data as Player;
		view.AddEnemy(player);
	}

	public void RemoveEnemy(IEvent evt)
	{
		Player player = evt.data as Player;
		view.RemoveEnemy(player);
	}

	public void UpdateUIPlater(IEvent evt)
	{
		Player player = evt.data as Player;
		view.UpdatePlayerUI(player);
	}

	public void Ally_Enable(IEvent evt)
	{
		Player player = evt.data as Player;
		view.Ally_Enable(player);
	}

	public void Ally_Disable(IEvent evt)
	{
		Player player = evt.data as Player;
		view.Ally_Disable(player);
	}

	/// <summary>
	/// Takes no event argument; Strange's event dispatcher also accepts parameterless callbacks,
	/// which ignore the payload.
	/// </summary>
	public void UpdateUiAllPlayers()
	{
		view.UpdateUiAllPlayer();
	}

	public void TurnUpdatePlayer(IEvent evt)
	{
		Player player = evt.data as Player;
		view.TurnUpdatePlayer(player);
	}
}
