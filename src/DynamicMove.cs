/*
 * Moves a player along a tile path with the NavMeshAgent and charges one action point per tile, as
 * part of the action flow of Enter, then the Update coroutine, then Exit. The constructor finds
 * the tile path and its cost. Enter books the destination room, releases the start tiles and
 * starts an opening turn toward the first NavMesh corner. Update opens doors on the route, drives
 * the agent, and either finishes on the target tile or stops early on the nearest usable tile with
 * a refund. It then closes the doors it passed, occupies the new tile and may queue a turn toward
 * an enemy. Exit runs the optional callback and closes the start tile's door.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CameraTBS;

[Serializable]
public class DynamicMove : Action
{
    private bool animationTurning = false;
    /// <summary>
    /// World positions of the tile path, filled in Enter; only the last entry is used, as the agent
    /// destination and the snap point.
    /// </summary>
    private List<Vector3> path = new List<Vector3>();
    public Tile _moveToTile;
    public Tile _moveFromTile;

    private bool _ignoreTurnToEnemy = false;
    private float moveSpeed;
    private float rotateSpeed;
    private float runSpeed;
    private bool turnToEnemy;
    private Transform enemyTurn;
    private bool cameraThirdPerson;
    private bool mainPlayer;
    private bool turningBool = false;
    private bool lookAt;
    private List<Tile> tilePath;
    private TurninngAndMove turn;
    private Crouch crouch;
    private UserPlayer userPlayerDrone;
    /// <summary>
    /// Tiles crossed by the real NavMesh route, which can differ from tilePath; Update uses it for
    /// opening doors and for closing them on normal arrival.
    /// </summary>
    private List<Tile> navPathTiled;
    private Tile moveStartPos;
    /// <summary>
    /// Optional callback that Exit invokes, so it runs whether the move ended normally or early.
    /// </summary>
    private System.Action useMethodAtTheEndOfMove;

    private GameRoom roomFrom;
    private GameRoom roomTo;

    public DynamicMove(Player _player, Tile moveToTile, System.Action useMethodAtTheEndOfMove = null, bool ignoreTurnToEnemy = false) : base(_player)
    {
        // A null result means no route; the cost then becomes zero, and Enter, Update and Exit all
        // return at once on the empty list.
        tilePath = MapManager.instance.getPath(_player, moveToTile, true);

        //На всякий случай сразу обнуляем количество очков действия.
        if (tilePath == null)
        {
            Log.Error("Move can't make path. OriginalTile: " + _player.onTile.indexList + "; moveToTile: " + moveToTile.indexList);
            _player.actionPoints = 0;
            tilePath = new List<Tile>();
        }
        // The move costs one action point per tile in the path, so a six-tile path costs 6.
        actionPoints = tilePath.Count;
        _moveToTile = moveToTile;
        _moveFromTile = _player.onTile;
        _ignoreTurnToEnemy = ignoreTurnToEnemy;
        userPlayerDrone = player as UserPlayer;
        name = "Move action";

        this.useMethodAtTheEndOfMove = useMethodAtTheEndOfMove;
    }

    public override void Enter()
    {
        if (tilePath.Count == 0)
        {
            return;
        }
        roomFrom = player.room;
        roomTo = GameRoom.GetRoomForPoint(_moveToTile.transform.position);
        // The player joins the destination room's list before moving, and the move's end removes
        // it from the source room.
        roomTo.AddToList(player.gameObject);

        MapManager.instance.removeTileHighlights();
        MapManager.instance.tileCursor.Hide();
        moveStartPos = player.onTile;
        started = true;
        // The start tiles are released at once so they no longer count as occupied during the
        // walk; TakeOverTiles claims the destination on normal arrival.
        player.FreeTiles();

        try
        {
            if (player.gameObject.GetComponent<AIPlayer>() != null)
            {
                MapManager.instance.HideLine();
            }
            foreach (Tile tts in tilePath)
            {
                path.Add(tts.transform.position);
            }
        }
        catch (InvalidOperationException)
        {
            Log.Write("destination invalid");
            Debug.Break();
        }

        NavMeshPath navPath = new NavMeshPath();
        NavMeshHit navHit1 = new NavMeshHit();
        NavMeshHit navHit2 = new NavMeshHit();
        // Both ends are snapped to the NavMesh within navMeshAproximateDistance before the path is
        // computed; if any of the three calls fails, navPathTiled stays null and Update falls back
        // to tilePath.
        if (NavMesh.SamplePosition(player.transform.position, out navHit1, MapManager.instance.navMeshAproximateDistance, -1) &&
            NavMesh.SamplePosition(_moveToTile.transform.position, out navHit2, MapManager.instance.navMeshAproximateDistance, -1) &&
            NavMesh.CalculatePath(navHit1.position, navHit2.position, NavMesh.AllAreas, navPath))
        {
            navPathTiled = MapManager.instance.NavMeshPathToTilePath(navPath);
            // The start and end tiles are added if the NavMesh conversion left them out, so doors
            // on those tiles are still opened and closed.
            if (!navPathTiled.Contains(_moveToTile))
                navPathTiled.Add(_moveToTile);
            if (!navPathTiled.Contains(_moveFromTile))
                navPathTiled.Add(_moveFromTile);

            if (player.playerInventory.currentWeapon == null)
            {
                // corners[0] is the agent's own position, so the opening turn aims at corners[1],
                // the first real bend; with a single corner it aims at that point.
                if (navPath.corners.Length > 1)
                {
					// Summoned AI units (a non-null summon_name) get the extended TurninngAndMove
					// overload; weapon holders instead pass the weapon's animator sub-machine so
					// the turn plays in that weapon's animation set.
					if(player.thisAI != null && player.thisAI.summon_name != null)
					{
						turn = new TurninngAndMove(player, navPath.corners[1], string.Empty, 6, true);
					}
					else
					{
						turn = new TurninngAndMove(player, navPath.corners[1]);
					}
                }
                else
                {
					if (player.thisAI != null && player.thisAI.summon_name != null)
					{
						turn = new TurninngAndMove(player, navPath.corners[navPath.corners.Length - 1], string.Empty, 6, true);
					}
					else
					{
						turn = new TurninngAndMove(player, navPath.corners[navPath.corners.Length - 1]);
					}
                }
            }
            else
            {
                if (navPath.corners.Length > 1)
                {
                    turn = new TurninngAndMove(player, navPath.corners[1], player.playerInventory.currentWeapon.AnimationSubMachine);
                }
                else
                {
                    turn = new TurninngAndMove(player, navPath.corners[navPath.corners.Length - 1], player.playerInventory.currentWeapon.AnimationSubMachine);
                }
            }
        }
        // If the NavMesh sampling or path calculation fails, turn stays null, and the initial
        // turn is skipped.
        if (turn != null)
            CoroutineExecutor.instance.Execute(turn.perform());
    }

    public override IEnumerator Update()
    {
        if (tilePath.Count == 0)
        {
            yield break;
        }

        // While paused this waits a single frame, then carries on.
        if (GameManager.pause)
            yield return new WaitForEndOfFrame();

        DoorBehaviour doorToWait = null;
        if (navPathTiled == null)
            navPathTiled = tilePath;
        foreach (Tile tmpTile in navPathTiled)
        {
            // For each route tile whose door reports opened, except the door on the player's own
            // tile, Open is started; the last such door within 3 units (compared as squared
            // distance under 9) is waited on before walking.
            if (tmpTile.door != null && tmpTile.door.GetComponent<DoorBehaviour>().state == DoorStatus.opened)
            {
                if (player.onTile.door != null && player.onTile.door == tmpTile.door)
                    continue;
                CoroutineExecutor.instance.Execute(tmpTile.door.GetComponent<DoorBehaviour>().Open());
                if (Vector3.SqrMagnitude(player.transform.position - tmpTile.transform.position) < 3.0f * 3.0f)
                    doorToWait = tmpTile.door.GetComponent<DoorBehaviour>();
            }
        }
        if (doorToWait != null)
        {
            while (doorToWait.animationFinished == false)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        // turningBool limits the third-person camera check below to the first pass of this action.
        if (!turningBool)
        {
            turningBool = true;

            if (player.GetComponent<UserPlayer>())
            {
                mainPlayer = true;

                // The check runs only for a user player whose path length equals LateMovementRange
                // when that range is at least 6, and only if the angle from the camera focus's
                // heading to the target is within RangeAngleThirdPersonEvent.
                if (tilePath.Count == player.resultParams.LateMovementRange && player.resultParams.LateMovementRange >= 6)
                {
                    Vector3 direction = _moveToTile.transform.position - player.transform.position;
                    float angleFocus = Mathf.DeltaAngle(Quaternion.LookRotation(CameraManager.instance.focus.forward).eulerAngles.y, Quaternion.LookRotation(direction).eulerAngles.y);

                    if (angleFocus >= CameraManager.instance.RangeAngleThirdPersonEvent.x &&
                        angleFocus <= CameraManager.instance.RangeAngleThirdPersonEvent.y)
                    {
                        NavMeshPath navPath = new NavMeshPath();
                        NavMeshHit navHit1 = new NavMeshHit();
                        NavMeshHit navHit2 = new NavMeshHit();

                        if (NavMesh.SamplePosition(player.transform.position, out navHit1, MapManager.instance.navMeshAproximateDistance, -1) &&
                            NavMesh.SamplePosition(_moveToTile.transform.position, out navHit2, MapManager.instance.navMeshAproximateDistance, -1))
                        {
                            NavMesh.CalculatePath(navHit1.position, navHit2.position, NavMesh.AllAreas, navPath);
                            cameraThirdPerson = true;
                            byte i = 0;
                            // cameraThirdPerson stays true only if no interior corner has an angle
                            // of 90 degrees or more between the vectors back to the previous
                            // corner and on to the next one; a corner the path runs straight
                            // through measures 180 and clears it.
                            while (i < navPath.corners.Length)
                            {
                                if (i > 0 && i + 1 < navPath.corners.Length)
                                {
                                    Vector3 late = navPath.corners[i - 1] - navPath.corners[i];
                                    Vector3 next = navPath.corners[i + 1] - navPath.corners[i];
                                    if (Vector3.Angle(late, next) >= 90)
                                    {
                                        cameraThirdPerson = false;
                                        break;
                                    }
                                }
                                i++;
                            }
                        }
                    }
                }
            }
        }

        player.animator.SetFloat("Speed", 1.0f);
        player.animator.SetFloat("Run", 1.0f);
        player.GetComponent<NavMeshAgent>().acceleration = 20f;
        // Agent speed comes from resultParams.moveSpeed; a Neutral AI walks with Run at 0 and a
        // third of that speed, so 6 becomes 2.
        player.GetComponent<NavMeshAgent>().speed = player.resultParams.moveSpeed;
        AIPlayer aiPlayer = player.thisAI;
        if (aiPlayer != null && aiPlayer.currState == AIPlayer.States.Neutral)
        {
            player.animator.SetFloat("Run", 0.0f);
            player.GetComponent<NavMeshAgent>().acceleration = 20f;
            player.GetComponent<NavMeshAgent>().speed = player.resultParams.moveSpeed / 3.0f;
        }
        NavMeshAgent playerAgent = player.GetComponent<NavMeshAgent>();
        playerAgent.SetDestination(path[path.Count - 1]);
        // The half-second wait gives the agent time to build its path and start moving; the loop
        // below stops as soon as it has no path or zero velocity.
        yield return new WaitForSeconds(0.5f);
        // The walk ends when the agent is within 0.3 units of the target, loses its path or stops
        // moving, or when EarlyCompletion is requested.
        while (playerAgent.remainingDistance > 0.3f && playerAgent.hasPath && playerAgent.velocity.sqrMagnitude > 0f)
        {
            if (earlyCompletion)
            {
                MapManager.instance.highlightTilesAt(player.onTile.indexList, 10);
                Tile newTile = null;
                // When the player is within 1 unit of the destination (squared distance under 1),
                // it is snapped there and takes the target tile; otherwise it takes whatever tile
                // is under it.
                if (Vector3.SqrMagnitude(path[path.Count - 1] - player.transform.position) < 1.0f)
                {
                    player.transform.position = path[path.Count - 1];
                    newTile = _moveToTile;
                }
                else
                    newTile = MapManager.instance.Vector3ToTile(player.transform.position, true);
                // This waits frame by frame until the position maps to a tile that exists, is not
                // impassible and has constraint set.
                while (newTile == null || newTile.impassible || !newTile.constraint)
                {
                    yield return new WaitForEndOfFrame();
                    newTile = MapManager.instance.Vector3ToTile(player.transform.position, true);
                }

                player.GetComponent<NavMeshAgent>().ResetPath();

                //Теперь выстовляем игрока на тайл динамически(он должен плавно передвинуться от центра к точке прибытия)
                float time = 0;
                while (time < 0.9f)
                {
                    // time grows by three times the frame delta and each frame lerps from the
                    // current position, so the slide to the tile centre takes about 0.3 seconds
                    // and slows as it nears the centre.
                    time += Time.deltaTime * 3;
                    player.transform.position = Vector3.Lerp(player.transform.position,
                                                            newTile.transform.position, time);
                    yield return new WaitForEndOfFrame();
                }

                player.animator.SetFloat("Speed", 0.0f);
                player.animator.SetFloat("Run", 0f);
                // onTile still holds the start tile here, so the refund is the full cost when no
                // tile was left. Otherwise it is the cost minus the path length from the start to
                // the new tile: a 6-point move stopped 2 tiles out returns 4.
                if (player.onTile == newTile)
                {
                    player.actionPoints += actionPoints;
                }
                else
                {
                    player.actionPoints += actionPoints - MapManager.instance.getPath(player, newTile, true).Count;
                }
                player.onTile = newTile;
                // The early-stop tile is marked impassible and character by hand, not through
                // TakeOverTiles.
                newTile.impassible = true;
                newTile.character = true;

                player.animator.SetFloat("Speed", 0.0f);
                player.animator.SetFloat("Run", 0f);

                // This pass walks the planned tilePath, not navPathTiled, and closes each door
                // reported opened except the destination's; after 0.3 seconds it waits on the last
                // one closed.
                foreach (Tile tmpTile in tilePath)
                {
                    if (tmpTile.door != null && tmpTile.door.GetComponent<DoorBehaviour>().state == DoorStatus.opened)
                    {
                        if (_moveToTile.door != null && _moveToTile.door == tmpTile.door)
                            continue;
                        CoroutineExecutor.instance.Execute(tmpTile.door.GetComponent<DoorBehaviour>().Close());
                        doorToWait = tmpTile.door.GetComponent<DoorBehaviour>();
                    }
                }
                if (doorToWait != null)
                {
                    yield return new WaitForSeconds(0.3f);
                    while (doorToWait.animationFinished == false)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }

                // The player leaves both the source and the pre-booked destination room and joins
                // the room that contains the tile where it stopped.
                roomFrom.RemoveFromList(player.gameObject);
                roomTo.RemoveFromList(player.gameObject);
                GameRoom.GetRoomForPoint(newTile.transform.position).AddToList(player.gameObject);
                player.room = GameRoom.GetRoomForPoint(newTile.transform.position);
                MapManager.instance.removeTileHighlights();
                // Highlights are redrawn around the new tile with the full MovementRange.
                MapManager.instance.highlightTilesAt(player.onTile.indexList, player.resultParams.MovementRange);
                MapManager.instance.HideLine();
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }

        roomFrom.RemoveFromList(player.gameObject);
        roomTo.AddToList(player.gameObject);
        player.room = roomTo;
        player.animator.SetFloat("Speed", 0.0f);
        player.animator.SetFloat("Run", 0f);

        player.onTile = _moveToTile;
        player.TakeOverTiles();
        MapManager.instance.HideLine();

        // On normal arrival the doors on the NavMesh route are closed, except the destination
        // tile's own door, which stays open while the player stands in it.
        foreach (Tile tmpTile in navPathTiled)
        {
            if (tmpTile.door != null && tmpTile.door.GetComponent<DoorBehaviour>().state == DoorStatus.opened)
            {
                if (_moveToTile.door != null && _moveToTile.door == tmpTile.door)
                    continue;
                CoroutineExecutor.instance.Execute(tmpTile.door.GetComponent<DoorBehaviour>().Close());
                doorToWait = tmpTile.door.GetComponent<DoorBehaviour>();
            }
        }
        if (doorToWait != null)
        {
            yield return new WaitForSeconds(0.3f);
            while (doorToWait.animationFinished == false)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        // An AI unit with no best target ends here without a turn toward an enemy.
        if (player.GetComponent<AIPlayer>() != null && player.GetComponent<AIPlayer>().GetBestTarget() == null)
        {
            yield break;
        }
        turnToEnemy = false;
        enemyTurn = null;
        if (!_ignoreTurnToEnemy)
        {
            UserPlayer userPlayer = player.GetComponent<UserPlayer>();
            if (userPlayer != null)
            {
                turnToEnemy = true;
                // bestDistance holds a plain distance and is squared for the comparison, so the
                // nearest visible object with the enemy tag wins; CanSeeTarget is checked with a
                // 180 argument.
                float bestDistance = Mathf.Infinity;
                foreach (GameObject targetInList in GameObject.FindGameObjectsWithTag(player.enemyTag))
                {
                    if (player.CanSeeTarget(targetInList.GetComponent<IngameObject>(), 0.0f, 180.0f, 0.0f))
                    {
                        float sqrDistance = Vector3.SqrMagnitude(targetInList.transform.position - player.transform.position);
                        if (sqrDistance < bestDistance * bestDistance)
                        {
                            bestDistance = Mathf.Sqrt(sqrDistance);
                            enemyTurn = targetInList.transform;
                        }
                    }
                }
            }
            else
            {
                AIPlayer bot = player.GetComponent<AIPlayer>();
                if (bot != null && bot.target != null)
                {
                    turnToEnemy = true;
                    enemyTurn = bot.target.transform;
                }
            }
        }

        if ((turnToEnemy) && enemyTurn != null)
        {
            if (player.playerInventory.currentWeapon == null)
            {
                turn = new TurninngAndMove(player, enemyTurn.position);
            }
            else
            {
                turn = new TurninngAndMove(player, enemyTurn.position, player.playerInventory.currentWeapon.AnimationSubMachine);
            }
            // The turn is added as a separate action through actionsManager rather than run inline
            // as the opening turn was.
            player.actionsManager.AddAction(turn, true);
            enemyTurn = null;
        }
        yield return new WaitForSeconds(0.1f);
    }

    public override void Exit()
    {
        if (tilePath.Count == 0)
        {
            return;
        }
        if (useMethodAtTheEndOfMove != null)
        {
            useMethodAtTheEndOfMove();
        }

        // The start tile's door is closed at Exit because the player has left that tile by then.
        if (moveStartPos.door != null)
        {
            CoroutineExecutor.instance.Execute(moveStartPos.door.GetComponent<DoorBehaviour>().Close());
        }
    }

    public override void EarlyCompletion()
    {
        Log.Write("MOVE EARLY COMPILATION!!!");
        // The flag is polled inside Update's walking loop, which then stops the player on the
        // nearest usable tile.
        earlyCompletion = true;
    }
}
