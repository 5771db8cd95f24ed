/*
 * Runs turn order on one machine by keeping an ordered list of Player objects and an index that
 * NextTurn moves, ending one player's turn and starting the next. Init must run first: it clears
 * all state and starts the per-frame TurnUpdate loop, which drives the current player once
 * SetTurnStart(true) is called. NextTurn hands NavMesh agent and obstacle roles from the previous
 * player to the new one, and a coroutine starts the new turn only after placement and door
 * animations settle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TurnManagerLocal : ITurnManager {
	private int currentPlayerIndex = 0;
	private int TurnNumber = 0;
	private List<Player> players = new List<Player>();
	private GameObject mainPlayer;
	private GameObject latePlayer;
	private Player tempCurrPlayer = null;

	private bool turnStarted = false;
	private bool isTurnUpdate = false;

	public TurnManagerLocal () {
	}

	public void Init () {
		isTurnUpdate = false;
		players.Clear();
		currentPlayerIndex = 0;
		TurnNumber = 0;
		mainPlayer = null;
		latePlayer = null;
		tempCurrPlayer = null;
		turnStarted = false;
		CoroutineExecutor.instance.StopExecution(TurnUpdate());
		CoroutineExecutor.instance.StopAllExecution();
		// isTurnUpdate was cleared above, so this always restarts TurnUpdate after the executor's
		// coroutines are stopped.
		if (!isTurnUpdate) {
			CoroutineExecutor.instance.Execute(TurnUpdate());
		}
	}

	public void AddPlayerNetworking (List<Player> playerslist) {

	}

	public List<Player> GetPlayersList () {
		return players;
	}

	public int GetTurnNumber () {
		return TurnNumber;
	}

	/// <summary>
	/// Picks the scene Player with the lowest NetworkingPlayerNumber; the first found wins ties,
	/// and null comes back if no Player has a number below the starting value.
	/// </summary>
	public Player GetMainPlayerPVP () {
		Player mainPlayer = null;
		int number = 99999999;
		Player[] playersInScene = UnityEngine.Object.FindObjectsOfType<Player>() as Player[];
		for(int i=0; i<playersInScene.Length; i++) {
			if(playersInScene[i] != null) {
				if(playersInScene[i].NetworkingPlayerNumber < number) {
					mainPlayer = playersInScene[i];
					number = playersInScene[i].NetworkingPlayerNumber;
				}
			}
		}
		return mainPlayer;
	}

	public Player GetCurrPlayer () {
		if (tempCurrPlayer != null) {
			return tempCurrPlayer;
		}

		// An index past the end, or -1 from RemovePlayer when the saved player is gone, falls back
		// to the first player, or to null for an empty list. For example, index 3 with two players
		// returns players[0].
		try {
			return players[currentPlayerIndex];
		} catch (ArgumentOutOfRangeException) {
			foreach (Player pl in players) {
				return pl;
			}
			return null;
		}
	}

	public Player GetLatePlayer () {
		try {
			int _iIndex = 0;
			// Steps back one place and wraps: with three players and index 0 this returns
			// players[2]. An empty list gives index -1, which throws and yields null.
			if (currentPlayerIndex - 1 < 0) {
				_iIndex = players.Count - 1;
			} else {
				_iIndex = currentPlayerIndex - 1;
			}
			return players[_iIndex];
		} catch(ArgumentOutOfRangeException) {
			return null;
		}
	}

	public Player GetNextTurnPlayer () {
		// Wraps to the first player; with no guard here, an empty list throws.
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
			// If afterPlayer is absent, IndexOf gives -1 and the player goes in at the front.
			// currentPlayerIndex is not shifted, so inserting at or before it changes whom
			// GetCurrPlayer returns.
			players.Insert(players.IndexOf(afterPlayer) + 1, currPlayer);
		}
	}

	public void RemovePlayer (Player removePlayer) {

		Player _player = mainPlayer != null ? mainPlayer.GetComponent<Player>() : null;
		// Nothing is removed once the main player has died.
		if (_player != null && _player.resultParams.HP <= 0) {
			return;
		}

		bool _removedPlayerWasCurr = false;

		Player currPlayer = GetCurrPlayer();
		if (removePlayer == GetCurrPlayer()) {
			_removedPlayerWasCurr = true;
		}

		if (players.Contains(removePlayer)) {
			players.Remove(removePlayer);
		}

		// If the removed player was current, NextTurn(true) keeps the index, which now points at
		// the following player: with A, B, C and B current, removing B leaves index 1 on C.
		// Otherwise the saved player is looked up again, so removing A moves the index from 1 to 0
		// and B stays current.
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
				Log.Write("Curr player: " + (GetCurrPlayer() != null ? GetCurrPlayer().name : "null"));
			}
			// The current player is updated each frame only between SetTurnStart(true) and the
			// next NextTurn, which clears turnStarted.
			if (GetCurrPlayer() != null && turnStarted) {
				GetCurrPlayer().TurnUpdate();
			}
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator lateNavMeshAgentEnable() {

		if (GetCurrPlayer() == null) {
			yield break;
		}

		// Waits until the player is within 0.3 units of the NavMesh, for about two seconds of
		// frame time at most; the agent is enabled either way.
		float _leftTime = 2.0f;
		NavMeshHit hit;
		while (GetCurrPlayer() != null && _leftTime > 0.0f && !NavMesh.SamplePosition(GetCurrPlayer().transform.position, out hit, 0.3f, NavMesh.AllAreas)) {
			Log.Write("Something");
			yield return new WaitForEndOfFrame();
			_leftTime -= Time.deltaTime;
		}
		if (GetCurrPlayer() != null) {
			GetCurrPlayer().GetComponent<NavMeshAgent>().enabled = true;

			bool allDoorsAnimEnded = false;
			List<DoorBehaviour> doors = new List<DoorBehaviour>(UnityEngine.Object.FindObjectsOfType<DoorBehaviour>());
			// Each pass waits one frame per door checked plus one more, and starts over whenever
			// an unfinished door is found.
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

			GetCurrPlayer().TurnStart();
		}
	}
	
	public void NextTurn (bool noIcrememnt = false, bool skipWWW = false) {
		Log.Write("TurnManagerLocal. NextTurn()");
        if (GameManager.instance == null || GameManager.instance.wined || GameManager.instance.loose) {
            return;
        }
		
		turnStarted = false;
		
		MapManager.instance.removeTileHighlights();
		
		Player _player = mainPlayer != null ? mainPlayer.GetComponent<Player>() : null;
		// Turns move only while the main player is set and alive, but the round count and
		// latePlayer below still update otherwise.
		if (_player != null && _player.resultParams.HP > 0) {

			if (GetCurrPlayer() != null) {
				GetCurrPlayer().TurnEnd();
			}

			if (!noIcrememnt) {
				if (currentPlayerIndex + 1 < players.Count) {
					currentPlayerIndex++;

					// A null entry, such as a destroyed player, is skipped by calling NextTurn
					// again, which advances once more.
					if (GetCurrPlayer() == null) {
						NextTurn();
						return;
					}
				} else {
					currentPlayerIndex = 0;
				}

			} else	{
				// Without an increment the index stays, unless it points past the end or at a null
				// entry, in which case the first player takes the turn.
				if ((GetCurrPlayer() == null || currentPlayerIndex >= players.Count) && currentPlayerIndex > 0) {
					currentPlayerIndex = 0;
				}
			}

			MainContextView.DispatchStrangeEvent(EventGlobal.E_NextTurn);

			if (GetCurrPlayer() == null) {
				return;
			}

			GetCurrPlayer().actionPoints = GetCurrPlayer().resultParams.actionPointsMax;

			// The previous player stops acting as an agent and blocks others as an obstacle. The
			// new player's obstacle is turned off, and lateNavMeshAgentEnable enables its agent
			// and then calls TurnStart.
			if (latePlayer != null && latePlayer != GetCurrPlayer() && latePlayer.GetComponent<NavMeshAgent>() != null) {
				latePlayer.GetComponent<NavMeshAgent>().enabled = false;
				latePlayer.transform.FindChild("NavMeshObs").GetComponent<NavMeshObstacle>().enabled = true;
			}

			if (GetCurrPlayer().GetComponent<NavMeshAgent>() != null) {
				GetCurrPlayer().transform.FindChild("NavMeshObs").GetComponent<NavMeshObstacle>().enabled = false;
				CoroutineExecutor.instance.Execute(lateNavMeshAgentEnable());
			} else {
				GetCurrPlayer().TurnStart();
			}
			
		}
		// The round count rises when the turn reaches the main player, or, when networking, the
		// player with the lowest networking number.
		if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking) {
			if (GetCurrPlayer() == GetMainPlayerPVP()) {
				TurnNumber ++;
				Log.Write("Incemeted turn number", "size=15", "color=blue");
			}
		} else {
			if (mainPlayer != null && GetCurrPlayer() == mainPlayer.GetComponent<Player>()) {
				TurnNumber ++;
			}
		}
		if (GetCurrPlayer() != null) {
			latePlayer = GetCurrPlayer().gameObject;
		}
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

	public static void TimerStart() {
	}
	public static void TimerStop() {
	}
}
