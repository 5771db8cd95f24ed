/*
 * Turns a player in place to face a point, either through the animator's turn state with root
 * motion or by setting the transform's rotation. Enter measures the signed yaw to the target and
 * picks an animated turn for large angles, an instant snap, or a timed slerp when a speed is
 * given. Update then waits on the animator states or runs the slerp. Exit clears the animator
 * parameters and calls the optional end callback.
 */
using UnityEngine;
using System.Collections;

/************************
 * Для контроллированого поворота
 ************************/

public class Turninng : Action
{

	const float InaccuracyAngle = 1f;
	bool procedureOnly; //if true обычный поворот - animation work not

	public string animationSumMachine;
	Vector3 point = new Vector3();
	public Vector3 lookAtPos;
	private bool animation = false;
	private bool end = false;
	private bool play = false;
	private AnimatorStateInfo stateInfo;

	/// <summary>
	/// Zero means no timed turn, so Enter snaps unless the animated turn is chosen; a positive
	/// value makes Update slerp over speedLerp * angle / 100 seconds.
	/// </summary>
	float speedLerp;
	float angle = 0;
	Quaternion lookRotation;
	System.Action endTurningDelegate;
	/// <summary>
	/// Set once the animator reaches an idle state, so a WalkRun.Turn state seen before that is
	/// ignored.
	/// </summary>
	bool idle;

	private bool wait = false;


	public Turninng(Player player, Vector3 lookAtPos) :
		base(player)
	{
		this.lookAtPos = lookAtPos;
		// Flattening the target to the player's height keeps the LookRotation calls to a pure yaw
		// with no pitch.
		this.lookAtPos.y = player.transform.position.y;

		actionPoints = 0;

		name = "Turning action";

		animationSumMachine = "Move.";
	}

	public Turninng(Player player, Vector3 lookAtTile, string animationSumMachine, bool procedureOnly = false):
		this(player, lookAtTile)
	{
		if(!string.IsNullOrEmpty(animationSumMachine))
		{
			this.animationSumMachine = animationSumMachine + ".";
		}

		this.procedureOnly = procedureOnly;
	}

	public Turninng(Player player, Vector3 lookAtTile, string animationSumMachine, System.Action endTurningDelegate, bool procedureOnly = false) : 
		this(player, lookAtTile, animationSumMachine, procedureOnly)
	{
		this.endTurningDelegate = endTurningDelegate;
	}

	/// <summary>
	/// Unlike the other overloads, this one defaults procedureOnly to true, so a timed turn skips
	/// the animation unless the caller asks for it.
	/// </summary>
	public Turninng(Player player, Vector3 lookAtTile, string animationSumMachine, float speedLerp, bool procedureOnly = true) : 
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
		player.animator.SetBool("Turn", false);
		player.animator.SetFloat("Direction", 0);

		player.actionsManager.currentActionStatus = "Turn enter";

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

				// Mathf.DeltaAngle gives the signed shortest yaw in [-180, 180]; e.g. facing 10°
				// with the target at 350° gives -20, under the 35° threshold, so no animation
				// plays.
				float angle = Mathf.DeltaAngle(
						Quaternion.LookRotation(playerForwardFlat).eulerAngles.y,
						Quaternion.LookRotation(targetFlatVector).eulerAngles.y
					);

				lookRotation = Quaternion.LookRotation(lookAtPos - player.transform.position, Vector3.up);

				if (!procedureOnly)
				{
					// The animated turn needs more than 35° either way and is skipped while
					// crouching; root motion lets the clip itself rotate the body.
					if ((angle > 35 || angle < -35))
					{
						if (!player.animator.GetBool("Crouch"))
						{
							player.animator.SetFloat("Direction", angle);
							player.animator.SetBool("Turn", true);
							player.animator.applyRootMotion = true;
							animation = true;
						}
					}
				}

