/*
 * Moves a turret to a tile with its NavMeshAgent. The constructor plans a tile path and prices it.
 * Enter frees the start tiles, builds a navmesh path and starts a TurretTurning toward its first
 * waypoint. Update opens doors on the way, waits for the turn and the door, drives the agent while
 * tracking the room the player is in, then claims the destination tile and closes the doors again.
 * AI players end by turning toward their best target, and Exit closes the door on the start tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


[Serializable]
public class TurretMove : Action
{
	
    public Tile _moveToTile;
    public Tile _moveFromTile;
	List<Vector3> path = new List<Vector3>();

	List<Tile> tilePath;
	TurretTurning turn;
	UserPlayer userPlayerDrone; //Temporaly

	List<Tile> navPathTiled;
	Tile moveStartPos;

	private GameRoom roomFrom = null;
	private GameRoom roomTo = null;

    public TurretMove(Player _player, Tile moveToTile, float rotateSpeed = 0, float moveSpeed = 0) : base(_player)
    {
		// With no path the player's action points are zeroed and an empty list is used, so Enter,
		// Update and Exit return at once.
		tilePath = MapManager.instance.getPath(_player, moveToTile, true);
		if (tilePath == null) {
			Log.Error("Move can't make path. OriginalTile: " + _player.onTile.indexList + "; moveToTile: " + moveToTile.indexList);
			_player.actionPoints = 0;
			tilePath = new List<Tile>();
		}

        // One action point per tile on the planned path.
        actionPoints = tilePath.Count;

		_moveToTile = moveToTile;
        _moveFromTile = _player.onTile;

        name = "Turret Move action";
		
		_rotateSpeed = rotateSpeed;
		_moveSpeed = moveSpeed;
    }

	float _rotateSpeed;
	float _moveSpeed;

    public override void Enter()
    {
  		SFXManager.PlaySFX("Actions_TurretMove", player.transform);
  		
        // The sound plays even with no path, but started is then never set.
        if(tilePath.Count == 0)
        {
            return;
        }

		roomFrom = player.room;

        MapManager.instance.removeTileHighlights();
        MapManager.instance.tileCursor.Hide();

        moveStartPos = player.onTile;

        started = true;

        // The start tiles are released here; the destination is only taken in Update after the
        // move ends.
        player.FreeTiles();

        try
        {
			if(player.GetComponent<AIPlayer>() != null)
			{
				MapManager.instance.HideLine();
			}
			foreach (Tile tile in tilePath)
			{
				path.Add(tile.transform.position);
			}
        }
        catch (System.InvalidOperationException)
        {
            Log.Write("destination invalid");
            Debug.Break();
        }

        NavMeshPath navMeshPath = new NavMeshPath();
		NavMeshHit hitRandomMovePos;
		hitRandomMovePos = new NavMeshHit();
		NavMeshHit hitRandomMovePos2;
		hitRandomMovePos2 = new NavMeshHit();

		// Both ends are snapped to the navmesh within navMeshAproximateDistance; if either fails,
		// turn and navPathTiled stay null and Update falls back to tilePath with no turn first.
		if (NavMesh.SamplePosition(player.transform.position, out hitRandomMovePos, MapManager.instance.navMeshAproximateDistance, NavMesh.AllAreas)
			&& NavMesh.SamplePosition(_moveToTile.transform.position, out hitRandomMovePos2, MapManager.instance.navMeshAproximateDistance, NavMesh.AllAreas))
		{
			if (hitRandomMovePos.position.sqrMagnitude != Mathf.Infinity)
			{
				if (hitRandomMovePos2.position.sqrMagnitude != Mathf.Infinity
					&& NavMesh.CalculatePath(hitRandomMovePos.position, hitRandomMovePos2.position, NavMesh.AllAreas, navMeshPath))
				{
					navPathTiled = MapManager.instance.NavMeshPathToTilePath(navMeshPath, false);

					// Adding the start and end tiles lets the door passes in Update reach doors on
					// them too.
					if (!navPathTiled.Contains (_moveToTile))
						navPathTiled.Add (_moveToTile);

					if (!navPathTiled.Contains (_moveFromTile))
						navPathTiled.Add (_moveFromTile);

					// corners[1] is the first waypoint after the start point, so the turret faces
					// its first leg before moving.
					turn = new TurretTurning (player, navMeshPath.corners[1], _rotateSpeed);
				}
			}
		}

		if (turn != null) {
			CoroutineExecutor.instance.Execute (turn.perform ());
		}
    }

    public override IEnumerator Update()
    {
        if(tilePath.Count == 0)
        {
            yield break;
        }
        if (GameManager.pause) //CODE PAUSE
			yield return new WaitForEndOfFrame();

		DoorBehaviour doorToWait = null;
		if(navPathTiled == null) {
			navPathTiled = tilePath;
		}
		// Open() is run for each path tile whose door is in the opened state, other than the
		// current tile's door; only the last such door is waited on below.
		foreach (Tile tmpTile in navPathTiled)
		{
			if (tmpTile.door != null && tmpTile.door.GetComponent<DoorBehaviour>().state == DoorStatus.opened)
			{
				if (player.onTile.door == null || player.onTile.door != tmpTile.door)
				{
					CoroutineExecutor.instance.Execute(tmpTile.door.GetComponent<DoorBehaviour>().Open());
					doorToWait = tmpTile.door.GetComponent<DoorBehaviour>();
				}
			}
		}

		while (turn != null && !turn.finished)
			yield return new WaitForSeconds(0.1f);

		if(doorToWait != null)
		{
			Log.Warning("We need to wait door. Please, be calm! For "+player.name);
			while (!doorToWait.animationFinished)
				yield return new WaitForSeconds(0.1f);
			Log.Warning("Door animation ended! For "+player.name);
		}

		//Start Move

		MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFollowStart, player.transform);
		player.animator.SetFloat ("Speed", 1f);
		player.animator.SetFloat ("TurnSpeed", 2f);

		NavMeshAgent playerAgent = player.GetComponent<NavMeshAgent>();
		if (playerAgent != null && playerAgent.isActiveAndEnabled)
		{
			// The agent heads straight for the last tile's position; the tiles in between are not
			// used as waypoints.
			playerAgent.SetDestination(path[path.Count - 1]);
			// The half-second delay lets the agent get a path and speed, since the loop below ends
			// once velocity is zero or the path is gone.
			yield return new WaitForSeconds(0.5f);

			while (playerAgent.remainingDistance > 0.3f && playerAgent.hasPath && playerAgent.velocity.sqrMagnitude > 0)
			{
				// When the body moves into another room, the player is moved between the two
				// rooms' lists.
				GameRoom currRoom = GameRoom.GetRoomForPoint(player.transform.position);
				if(currRoom != player.room)
				{
					player.room.RemoveFromList(player.gameObject);
					player.room = currRoom;
					currRoom.AddToList(player.gameObject);
				}
				yield return new WaitForEndOfFrame();
			}
		}

		MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFollowEnd);

		player.animator.SetFloat("Speed", 0);
		player.animator.SetFloat("TurnSpeed", 0);

		// onTile becomes the destination even if the agent stopped short of it.
		player.onTile = _moveToTile;
		player.TakeOverTiles();

		MapManager.instance.HideLine();

		foreach (Tile tmpTile in navPathTiled) {
			if (tmpTile.door != null && tmpTile.door.GetComponent<DoorBehaviour> ().state == DoorStatus.opened) {
				// Every such door is closed except one on the destination tile.
				if (_moveToTile.door == null || _moveToTile.door != tmpTile.door) {
					CoroutineExecutor.instance.Execute (tmpTile.door.GetComponent<DoorBehaviour> ().Close ());	
					doorToWait = tmpTile.door.GetComponent<DoorBehaviour> ();
				}
			}
		}

		if (doorToWait != null) {
			yield return new WaitForSeconds (0.3f);
			while (!doorToWait.animationFinished)
				yield return new WaitForSeconds (0.1f);
		}
		//End move

		//Start rotate to enemy

		if (player.GetComponent<AIPlayer> () == null || player.GetComponent<AIPlayer> ().GetBestTarget () == null) {
			yield break;
		}
		// Only AI players with a best target end by turning toward it; the others stop after the
		// move.
		turn = new TurretTurning (player, player.GetComponent<AIPlayer> ().GetBestTarget ().transform.position, _rotateSpeed);

		CoroutineExecutor.instance.Execute (turn.perform ());

		while (!turn.finished)
			yield return new WaitForSeconds (0.1f);
    }

    public override void Exit()
    {
   	 if(tilePath.Count == 0)
            return;
		
        // Closes the door on the tile the move started from.
        if(moveStartPos.door != null)
        {
            CoroutineExecutor.instance.Execute(moveStartPos.door.GetComponent<DoorBehaviour>().Close());
        }
    }

	public override void EarlyCompletion()
	{
		Log.Write("MOVE EARLY COMPILATION!!!");
		earlyCompletion = true;
	}
}
