/*
 * Turns a turret toward a point by interpolating its rotation over time, with the animator's turn
 * parameters set for larger angles. Enter measures the signed yaw and snaps turns of 10° or less.
 * Update lerps from the start rotation to the target and stops once within 4°. Exit clears
 * Direction, Turn and TurnSpeed.
 */
using UnityEngine;
using System.Collections;

/************************
 * Для контроллированого поворота
 ************************/

public class TurretTurning : Action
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

	/// <summary>
	/// Default speed; a nonzero constructor argument replaces it.
	/// </summary>
	float speedLerp = 3f;
	float angle = 0;
	Quaternion lookRotation;
	System.Action endTurningDelegate;
	bool idle;




	public TurretTurning(Player player, Vector3 lookAtPos, float speed = 0) :
		base(player)
	{
		if(speed != 0)
			this.speedLerp = speed;
		this.lookAtPos = lookAtPos;
		
		actionPoints = 0;
		
		name = "Turning action";

		animationSumMachine = "Move.";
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
  		SFXManager.PlaySFX("Actions_TurretTurning", player.transform);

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

				// Kept in the field because Update passes it to the animator as Direction.
				angle = Mathf.DeltaAngle(
						Quaternion.LookRotation(playerForwardFlat).eulerAngles.y,
						Quaternion.LookRotation(targetFlatVector).eulerAngles.y
					);

				lookRotation = Quaternion.LookRotation(lookAtPos - player.transform.position, Vector3.up);

				// Turns over 10° either way get the animated branch; smaller ones are snapped by
				// turning the current rotation by the yaw.
				if ((angle > 10 || angle < -10))
				{
					
					animation = true;
					
				}
				else
				{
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

		if (animation)
		{

			//start turn
			player.animator.SetBool("Turn", true);
			player.animator.SetFloat("Direction", angle);
			//end of start turn motion

			//speedLerp 3, direction 0 => TurnSpeed 1.5
			player.animator.SetFloat("TurnSpeed", speedLerp/2);
			
			Quaternion startRot = player.transform.rotation;
			float t = 0;

			// t grows by speedLerp / 3 per second, so the lerp takes 3 / speedLerp seconds, 1 s at
			// the default of 3.
			while (t <= 1)
			{
				// Leaves as soon as the rotation is within InaccuracyAngle of the target, even if
				// t has not reached 1.
				if (Mathf.Abs(Quaternion.Angle(player.transform.rotation, lookRotation)) < InaccuracyAngle)
				{
					yield break;
				}

				// Within 12° TurnSpeed drops to speedLerp / 3, slowing the animation for the last
				// part of the turn.
				if (Mathf.Abs(Quaternion.Angle(player.transform.rotation, lookRotation)) < InaccuracyAngle * 3)
				{
					player.animator.SetFloat("TurnSpeed", speedLerp/3);
				}

				t += Time.deltaTime * speedLerp / 3;
				player.transform.rotation = Quaternion.Lerp(startRot, lookRotation, t);
				
				yield return new WaitForEndOfFrame();
				
			}

		} 
		else
		{
            // Same timed lerp and 4° stop as above, but with no animator parameters set.
            Quaternion startRot = player.transform.rotation;
            float t = 0;

            while (t <= 1)
            {
                if (Mathf.Abs(Quaternion.Angle(player.transform.rotation, lookRotation)) < InaccuracyAngle)
                {
                    yield break;
                }

                t += Time.deltaTime * speedLerp / 3;
                player.transform.rotation = Quaternion.Lerp(startRot, lookRotation, t);

                yield return new WaitForEndOfFrame();

            }
        }
	}

	public override void Exit ()
	{
		// Without an animator the animator parameters are not reset.
		if (player.animator == null)
		{
			animation = false;
			return;
		}
		
		
		animation = false;
		player.animator.SetFloat("Direction", 0);
		player.animator.SetBool("Turn", false);
		player.animator.SetFloat("TurnSpeed", 0);

	}

	public override void EarlyCompletion()
	{
		earlyCompletion = true;
	}
}
