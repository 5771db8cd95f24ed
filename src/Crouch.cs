/*
 * Crouching as an action: Enter sets the animator's Crouch flag and plays its sound, and Update
 * waits until the animator reaches the Crouch.Idle state or until EarlyCompletion sets
 * earlyCompletion.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Crouch : Action
{
    private bool crouch;
    public override void Enter()
    {
        SFXManager.PlaySFX("Actions_Crouch", player.transform);
        // crouch ends up true on both paths, either read as true or set true here; the animator is
        // written only when the flag was false.
        crouch = player.animator.GetBool("Crouch");
        if (!crouch)
        {
	        crouch = true;
	        player.animator.SetBool("Crouch", crouch);
	        Log.Write("Crouch");
	    }
	}

    public string animationSumMachineCrouch;
    private bool end;
    private bool play;
    private AnimatorStateInfo stateInfo;
    public override IEnumerator Update()
    {
        if (GameManager.pause)
        {
            yield return new WaitForEndOfFrame();
        }
        if (crouch)
        {
            while (!end && !earlyCompletion)
            {
                stateInfo = player.animator.GetCurrentAnimatorStateInfo(0);
                // The loop ends one frame after Crouch.Idle is first seen on layer 0, since play
                // is set on that frame and end on the next.
                if (!play && stateInfo.nameHash == Animator.StringToHash("Crouch.Idle"))
                {
                    Log.Write("Crouch.Idle");
                    play = true;
                }
                else if (play)
                {
                    end = true;
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public override void Exit()
    {
        Log.Write("Standup - Exit");

    }

    public override void EarlyCompletion()
    {
        earlyCompletion = true;
    }

    public Crouch(Player _player) : base(_player)
    {
        animationSumMachineCrouch = "Crouch.Idle";
    }

}
