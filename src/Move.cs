/*
 * Moves one character along a tile route as a queued action. The constructor plans the tile path
 * and sets the action-point cost. Enter turns the path into world positions, asks the navmesh for
 * a matching route, starts a facing turn toward its first bend and prepares cover at the route's
 * end. Update runs as a coroutine: it opens doors on the route, waits for the turn and the doors,
 * and drives the NavMeshAgent. It then either stops early on a nearby valid tile or settles on the
 * destination, closes doors, takes cover and turns toward an enemy. Update reads path,
 * navPathTiled, turn and shelterAction as Enter left them, and it polls the earlyCompletion flag
 * that EarlyCompletion sets.
 */
using CameraTBS;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Move : Action
{
	/// <summary>
	/// Destination tile. Other Move actions in the same actions buffer read this field so that a
	/// networked move can be planned from where an earlier queued move ends.
	/// </summary>
	public Tile _moveToTile;
	/// <summary>
	/// Player's tile when the action is constructed, not when it enters. Enter puts it at the front
	/// of navPathTiled if the navmesh tiles lack it.
	/// </summary>
	public Tile _moveFromTile;
	private bool _ignoreTurnToEnemy;
	
	/// <summary>
	/// SetConfigSpeed compares a squared distance with WalkDistance squared, which is 9. A
	/// destination 4 units away gives 16 &gt; 9, so the character runs; one 2 units away gives 4 ≤
	/// 9, so it walks.
	/// </summary>
	public const float WalkDistance = 3;
	private const float DISTANCE_SHELTER = 0.5f;
	private const float NAVMESH_ACCELERATION_RUN = 500; // The maximum rate of acceleration towards desired speed
	/// <summary>
	/// Equal to the run value, so SetConfigSpeed's walk and run branches differ only in agent speed
	/// and the Run animator value.
	/// </summary>
	private const float NAVMESH_ACCELERATION_WALK = 500; // The maximum rate of acceleration towards desired speed

	private float moveSpeed = 0;

	/// <summary>
	/// World positions of tilePath's tiles in order, filled by Enter. Update uses only the last
	/// entry, as the agent destination and as the final snap position.
	/// </summary>
	List<Vector3> path = new List<Vector3>();
    float rotateSpeed;
    float runSpeed;

    bool turnToEnemy;
    Transform enemyTurn;

    /// <summary>
    /// Set by Update when the third-person camera is started. Exit then skips the follow-end event,
    /// and Update sends the third-person end event instead.
    /// </summary>
    bool cameraThirdPerson;

    bool mainPlayer = false;
    /// <summary>
    /// Guards the camera setup in Update so that it runs once per action.
    /// </summary>
    bool turningBool;
    bool lookAt;
    bool animationTurning;
    
    /// <summary>
    /// Tile route from the constructor, or an empty list when planning fails. Its Count is the
    /// action's cost, and an empty list makes Enter, Update and Exit return early.
    /// </summary>
    private List<Tile> tilePath;

	/// <summary>
	/// First holds the turn toward the first navmesh corner, started in Enter and awaited in
	/// Update. It is later replaced by the enemy-facing turn that is queued on the actions manager.
	/// </summary>
	Turninng turn;
	
	/// <summary>
	/// CameraStart dispatches the Aim model for enemy moves. The constructor wires the finish
	/// callbacks that chain the other three models.
	/// </summary>
	UITutorialModel modeTutorialAim = new UITutorialModel("TutorialAim", 6);
	UITutorialModel modeTutorialHealing = new UITutorialModel("TutorialHealing", 7);
	UITutorialModel modeTutorialTerminal = new UITutorialModel("TutorialTerminal", 8);
	UITutorialModel modelTutorialParallelWorld = new UITutorialModel("TutorialParallelWorld", 9);
	
	/// <summary>
	/// Viewport bounds, 0 to 1 across the screen. A point at viewport x 0.97 exceeds 0.95, so
	/// PositionNotVisibleOnScreen counts it as off-screen.
	/// </summary>
	private Vector2 constrainScreenX = new Vector2 (0.05f, 0.95f);
	private Vector2 constrainScreenY = new Vector2(0.05f, 0.95f);

	private UserPlayer userPlayerDrone;

	/// <summary>
	/// Tiles read back from the navmesh route in Enter. The field stays null when navmesh sampling
	/// or path calculation fails, and Update then falls back to tilePath. Its last tile decides
	/// cover and walk or run.
	/// </summary>
	List<Tile> navPathTiled;
	
	/// <summary>
	/// Player's tile at Enter. Exit closes the door on this tile, if it has one.
	/// </summary>
	Tile moveStartPos;
	
	/// <summary>
	/// Run by Exit only when tilePath is not empty.
	/// </summary>
	System.Action useMethodAtTheEndOfMove;
	
	/// <summary>
	/// Room the player was in at Enter. The early-stop branch removes the player from this room's
	/// list.
	/// </summary>
	GameRoom roomFrom;
	GameRoom roomTo;
	
	/// <summary>
	/// Built in Enter when the route's last tile offers defensive cover. Update runs it only after
	/// the walk loop ends without an early stop.
	/// </summary>
	ShelterAction shelterAction;
	ShieldInfo shieldInfo;

	bool ignoreShelter;
	
	public Move(Player _player, Tile moveToTile, System.Action useMethodAtTheEndOfMove = null, bool ignoreTurnToEnemy = false, bool ignoreShelter = false) : base(_player)
	{
		// In networking mode, the route starts from a queued move's destination instead of the
		// player's tile.
		Tile fromTile = null;
		if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
		{
			// Each Move in the buffer whose destination differs from this one overwrites fromTile,
			// so the last such entry wins. Moves queued to tiles 12 and 30, followed by a new move
			// to 45, make tile 30 the start.
			for (int i = 0; i < _player.actionsManager.actionsBuffer.Count; i++)
			{
				var action = _player.actionsManager.actionsBuffer[i] as Move;
				if (action != null && action._moveToTile != null && action._moveToTile.indexList != moveToTile.indexList)
				{
					fromTile = action._moveToTile;
				}
			}
		}
		
		if (fromTile != null)
		{
			tilePath = TilePathFinder.FindPath(fromTile, moveToTile);
			Log.Write("we received going to moveToTile, and we do this from:" + fromTile.indexList, "color=yellow", "size=20");
		}
		else
		{
			tilePath = MapManager.instance.getPath(_player, moveToTile, true);
			Log.Write("we received going to moveToTile, and we do this from:" + (_player.onTile.indexList), "color=yellow", "size=20");
		} 
		
		
		// Failed planning zeroes the player's action points and leaves an empty route, so this
		// action costs 0 and does nothing.
		if (tilePath == null)
		{
			Log.Write("Move can't make path. OriginalTile: "+_player.onTile.indexList+"; moveToTile: "+moveToTile.indexList);
			_player.actionPoints = 0;
			tilePath = new List<Tile>();
		}
		
		
		// One point per tile in the route, so a 5-tile route costs 5.
		actionPoints = tilePath.Count;
		_moveToTile = moveToTile;
		// Set to the player's current tile even when the route was planned from a queued move's
		// destination.
		_moveFromTile = _player.onTile;
		_ignoreTurnToEnemy = ignoreTurnToEnemy;
		userPlayerDrone = player as UserPlayer;
		name = "Move action";

        this.useMethodAtTheEndOfMove = useMethodAtTheEndOfMove;

        this.ignoreShelter = ignoreShelter;

		this.modeTutorialTerminal.blockControll = true;
		this.modeTutorialTerminal.destroyCanvas = false;
		// The finish callbacks chain the tutorials: Aim dispatches Healing, Healing dispatches
		// Terminal, and Terminal dispatches ParallelWorld. Each step runs only while a GameManager
		// exists and the game is not won.
		this.modeTutorialTerminal.finishCallback = () => {
			if (GameManager.instance != null && !GameManager.instance.wined) {
				MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialParallelWorld, modelTutorialParallelWorld);
			}
		};
		this.modeTutorialHealing.finishCallback = () => {
			if (GameManager.instance != null && !GameManager.instance.wined) {
				MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialTerminal, modeTutorialTerminal);
			}
		};
		this.modeTutorialAim.finishCallback = () => {
			if (GameManager.instance != null && !GameManager.instance.wined) {
				MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialHealing, modeTutorialHealing);
			}
		};
		
    }

	public override void Enter()
	{
		// Ends aiming before moving, both through the IK event and the Aim animator flag.
		MainContextView.DispatchStrangeEvent(EventGlobal.E_PlayerIkAimEnd, player);
		player.animator.SetBool("Aim", false);
		
		player.actionsManager.currentActionStatus = "Enter start";
		
		if (tilePath.Count == 0)
		{
			return;
		}

		// Captured before any movement, so an early stop can remove the player from the room it
		// started in.
		roomFrom = player.room;

		MapManager.instance.removeTileHighlights();
        MapManager.instance.tileCursor.Hide();
        moveStartPos = player.onTile;
        
        started = true;
        // Releases the occupied tiles before walking. A normal finish calls TakeOverTiles later;
        // an early stop marks the new tile occupied directly.
        player.FreeTiles();
			
		// An InvalidOperationException while reading the tiles is logged and pauses the editor via
		// Debug.Break, and path keeps the positions added before it.
		try
		{
			if (player.gameObject.GetComponent<AIPlayer>() != null)
			{
				MapManager.instance.HideLine();
			}
			
			foreach (var tile in tilePath)
			{
				path.Add(tile.transform.position);
			}
		}
		catch (System.InvalidOperationException)
		{
			Log.Write("destination invalid");
			Debug.Break();
		}

		// This navmesh route only chooses the facing turn and the cover tile. If either end fails
		// to sample within navMeshAproximateDistance, or the route is incomplete, turn and
		// navPathTiled stay null.
		NavMeshPath navPath = new NavMeshPath();
		NavMeshHit startNavPoint = new NavMeshHit();
		NavMeshHit finishNavPoint = new NavMeshHit();
		
		player.actionsManager.currentActionStatus = "Enter before NavMesh.CalculatePath for turn";
		if (NavMesh.SamplePosition(player.transform.position, out startNavPoint, MapManager.instance.navMeshAproximateDistance, NavMesh.AllAreas) &&
			NavMesh.SamplePosition(_moveToTile.transform.position, out finishNavPoint, MapManager.instance.navMeshAproximateDistance, NavMesh.AllAreas)) {
			
			if (startNavPoint.position.sqrMagnitude != Mathf.Infinity) {
				
				if (finishNavPoint.position.sqrMagnitude != Mathf.Infinity){
					if (NavMesh.CalculatePath(startNavPoint.position, 
					                          finishNavPoint.position, 
					                          NavMesh.AllAreas, 
					                          navPath) && 
						navPath.status == NavMeshPathStatus.PathComplete)
					{
						// The tile list read back from the navmesh route gets the destination and
						// start tiles added when absent, the start at the front. The last entry is
						// then either the navmesh result's own last tile or the destination, and
						// that tile is the one checked for cover and walk or run distance.
						navPathTiled = MapManager.instance.NavMeshPathToTilePath(navPath, false);
                        
						if (!navPathTiled.Contains(_moveToTile))
						{
                            navPathTiled.Add(_moveToTile);
						}
						
						if (!navPathTiled.Contains(_moveFromTile))
						{
                            navPathTiled.Insert(0, _moveFromTile);
						}

						// The character faces corners[1], the first corner after the start; with
						// one corner it faces that corner. For corners [start, bend, end] it turns
						// toward the bend. Summoned AI, with a non-null summon_name, passes extra
						// turn arguments, and an armed character passes its weapon's animation
						// sub-machine and 0.5.
						if (player.playerInventory.currentWeapon == null)
						{
							if (navPath.corners.Length > 1)
							{
								if (player.thisAI != null && player.thisAI.summon_name != null)
								{
									turn = new Turninng(player, navPath.corners[1], String.Empty, 6, true);
								}
								else
								{
									turn = new Turninng(player, navPath.corners[1]);
								}
							}else
							{
								if (player.thisAI != null && player.thisAI.summon_name != null)
								{
									turn = new Turninng(player, navPath.corners[navPath.corners.Length - 1], String.Empty, 6, true);
								}
								else
								{
									turn = new Turninng(player, navPath.corners[navPath.corners.Length - 1]);
								}
							}
						}
						else
						{
							if (navPath.corners.Length > 1)
							{
								turn = new Turninng(player,
								                    navPath.corners[1],
								                    player.playerInventory.currentWeapon.AnimationSubMachine,0.5f, false);
							}else
							{
								turn = new Turninng(player,
								                    navPath.corners[navPath.corners.Length - 1],
								                    player.playerInventory.currentWeapon.AnimationSubMachine, 0.5f, false);
							}
						}


                    }
				}
			}
		}

        // Cover comes from the route's last tile. With ignoreShelter set or no defense on that
        // tile, shelterAction stays null. StandingShield chooses between a standing and a
        // crouching action.
        if (navPathTiled != null && navPathTiled[navPathTiled.Count - 1] != null) {

            ShieldInfo shieldInfoTemp = Shield.GetInfo(navPathTiled[navPathTiled.Count - 1].transform);

            if (shieldInfoTemp.defense && !ignoreShelter) {

                if (shieldInfoTemp.StandingShield()) {

                    shelterAction = new StandingShelterAction(player, shieldInfoTemp);
                }
                else {

                    shelterAction = new CrouchShelterAction(player, shieldInfoTemp);
                }
            }
        }

        // The turn runs as its own coroutine so that Enter returns at once. Update polls
        // turn.finished before moving.
        if (turn != null) {
									
			CoroutineExecutor.instance.Execute (turn.perform ());
		}
		
		player.actionsManager.currentActionStatus = "End of Enter";
	}

	public override IEnumerator Update()
	{
		DoorBehaviour _door = null;
		bool _openedDoor = false;
		
		player.actionsManager.currentActionStatus = "Update start";
		
		if(tilePath.Count == 0)
		{
			yield break;
		}
		
		// A pause delays by a single frame only; it does not wait for the pause to end.
		if(GameManager.pause)
		{
			yield return new WaitForEndOfFrame();
		}
		
		DoorBehaviour doorToWait = null;

		if (navPathTiled == null) {
			navPathTiled = tilePath;
		}

		player.actionsManager.currentActionStatus = "Update. Before open doors";
        // Door tiles whose DoorBehaviour reports opened get Open() started, except the door on the
        // player's own tile. The last door closer than 3 units (squared distance under 9), or
        // marked alwaysWaitForDoor, becomes doorToWait. A door 2.5 units away gives 6.25 < 9, so
        // Update waits for it. _door keeps the last such door for WaitForTurnPassing.
        foreach(Tile tmpTile in navPathTiled)
		{
			if (tmpTile.door != null && tmpTile.door.GetComponent<DoorBehaviour>().state == DoorStatus.opened)
			{
				if (player.onTile.door != null && player.onTile.door == tmpTile.door) { continue; }
				CoroutineExecutor.instance.Execute(tmpTile.door.GetComponent<DoorBehaviour>().Open());
				_door = tmpTile.door.GetComponent<DoorBehaviour>();
				_openedDoor = true;
				if ((player.transform.position - tmpTile.transform.position).sqrMagnitude < 9 || tmpTile.door.GetComponent<DoorBehaviour>().alwaysWaitForDoor)
				{
					doorToWait = tmpTile.door.GetComponent<DoorBehaviour>();
				}
			}
        }
		
		player.actionsManager.currentActionStatus = "Update. Before wait for turn";
		// Waits, polling every 0.1 s, for the facing turn started in Enter.
		if (turn != null) {

			while (!turn.finished) {

				yield return new WaitForSeconds (.1f);
			}
		}
        
		player.actionsManager.currentActionStatus = "Update. After wait for turn. Before wait for doors.";
		if(doorToWait != null)
		{

            while (!doorToWait.animationFinished) {

				yield return new WaitForSeconds (.1f);
			}
		}

		player.actionsManager.currentActionStatus = "Update. After wait for doors. Camera action.";
		if (!turningBool) {

            turningBool = true;
			if(player.GetComponent<UserPlayer>() != null)
			{
				mainPlayer = true;

				// The third-person camera is considered only for a user player whose route length
				// equals LateMovementRange, which must be at least 6, with no cover at the end and
				// the TutorialPlayGame preference at 1.
				if (tilePath.Count == player.resultParams.LateMovementRange &&
					player.resultParams.LateMovementRange >= 6 && shelterAction == null && PlayerPrefs.GetInt ("TutorialPlayGame", 0) == 1) {

					Vector3 direction = _moveToTile.transform.position - player.transform.position;
					// Signed yaw difference in −180..180 between the camera focus and the
					// direction to the destination. A focus yaw of 350 and a direction yaw of 10
					// give 20, which must fall inside RangeAngleThirdPersonEvent.
					float angleFocus = Mathf.DeltaAngle(Quaternion.LookRotation (CameraManager.instance.focus.forward).eulerAngles.y, Quaternion.LookRotation (direction).eulerAngles.y);

					if (angleFocus >= CameraManager.instance.RangeAngleThirdPersonEvent.x &&
						angleFocus <= CameraManager.instance.RangeAngleThirdPersonEvent.y) {

						NavMeshPath navPath = new NavMeshPath();
						NavMeshHit startNavPoint = new NavMeshHit();
						NavMeshHit finishNavPoint = new NavMeshHit();
						
						if (NavMesh.SamplePosition(player.transform.position, out startNavPoint, MapManager.instance.navMeshAproximateDistance, NavMesh.AllAreas) &&
							NavMesh.SamplePosition(_moveToTile.transform.position, out finishNavPoint, MapManager.instance.navMeshAproximateDistance, NavMesh.AllAreas)) {

							NavMesh.CalculatePath(startNavPoint.position, finishNavPoint.position, NavMesh.AllAreas, navPath);

							cameraThirdPerson = true;

							// For each interior corner, this measures the angle between the
							// vectors back to the previous corner and on to the next one. Corners
							// (0,0,0), (5,0,0), (5,0,5) give 90, and any value of 90 or more
							// cancels the third-person camera. Only routes with no interior
							// corners, or with every such angle under 90, keep it.
							for (int i = 0; i < navPath.corners.Length; i++) {

								if (i > 0 && i + 1 < navPath.corners.Length) {

									Vector3 late = navPath.corners[i-1] - navPath.corners[i];
									Vector3 next = navPath.corners[i+1] - navPath.corners[i];
									if (Vector3.Angle (late, next) >= 90) {

										cameraThirdPerson = false;
										break;
									}
								}
							}

							if (cameraThirdPerson) {

								CameraThirdPersonStartModel thirdModel = new CameraThirdPersonStartModel(player.pivotThirdCamera);
								MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraThirdPersonStart, thirdModel);
							}
						}
					}
				}

				// Falls back to the follow camera whenever the third-person conditions were not
				// all met.
				if (!cameraThirdPerson) {

                    MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFollowStart, player.transform);
                }
            }
            else {

                MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFollowStart, player.transform);
            }
        }

		player.actionsManager.currentActionStatus = "Update. Wait for TurningAnimatorState.";
		player.actionsManager.currentActionStatus = "Update. After wait for TurningAnimatorState.";
		// Picks walk or run from navPathTiled, which is non-null by now because of the fallback
		// above.
		SetConfigSpeed ();

        // A neutral AI overrides that choice: it walks at a third of moveSpeed with run
        // acceleration. A moveSpeed of 6 gives 2, against 3 for a normal walk.
        if (player.thisAI != null && player.thisAI.currState == AIPlayer.States.Neutral)
        {
            player.animator.SetFloat("Run", 0f);
            player.GetComponent<NavMeshAgent>().acceleration = NAVMESH_ACCELERATION_RUN;
            player.GetComponent<NavMeshAgent>().speed = player.resultParams.moveSpeed / 3;
        }

		NavMeshAgent playerAgent = player.GetComponent<NavMeshAgent> ();
		// Without an active agent, the coroutine ends here. A door opened above is closed later by
		// WaitForTurnPassing.
		if (playerAgent == null || !playerAgent.enabled) {
			
			Log.Write("Move NavMeshAgent == null");
			
			if (_door != null && _openedDoor)
			{
				CoroutineExecutor.instance.Execute (WaitForTurnPassing(_door));
			}
			
			yield break; // if player who try to Move is destroyed
		}

		playerAgent.SetDestination (path[path.Count - 1]);
		// The walk loop below exits when velocity is zero, so this wait gives the agent time to
		// start moving first.
		yield return new WaitForSeconds(.5f);

		// A character that died during the wait closes the awaited door and ends without being set
		// onto the destination tile.
		if (player.resultParams.HP <= 0)
		{
			if (doorToWait != null)
			{
				CoroutineExecutor.instance.Execute(doorToWait.Close());
				yield return new WaitForSeconds(.2f);
				
				player.actionsManager.currentActionStatus = "Update. Before wait for close door after death in movement.";
				
				while (!doorToWait.animationFinished)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			yield break;
		}
		
		player.actionsManager.currentActionStatus = "Update. Before movement while.";
		float _lastDistance = playerAgent.remainingDistance;
		// Walking continues while the agent is active, has a path, is moving, and is more than 0.3
		// units from the end. Any of these failing ends the loop and leads to the normal finish
		// below.
		while (playerAgent != null && playerAgent.isActiveAndEnabled && playerAgent.remainingDistance > .3f &&
		       playerAgent.hasPath && playerAgent.velocity.sqrMagnitude > 0)
		{
			// Nudge the agent aside and rebuild the path when it moves away from the destination
			if (playerAgent.remainingDistance - _lastDistance >= 0.05f * Time.timeScale && playerAgent.remainingDistance != 0 && _lastDistance != 0)
			{
				// At timeScale 1, remaining distance rising from 4.00 to 4.06 (a gain of 0.06 ≥
				// 0.05) shifts the agent 0.1 units to its right and rebuilds the route.
				playerAgent.transform.Translate(playerAgent.transform.right * 0.1f, Space.World);
				playerAgent.ResetPath();
				playerAgent.SetDestination(path[path.Count - 1]);
			}
			_lastDistance = playerAgent.remainingDistance;

			// Keeps room membership in step as the character crosses room bounds during the walk.
			GameRoom currRoom = GameRoom.GetRoomForPoint(player.transform.position);
			if (currRoom != player.room)
			{
				player.room.RemoveFromList(player.gameObject);
				player.room = currRoom;
				currRoom.AddToList(player.gameObject);
			}

			// Set by EarlyCompletion from outside and checked once per frame of the walk.
			if (earlyCompletion)
			{
				Log.Write("EARLY!");
				player.animator.SetFloat("Run", 0f);
				player.animator.SetFloat("Speed", 0f);
				player.animator.SetFloat("Direction", 0.0f);
				
				yield return new WaitForSeconds(.3f);
				
	            MapManager.instance.highlightTilesAt(player.onTile.indexList, 10);

	            Tile newTile = null;
	            // Within 1 unit of the destination (squared distance under 1), the character is
	            // snapped onto it. Otherwise the tile under it is looked up.
	            if ((path[path.Count - 1] - player.transform.position).sqrMagnitude < 1) {

	                Log.Write("Fast early");

	                player.transform.position = path[path.Count - 1];
	                newTile = _moveToTile;
	            }
	            else
	            {
		            Log.Write("Searching for tile");
		            newTile = MapManager.instance.Vector3ToTile(player.transform.position, true);
	            }
	            
	            player.actionsManager.currentActionStatus = "Update. Searching for new point to stop.";

	            // The agent still has its destination during this search, so the character keeps
	            // advancing. The search ends when the tile under it is passable, has constraint
	            // set and lies more than 0.1 ahead along its facing, or when that tile is the
	            // destination.
	            while (newTile == null || newTile.impassible || !newTile.constraint || Vector3.Dot(newTile.transform.position - player.transform.position, player.transform.forward) < .1f)
	            {
		            Log.Write("Searching for tile!!");
		            
		            Log.Write("newTile == null: " + (newTile == null));
		            if (newTile != null)
		            {
			            Log.Write("newTile.impassible: " + newTile.impassible);
			            Log.Write("!newTile.constraint: " + !newTile.constraint);
			            Log.Write("Vector3.Dot(newTile.transform.position - player.transform.position, player.transform.forward): " + Vector3.Dot(newTile.transform.position - player.transform.position, player.transform.forward));
		            }
		            
					yield return new WaitForEndOfFrame();
	                newTile = MapManager.instance.Vector3ToTile(player.transform.position, true);
	                
	                if (newTile == _moveToTile) break;
	            }
	            
	            Log.Write("Tile found: "+newTile.indexList);
	            
	            player.GetComponent<NavMeshAgent>().ResetPath();

	            float time = 0;
	            
	            player.actionsManager.currentActionStatus = "Update. Before waiting for char move to new point.";
				Log.Write("Update. Before waiting for char move to new point.", "size=20", "color=black");
	            // Time grows by deltaTime until 0.9, about 54 frames at 60 fps. Each frame closes
	            // a fraction of the remaining gap equal to time, so the character converges toward
	            // the tile centre.
	            while (time < 0.9f)
	            {
		            time += Time.deltaTime * 1f;
		            player.transform.position = Vector3.Lerp(player.transform.position, newTile.transform.position, time);
		            yield return new WaitForEndOfFrame();
	            }
	            
	            if (!dontReturnOD)
	            {
		            if (player.onTile == newTile) //  Если мы вернулись в ту же клетку, то OD не начитслются
		            {
			            player.actionPoints += actionPoints;
		            }
		            else
		            {
			            // A 6-point move stopped on a tile 2 steps away refunds 6 − 2 = 4. A null
			            // path counts as 0 steps and refunds all 6.
			            var steps = 0;
			            var moveSteps = MapManager.instance.getPath(player, newTile, true);
			            if (moveSteps != null) steps = moveSteps.Count;
			            
			            // Вычитание Od за путь от клетки, где остановили, до позиции, куда пришли
			            player.actionPoints += actionPoints - steps;
		            }
	            }
	            
	            // The stop tile is marked occupied directly, in place of the TakeOverTiles call
	            // used on a normal finish.
	            player.onTile = newTile;
	            newTile.impassible = true;
	            newTile.character = true;

	    		// Closes opened doors on tilePath, except the destination tile's door, and waits
	    		// for the last one to finish.
	    		foreach(Tile tmpTile in tilePath)
	    		{
	    			if (tmpTile.door != null && tmpTile.door.GetComponent<DoorBehaviour>().state == DoorStatus.opened)
	    			{
	    				if (_moveToTile.door != null && _moveToTile.door == tmpTile.door) { continue; }
	    				CoroutineExecutor.instance.Execute(tmpTile.door.GetComponent<DoorBehaviour>().Close());
	    				doorToWait = tmpTile.door.GetComponent<DoorBehaviour>();
	    			}
	            }
	            
	            if (doorToWait != null)
	            {
		            yield return new WaitForSeconds(.3f);
		            
		            player.actionsManager.currentActionStatus = "Update. Before door wait after movement early stop.";
		            
		            while (!doorToWait.animationFinished)
		            {
			            Log.Write("Move Update: Wait for door....");
			            yield return new WaitForSeconds(.1f);
		            }
	            }

	            // Moves the player from the starting room's list into the room containing the stop
	            // tile.
	            roomFrom.RemoveFromList (player.gameObject);
	            var room = GameRoom.GetRoomForPoint (newTile.transform.position);
	            room.AddToList (player.gameObject);
	            player.room = GameRoom.GetRoomForPoint(newTile.transform.position);
	            
	            
	            // Recalculate cover and move range after setting new tile position
	            yield return new WaitForSeconds (.1f);
	            player.RecalculateMoveRange();
	            
	            MapManager.instance.removeTileHighlights();
		        MapManager.instance.highlightTilesAt(player.onTile.indexList, player.resultParams.MovementRange);
	            
	            MapManager.instance.HideLine ();

				Log.Write("End of earlyCompletion");
				yield break;
			}

			yield return new WaitForEndOfFrame();
		}

        // Cover is taken only after a normal finish, and Update waits frame by frame until it
        // completes.
        if (shelterAction != null) {
            CoroutineExecutor.instance.Execute(shelterAction.perform());
            while (!shelterAction.finished) {
                yield return null;
            }
        }

        if (cameraThirdPerson) {

            MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraThirdPersonEnd);
        }
		
		player.animator.SetFloat ("Speed", 0);
		// Reached whenever the walk loop ends without an early stop, for whatever reason, so the
		// destination becomes the player's tile.
		player.onTile = _moveToTile;
		
		// Leave cover and re-take it after movement
		player.TakeOverTiles();
		
		MapManager.instance.HideLine ();

		// Closes opened doors along the route, except the destination's own door. The last one
		// closed is the door that Update waits for.
		foreach(Tile tmpTile in navPathTiled)
		{
			if (tmpTile.door != null && tmpTile.door.GetComponent<DoorBehaviour>().state == DoorStatus.opened)
			{
				if (_moveToTile.door != null && _moveToTile.door == tmpTile.door) { continue; }
				CoroutineExecutor.instance.Execute(tmpTile.door.GetComponent<DoorBehaviour>().Close());
				doorToWait = tmpTile.door.GetComponent<DoorBehaviour>();
			}
        }
			
		if(doorToWait != null)
		{
			yield return new WaitForSeconds(.3f);
			
			player.actionsManager.currentActionStatus = "Update. Wait for regular door close.";
			
			while(!doorToWait.animationFinished)
            {
				yield return new WaitForSeconds(.1f);
			}
        }
        
		// An AI with no best target skips the enemy turn and the final position snap.
		if (player.GetComponent<AIPlayer>() != null && player.GetComponent<AIPlayer>().GetBestTarget() == null) {
			yield break;
		}
		
		turnToEnemy = false;
		enemyTurn = null;
		
		player.actionsManager.currentActionStatus = "Update. Before Turn to enemy.";
		if (!_ignoreTurnToEnemy)
		{
                UserPlayer userPlayer = player.GetComponent<UserPlayer> ();
                if (userPlayer != null) {
                    
                    turnToEnemy = true;
					
					float bestDistance = Mathf.Infinity;
					
                    // Chooses the nearest visible enemy by squared distance, skipping either kind
                    // of turret that is disabled.
                    foreach (GameObject go in GameObject.FindGameObjectsWithTag (player.enemyTag)) {

                        if (player.CanSeeTarget(go.GetComponent<IngameObject> (), 0f, 180f, 0f)) {

							if (go.GetComponent<AIPlayer_Enemy_turret>() != null && go.GetComponent<AIPlayer_Enemy_turret>().disabled) continue;
							if (go.GetComponent<AIPlayer_Enemy_turret_big>() != null && go.GetComponent<AIPlayer_Enemy_turret_big>().disabled) continue;
                            if ((go.transform.position - player.transform.position).sqrMagnitude < bestDistance) {

                                bestDistance = (go.transform.position - player.transform.position).sqrMagnitude;
                                enemyTurn = go.transform;
                            }

                        }
                    }
                } else {

                    AIPlayer bot = player.GetComponent<AIPlayer> ();
                    
                    if (bot != null && bot.target != null) {

                        turnToEnemy = true;
                        enemyTurn = bot.target.transform;
                    }
                }

            	// No turn is made while the Shelter animator flag is set. The turn is queued on
            	// the actions manager instead of run here.
            	if (turnToEnemy && !player.animator.GetBool ("Shelter") && enemyTurn != null) {

	                if (player.playerInventory.currentWeapon == null) {
						
	                    turn = new Turninng (player, enemyTurn.position);
	                }
	                else {

	                    turn = new Turninng (player,
	                        enemyTurn.position,
	                        player.playerInventory.currentWeapon.AnimationSubMachine, false);
	                }

	                player.actionsManager.AddAction (turn, true);
					enemyTurn = null;
	            }
		}
			
		yield return new WaitForSeconds(.1f);
		
		// Snaps x and z to the destination centre, keeping the current height.
		player.transform.position = new Vector3(path[path.Count - 1].x, player.transform.position.y, path[path.Count - 1].z);
		
		yield break;
	}
    
    /// <summary>
    /// After 1.5 s, closes the door only if none of its tiles holds an in-game object. It then
    /// refreshes the main player's move range when the main player is the current player.
    /// </summary>
    IEnumerator WaitForTurnPassing(DoorBehaviour _door)
    {
	    yield return new WaitForSeconds(1.5f);
	    
	    if (_door != null)
	    {
		    bool _canClose = true;
		    Tile[] _tiles = _door.OnTiles;
		    
		    for (int i = 0; i < _tiles.Length; i++)
		    {
			    if (MapManager.instance.TileToIngameObject(_tiles[i]) != null)
			    {
				    _canClose = false;
			    }
		    }
		    
		    if (_canClose)
		    {
			    CoroutineExecutor.instance.Execute(_door.Close());
		    }
	    }
	    
	    if (TurnManager.instance.GetCurrPlayer() != null && TurnManager.instance.GetCurrPlayer().gameObject == TurnManager.instance.GetMainPlayer())
	    {
		    TurnManager.instance.GetMainPlayer().GetComponent<UserPlayer>().RecalculateMoveRange();
	    }
    }
	
	public override void Exit()
	{
		player.actionsManager.currentActionStatus = "Move Exit";
		
		// Covers AI moves too, since only the user-player path can set cameraThirdPerson.
		if (!cameraThirdPerson) {

            MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFollowEnd);
        }
		
		// An empty route skips the callback and the door close, because Enter never set
		// moveStartPos.
		if (tilePath.Count == 0)
		{
			return;
		}
		
		if (useMethodAtTheEndOfMove != null)
		{
			useMethodAtTheEndOfMove();
		}
		
		if (moveStartPos.door != null)
		{
			CoroutineExecutor.instance.Execute(moveStartPos.door.GetComponent<DoorBehaviour>().Close());
		}
		
		player.animator.SetFloat("Speed", 0);
		
	}

	public override void EarlyCompletion()
	{
		Log.Write("MOVE EARLY COMPILATION!!!");
		// Only raises the flag; Update's walk loop performs the stop and refunds unused points.
		earlyCompletion = true;
	}

	public override void EarlyCompletion(bool dontReturnOD)
	{
		Log.Write("MOVE EARLY COMPILATION without OD return");
		earlyCompletion = true;
		// Same stop, but Update then skips the action-point refund.
		this.dontReturnOD = true;
	}

    private void SetConfigSpeed() {

        // Straight-line distance from the current tile to the route's last tile, not the route
        // length. With moveSpeed 6, the character runs at 6 or walks at 3.
        var onTileDistanceSqr = (player.onTile.transform.position - navPathTiled[navPathTiled.Count - 1].transform.position).sqrMagnitude;
        if (onTileDistanceSqr > WalkDistance * WalkDistance)
        {
            player.GetComponent<NavMeshAgent> ().acceleration = NAVMESH_ACCELERATION_RUN;
            player.GetComponent<NavMeshAgent> ().speed = player.resultParams.moveSpeed;
            player.animator.SetFloat ("Run", 1);
        }
        else
        {
            player.GetComponent<NavMeshAgent> ().acceleration = NAVMESH_ACCELERATION_WALK;
            player.GetComponent<NavMeshAgent> ().speed = player.resultParams.moveSpeed / 2;
            player.animator.SetFloat ("Run", 0);
        }

        // Resets turning and direction so that the locomotion state plays forward motion.
        player.animator.SetBool ("Turn", false);
        player.animator.SetFloat ("Direction", 0);
        player.animator.SetFloat ("Speed", 1);
    }

	/// <summary>
	/// Sets the state of the camera in the “start” move.
	/// </summary>
	public override void CameraStart ()
	{
		if (player == null)
		{
			return;
		}
		// Hidden until the camera arrives. For a player-tagged move with a null destination, it
		// stays false.
		player.cameraShowMe = false;
		CameraToPositionModel model = new CameraToPositionModel();
		model.position = player.transform.position;
		model.callback = () =>
		{
			player.cameraShowMe = true;
			if (player.tag == "Enemy")
			{
				MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialAim, modeTutorialAim);
			}
		};
		
		Log.Write(ToString ());
		// A player's move flies the camera only when the destination is off-screen; otherwise the
		// player is shown at once. Other characters always use the fly event, and its callback
		// starts the Aim tutorial for enemies.
		if (player.tag == "Player") {
			if (_moveToTile != null) {
				if (PositionNotVisibleOnScreen (_moveToTile.transform.position)) {
					MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPositionIfNoOnScreen, model);
				}
				else {
					player.cameraShowMe = true;
				}
			}
		} else {
			MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPositionIfNoOnScreen, model);
		}
	}

	private bool PositionNotVisibleOnScreen(Vector3 position) {
		if (CameraController.instance != null && CameraController.instance.camera != null) {
			// Viewport coordinates run from 0 to 1 across the screen. With no camera, the method
			// returns true, so callers treat the point as off-screen.
			Vector3 screenPos = CameraController.instance.camera.WorldToViewportPoint (position);
			return (screenPos.x < constrainScreenX.x || screenPos.x > constrainScreenX.y || screenPos.y < constrainScreenY.x || screenPos.y > constrainScreenY.y);
		}
		return true;
	}
}