				if(!animation && speedLerp == 0)
				{
					player.transform.rotation = lookRotation;
				}
			}

		} catch (System.InvalidOperationException) {
			Log.Write ("destination invalid");
			Debug.Break ();
		}
	}


	/// <summary>
	/// Finishes the rotation after the clip ends: slerps from the current rotation to the exact
	/// target at rate 2.5, so in about 0.4 s, and stops if the object is destroyed.
	/// </summary>
	IEnumerator helpTurn(GameObject player, Quaternion lookRotation)
	{
		float t = 0;
		Quaternion start_rotation = player.transform.rotation;
		float rate = 2.5f;

		while (t <= 1 && player != null)
		{
				player.transform.rotation = Quaternion.Slerp(start_rotation, lookRotation, t);
				t += Time.deltaTime * rate;
				yield return null;
		}
	}
	 
	public override IEnumerator Update()
	{
		player.actionsManager.currentActionStatus = "Turn Update";

		if (GameManager.pause) //CODE PAUSE
			yield return new WaitForEndOfFrame();

		if (animation)
		{
			Log.Write("Turning. animation update");
			// The idle state name is built from the current weapon's weight type, so the hash
			// matches that weapon's idle state.
			int hashWeaponIdle = Animator.StringToHash(player.playerInventory.currentWeapon.WeaponWeightType.ToString() + " Weapon.Idle");
			int hashWalkRunTurn = Animator.StringToHash("WalkRun.Turn");
			int hashShelterIdleLeft = Animator.StringToHash("Shelter.CoverL");
			int hashShelterIdleRight = Animator.StringToHash("Shelter.CoverR");

			player.actionsManager.currentActionStatus = "Wait for turn animation";

			while (!end && !earlyCompletion && player != null && player.animator != null)
			{
				//WaitEnterAnimationIdle
				stateInfo = player.animator.GetCurrentAnimatorStateInfo(0);
				if (!idle)
				{
					if (stateInfo.nameHash == hashWeaponIdle || stateInfo.nameHash == hashShelterIdleLeft || stateInfo.nameHash == hashShelterIdleRight)
					{
						idle = true;
					}
				}

                //WaitStartRotateEnimation
                if (idle && stateInfo.nameHash == hashWalkRunTurn)
                {
                    // Dropping Turn once WalkRun.Turn is active keeps the clip from restarting;
                    // play records that the clip has been seen.
                    player.animator.SetBool("Turn", false);
                    play = true;
                }
                else if (play)
                {
                    // The first frame after leaving WalkRun.Turn ends the wait; helpTurn then runs
                    // on its own, and Update returns without waiting for it.
                    end = true;
                    CoroutineExecutor.instance.Execute(helpTurn(player.gameObject, lookRotation));
					yield break;
                }
				yield return null;
			}
		} 
		else if (speedLerp > 0)
		{
            Quaternion start_rot = player.transform.rotation;

            // 1 / rate = speedLerp * degrees / 100 seconds, e.g. speedLerp 2 and a 90° turn gives
            // a rate of about 0.56 and a 1.8 s turn.
            float rate = 1f / (speedLerp * Quaternion.Angle(start_rot, lookRotation) / 100);
            float currentLerp = 0;

			player.actionsManager.currentActionStatus = "Wait for turn with lerp";

			while (currentLerp < 1 && player != null)
			{
                currentLerp += Time.deltaTime * rate;
                player.transform.rotation = Quaternion.Slerp(start_rot, lookRotation, currentLerp);

				yield return new WaitForEndOfFrame();
			}
		}
		
	}

	public override void Exit ()
	{
		if (player != null && player.animator != null)
		{
			player.animator.SetBool ("Turn", false);
			player.animator.SetFloat("Direction", 0);
			player.animator.applyRootMotion = false;
		}

		player.actionsManager.currentActionStatus = "Turn exit";

		// Without an animator the end callback is not called.
		if(player.animator == null)
		{
			animation = false;
			return;
		}

		if (endTurningDelegate != null)
		{
			endTurningDelegate();
		}
		animation = false;

	}

	public override void EarlyCompletion()
	{
		earlyCompletion = true;
	}
}
