/*
 * Runs turn order for a networked match with the same list-and-index model as the local manager,
 * plus handlers for messages about other clients. Init resets state and, on first use, starts the
 * per-frame TurnUpdate loop and subscribes EventSendPlayerTurnStart and EventSendExitPlayer.
 * AddPlayerNetworking replaces the whole player list and tags each Player as local or enemy.
 * NextTurnLocal performs the turn change; NextTurn calls it and builds a JSON record of the
 * result, and EventSendPlayerTurnStart repeats NextTurnLocal until the index matches the one
 * received.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using strange.extensions.dispatcher.eventdispatcher.api;

public class TurnManagerNetwork : ITurnManager {
	private int currentPlayerIndex = 0;
	private int TurnNumber = 0;
	private List<Player> players = new List<Player>();
	public GameObject mainPlayer;
	private GameObject latePlayer;
	private Player tempCurrPlayer = null;

	private bool turnStarted = false;

	private bool isTurnUpdate = false;
	/// <summary>
	/// Counts lateNavMeshAgentEnable runs so that only the newest one starts the turn.
	/// </summary>
	private int navMeshEnableId = 0;
	public TurnManagerNetwork () {
	}

    public void Init () {
		Log.Error("Network Turn Manager");
        players.Clear();
		currentPlayerIndex = 0;
		TurnNumber = 0;
		mainPlayer = null;
		latePlayer = null;
		tempCurrPlayer = null;
		turnStarted = false;

		// isTurnUpdate becomes true once TurnUpdate has started, so later Init calls reset state
		// without adding the loop or the listeners a second time.
		if (!isTurnUpdate) {
			CoroutineExecutor.instance.Execute(TurnUpdate());
			MainContextView.AddListenerStrangeEvent(EventJsonWWW.E_SendPlayerTurnStart, EventSendPlayerTurnStart);
			MainContextView.AddListenerStrangeEvent(EventJsonWWW.E_ExitPlayer, EventSendExitPlayer);
		}
	}

	private void UpdateTags() {
		foreach(Player playerItem in players) {
			if(playerItem != null) {
				// The player whose networking number matches this client's is tagged Player, and
				// all others Enemy. Each gets a new three-slot skill array, replacing any it had.
				if (playerItem.NetworkingPlayerNumber == NetworkingDataCacheModel.instance.PlayerNumber) {
					playerItem.tag = "Player";
					playerItem.playerSkills = new PlayerSkill[3];
					playerItem.gameObject.tag = "Player";
				} else {
					playerItem.tag = "Enemy";
					playerItem.gameObject.tag = "Enemy";
					playerItem.playerSkills = new PlayerSkill[3];
				}
			}
		}
	}

	public void AddPlayerNetworking (List<Player> playerslist) {
        players.Clear();
        // The given list is kept by reference, not copied, so later changes through either
        // reference are shared.
        players = playerslist;
		UpdateTags();
	}
	
	public List<Player> GetPlayersList () {
		return players;
	}
	
	public int GetTurnNumber () {
		return TurnNumber;
	}
	
	public Player GetCurrPlayer () {
		if (tempCurrPlayer != null) {
			return tempCurrPlayer;
		}

		try {
			// An out-of-range index, including -1 left after the saved player was removed, falls
			// back to the first player, or to null for an empty list.
			return players[currentPlayerIndex];
		} catch (System.ArgumentOutOfRangeException) {
			foreach (Player pl in players) {
				return pl;
			}
			return null;
		}
	}
	
	public Player GetLatePlayer () {
		try {
			int _iIndex = 0;
			if (currentPlayerIndex - 1 < 0) {
				_iIndex = players.Count - 1;
			} else {
				_iIndex = currentPlayerIndex - 1;
			}
			return players[_iIndex];
		} catch(System.ArgumentOutOfRangeException) {
			return null;
		}
	}
	
	public Player GetNextTurnPlayer () {
		// Wraps to the first player; an empty list throws here.
		if (currentPlayerIndex + 1 < players.Count) {
			return players[currentPlayerIndex + 1];
		}
		return players[0];
	}
	
	public void AddPlayer (Player currPlayer) {
		Log.Write("Before Add player");
		if (!players.Contains(currPlayer) && currPlayer.resultParams.HP > 0) {
			Log.Write("Adding player " + currPlayer.gameObject.name);
			players.Add(currPlayer);
		}
	}
	
	public void AddPlayerAfterPlayer (Player currPlayer, Player afterPlayer) {
		if (!players.Contains(currPlayer)) {
			// A missing afterPlayer makes IndexOf return -1, so the player is inserted at the
			// front; currentPlayerIndex is not shifted.
			players.Insert(players.IndexOf(afterPlayer) + 1, currPlayer);
		}
	}
	
	public void RemovePlayer (Player removePlayer) {

		Player _player = mainPlayer != null ? mainPlayer.GetComponent<Player>() : null;
		if (_player != null && _player.resultParams.HP <= 0) {
			return;
		}
		
		bool _removedPlayerWasCurr = false;
		
		// Saved before removal so its new index can be looked up afterwards. If it was the one
		// removed, NextTurn(true) keeps the index, which then points at the following player.
		Player currPlayer = GetCurrPlayer();
		if (removePlayer == GetCurrPlayer()) {
			_removedPlayerWasCurr = true;			
		}
		
		if (players.Contains(removePlayer)) {
			players.Remove(removePlayer);
		}
		
		if (_removedPlayerWasCurr) {
			NextTurn(true);
		} else {
			currentPlayerIndex = players.IndexOf(currPlayer);
		}
	}
	
	private IEnumerator TurnUpdate () {
		while (true) {
			isTurnUpdate = true;
			if (Input.GetKey(KeyCode.Space)) {
				Log.Write("TurnManagerLocal players count: " + players.Count);
				int i=0;
				foreach (Player pl in players) {
					i++;
					Log.Write("Player " + (i) + ": " + pl.gameObject.name);
				}
				Log.Write("Curr player: " + (GetCurrPlayer() != null ? GetCurrPlayer().name : "none"));
			}
			if (GetCurrPlayer() != null && turnStarted) {
				GetCurrPlayer().TurnUpdate();
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	private IEnumerator lateNavMeshAgentEnable() {
		int _id = ++navMeshEnableId;
		NavMeshHit hit;
		// Waits, with no time limit, until the current player is within 0.3 units of the NavMesh.
		while (!NavMesh.SamplePosition(GetCurrPlayer().transform.position, out hit, 0.3f, NavMesh.AllAreas)) {
			yield return new WaitForEndOfFrame();
		}
		GetCurrPlayer().GetComponent<NavMeshAgent>().enabled = true;
		
		bool allDoorsAnimEnded = false;
		List<DoorBehaviour> doors = new List<DoorBehaviour>(UnityEngine.Object.FindObjectsOfType<DoorBehaviour>());
		// Each pass waits one frame per door checked plus one more, and restarts while any door is
		// still animating.
		while (!allDoorsAnimEnded) {
			allDoorsAnimEnded = true;
			foreach (DoorBehaviour door in doors) {
				if (!door.animationFinished) {
					allDoorsAnimEnded = false;
					yield return new WaitForEndOfFrame();
					break;
				} else {
					yield return new WaitForEndOfFrame();
				}
			}
			yield return new WaitForEndOfFrame();
		}
		
		// A later run raises navMeshEnableId, so an older run still enables the agent above but
		// leaves TurnStart to the newest one.
		if (_id == navMeshEnableId && GetCurrPlayer() != null) {
			GetCurrPlayer().TurnStart();
		}
	}
	
	public void NextTurn (bool noIcrememnt = false, bool skipWWW = false) {
		NextTurnLocal(noIcrememnt, skipWWW);

		// Uses the same keys that EventSendPlayerTurnStart reads.
		SimpleJSON.JSONClass data = new SimpleJSON.JSONClass();
		data.Add("currentPlayerIndex", currentPlayerIndex);
		data.Add("noIcrememnt", noIcrememnt);
	}

	public void EventSendExitPlayer (IEvent eventData) {
		NetworkingEventJsonModel npModel = eventData.data as NetworkingEventJsonModel;
		if (npModel == null) {
			Log.Error("eventData.data as NetworkingEventJsonModel == null");
			return;
		}

		Player _player = null;
		// If several players share the networking number, the last one is removed.
		foreach(Player pl in players) {
			if(pl != null) {
				if(pl.NetworkingPlayerNumber == npModel.PlayerNumber) {
					_player = pl;
				}
			}
		}

		if(_player != null) {
			bool _removedPlayerWasCurr = false;
			Player currPlayer = GetCurrPlayer();
			if (_player == GetCurrPlayer()) {
				_removedPlayerWasCurr = true;
			}

			if (players.Contains(_player)) {
				players.Remove(_player);
				// The departed player's obstacle is turned off so it no longer blocks paths, and
				// DeadeRPC is called with its object name.
				if (_player.transform.FindChild("NavMeshObs") != null && _player.transform.FindChild("NavMeshObs").GetComponent<NavMeshObstacle>() != null) {
					_player.transform.FindChild("NavMeshObs").GetComponent<NavMeshObstacle>().enabled = false;
				}
				_player.DeadeRPC(_player.gameObject.name);
			}

			// Unlike RemovePlayer, this runs even when the main player is dead; the current player
			// is kept in the same way.
			if (_removedPlayerWasCurr) {
				NextTurn(true);
			} else {
				currentPlayerIndex = players.IndexOf(currPlayer);
			}
		}
	}

	public void EventSendPlayerTurnStart (IEvent eventData) {
		NetworkingEventJsonModel npModel = eventData.data as NetworkingEventJsonModel;
		if (npModel == null) {
			Log.Error("eventData.data as NetworkingEventJsonModel == null");
			return;
		}
		int newCurrPlayer = 0;
		// A missing index defaults to 0, and an index outside the list is rejected.
		if (npModel.data["currentPlayerIndex"] != null) {
			newCurrPlayer = (int)npModel.data["currentPlayerIndex"];
		}
		if (newCurrPlayer < 0 || newCurrPlayer >= players.Count) {
			Log.Error("currentPlayerIndex out of range: " + newCurrPlayer);
			return;
		}
		// Because the loop is do-while, at least one step runs even when the index already
		// matches: with three players, index 1 and target 1, the index goes to 2, 0, then 1, and
		// the loop stops after three steps. The Count + 1 cap ends the loop when steps never move
		// the index, as with noIcrememnt true or an early return on a finished game.
		int maxSteps = players.Count + 1;
		int steps = 0;
		if (npModel.data["noIcrememnt"] != null) {
			bool noIcrememnt = (bool)npModel.data["noIcrememnt"];
			do {
				NextTurnLocal(noIcrememnt);
				steps++;
			} while (newCurrPlayer != currentPlayerIndex && steps < maxSteps);
		} else {
			do {
				NextTurnLocal();
				steps++;
			} while (newCurrPlayer != currentPlayerIndex && steps < maxSteps);
		}
	}
	
	public void NextTurnLocal (bool noIcrememnt = false, bool skipWWW = false) {
        // Same turn change as the local NextTurn, but without the main player's HP check or the
        // null guards. It needs a non-empty list, a non-null current player and mainPlayer set, or
        // the lines below throw.
        if (GameManager.instance == null || GameManager.instance.wined || GameManager.instance.loose) {
            return;
        }
		
		turnStarted = false;
		
		MapManager.instance.removeTileHighlights();
		

		if (GetCurrPlayer() != null) {
			GetCurrPlayer().TurnEnd();
		}

		if (!noIcrememnt) {
			if (currentPlayerIndex + 1 < players.Count) {
				currentPlayerIndex++;

				if (GetCurrPlayer() == null) {
					NextTurnLocal();
					return;
				}
			} else {
				currentPlayerIndex = 0;
			}
			
		} else	{
			if ((GetCurrPlayer() == null || currentPlayerIndex >= players.Count) && currentPlayerIndex > 0) {
				currentPlayerIndex = 0;
			}
		}

		MainContextView.DispatchStrangeEvent(EventGlobal.E_NextTurn);

		GetCurrPlayer().actionPoints = GetCurrPlayer().resultParams.actionPointsMax;

		// Hands NavMesh roles over: the previous player's agent goes off and its obstacle on, and
		// the new player's obstacle goes off before the coroutine enables its agent. The
		// NavMeshObs child is checked before each use.
		if (latePlayer != null && latePlayer != GetCurrPlayer() && latePlayer.GetComponent<NavMeshAgent>() != null) {
			latePlayer.GetComponent<NavMeshAgent>().enabled = false;
			if (latePlayer.transform.FindChild("NavMeshObs") != null && latePlayer.transform.FindChild("NavMeshObs").GetComponent<NavMeshObstacle>() != null) {
				latePlayer.transform.FindChild("NavMeshObs").GetComponent<NavMeshObstacle>().enabled = true;
			}
		}

		if (GetCurrPlayer().GetComponent<NavMeshAgent>() != null) {
			if (GetCurrPlayer().transform.FindChild("NavMeshObs") != null && GetCurrPlayer().transform.FindChild("NavMeshObs").GetComponent<NavMeshObstacle>() != null) {
				GetCurrPlayer().transform.FindChild("NavMeshObs").GetComponent<NavMeshObstacle>().enabled = false;
			}
			CoroutineExecutor.instance.Execute(lateNavMeshAgentEnable());
		} else {
			GetCurrPlayer().TurnStart();
		}

		// The round count rises each time the turn comes back to the main player.
		if (GetCurrPlayer() == mainPlayer.GetComponent<Player>()) {
			TurnNumber ++;
		}
		latePlayer = GetCurrPlayer().gameObject;
	}

	public void SetTurnStart (bool state) {
		turnStarted = state;
	}

	public bool GetTurnStarted () {
		return turnStarted;
	}

	public void SetMainPlayer (GameObject mainPlayerGO) {
		mainPlayer = mainPlayerGO;
	}

	public GameObject GetMainPlayer () {
		return mainPlayer;
	}
}
