/*
 * Turns a player toward a point after slowing its NavMeshAgent almost to a stop, either through a
 * triggered turn animation or by rotating the transform. The animated branch feeds the animator
 * the current yaw to the target each frame until the TurnToMove state has played, and the other
 * branch eases the rotation toward the target until it is within 4°. Exit calls the optional end
 * callback and clears DirectionDynamic.
 */
using UnityEngine;

using System.Collections;

/************************
 * Для контроллированого поворота
 ************************/

public class TurninngAndMove : Action
{

	const float InaccuracyAngle = 4f;
	bool procedureOnly; //if true обычный поворот - animation work not

	public string animationSumMachine;
	Vector3 point = new Vector3();
	public Vector3 lookAtPos;
	private bool animation = false;
	private bool end = false;
	private bool play = false;
	private AnimatorStateInfo stateInfo;

	float speedLerp;
	float angle = 0;
	Quaternion lookRotation;
	System.Action endTurningDelegate;

	NavMeshAgent navMeshAgent;

	public TurninngAndMove(Player player, Vector3 lookAtPos) :
		base(player)
	{
		// The target keeps its own height here, so lookRotation may include pitch.
		this.lookAtPos = lookAtPos;

		actionPoints = 0;

		name = "Turning action";

		animationSumMachine = "Move.";

		navMeshAgent = player.GetComponent<NavMeshAgent>();
	}

	public TurninngAndMove(Player player, Vector3 lookAtTile, string animationSumMachine, bool procedureOnly = false):
		this(player, lookAtTile)
	{
		if(!string.IsNullOrEmpty(animationSumMachine))
		{
			this.animationSumMachine = animationSumMachine + ".";
		}

		this.procedureOnly = procedureOnly;
	}

	public TurninngAndMove(Player player, Vector3 lookAtTile, string animationSumMachine, System.Action endTurningDelegate, bool procedureOnly = false) : 
		this(player, lookAtTile, animationSumMachine, procedureOnly)
	{
		this.endTurningDelegate = endTurningDelegate;
	}

	public TurninngAndMove(Player player, Vector3 lookAtTile, string animationSumMachine, float speedLerp, bool procedureOnly = true) : 
		this(player, lookAtTile)
	{
		if(!string.IsNullOrEmpty(animationSumMachine))
		{
			this.animationSumMachine = animationSumMachine + ".";
		}

		this.speedLerp = speedLerp;
		this.procedureOnly = procedureOnly;
	}

	public override void CameraStart()
	{
		player.cameraShowMe = true;
	}
	public override IEnumerator CameraUpdate()
	{
		yield break;
	}
	public override void Enter ()
	{
		// A speed of 0.001 all but halts the agent while the turn runs.
		navMeshAgent.speed = 0.001f;

		started = true;
		try
		{
			if (!earlyCompletion)
			{
				point = lookAtPos;
				animation = false;

				//Look at player
				Vector3 playerForwardFlat = player.transform.forward;
				Vector3 targetFlatVector = point - player.transform.position;

				float angle = Mathf.DeltaAngle(
						Quaternion.LookRotation(playerForwardFlat).eulerAngles.y,
						Quaternion.LookRotation(targetFlatVector).eulerAngles.y
					);

				lookRotation = Quaternion.LookRotation(lookAtPos - player.transform.position, Vector3.up);

				if (!procedureOnly)
				{
					// Above 35° either way the turn is animated through a trigger, with no crouch
					// check.
					if ((angle > 35 || angle < -35))
					{
						animation = true;
						player.animator.SetFloat("DirectionDynamic", angle);
						player.animator.SetTrigger("Turn");
					}
				}

				if(!animation && speedLerp == 0)
				{
					// The snap is relative: the current rotation is turned by the yaw angle
					// instead of being set to lookRotation, so pitch and roll are kept.
					player.transform.rotation *= Quaternion.Euler(0,angle,0);
				}
			}

		} catch (System.InvalidOperationException) {
			Log.Write ("destination invalid");
			Debug.Break ();
		}
	}

	public override IEnumerator Update()
	{
		if (GameManager.pause) //CODE PAUSE
			yield return new WaitForEndOfFrame();

		// Captured once so each frame's angle is measured from the facing at the start of Update,
		// not from the rotation the clip has already applied.
		Vector3 rootForward = player.transform.forward;

		if (animation)
		{

			while (!end && !earlyCompletion && player != null && player.animator != null)
			{
				// Reads animator layer 1, not the base layer.
				stateInfo = player.animator.GetCurrentAnimatorStateInfo(1);

				// The state must be entered and then left before the loop exits.
				if (stateInfo.nameHash == Animator.StringToHash("WalkRun.TurnToMove"))
				{
					play = true;
				}
				else if (play)
				{
					end = true;
					yield break;
				}

				//удерживаем игрока в повороте 
				Vector3 direction = point - player.transform.position;
				// Recomputed every frame so DirectionDynamic follows the remaining angle if the
				// player or target moves.
				float angle = Mathf.DeltaAngle(Quaternion.LookRotation(rootForward).eulerAngles.y, Quaternion.LookRotation(direction).eulerAngles.y);

				lookRotation = Quaternion.LookRotation(lookAtPos - player.transform.position, Vector3.up);
				animation = true;
				player.animator.SetFloat("DirectionDynamic", angle); //при смене направления в момент анимации подбежать или разойтись
	
				yield return new WaitForEndOfFrame();
                
			}
		} 
		else while (speedLerp != 0 && Mathf.Abs(Quaternion.Angle(player.transform.rotation, lookRotation)) > InaccuracyAngle)
		{
			// Slerping from the current rotation by speedLerp * deltaTime closes a fixed share of
			// the remaining angle each frame, e.g. about 8% at speedLerp 5 and 60 fps, so the turn
			// eases out until within 4°.
			player.transform.rotation = Quaternion.Slerp(player.transform.rotation, lookRotation, speedLerp * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
		
	}

	public override void Exit ()
	{
		if (player.animator == null)
		{
			animation = false;
			return;
		}
		
		if (endTurningDelegate != null)
		{
			endTurningDelegate();
		}
		animation = false;
		player.animator.SetFloat("DirectionDynamic", 0);
	}

	public override void EarlyCompletion()
	{
		earlyCompletion = true;
	}
}
