/*
 * Makes a crouching player stand up. Enter records the Crouch flag and sets Stand. Update clears
 * Crouch and waits for the current weapon's idle state, and Exit clears Stand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Standup : Action
{
    private bool crouch = false;
    public string animationSumMachine;

    bool end = false;
    bool play = false;
    AnimatorStateInfo stateInfo;
    int hashWeaponIdle;

    public Standup(Player _player) : base(_player)
    {
        // The idle state name is built from the current weapon's weight type, so the player must
        // hold a weapon when this action is created.
        hashWeaponIdle = Animator.StringToHash(player.playerInventory.currentWeapon.WeaponWeightType.ToString() + " Weapon.Idle");
        name = "Standup action";
        // The sub-machine defaults to "Base Layer."; the two-argument constructor replaces it only
        // when the given name is non-empty.
        animationSumMachine = "Base Layer.";
    }

    public Standup(Player _player, string animationSumMachine) : this(_player)
    {
        if (!string.IsNullOrEmpty(animationSumMachine))
        {
            this.animationSumMachine = animationSumMachine + ".";
        }
        name = "Standup action";
    }

    public override void Enter()
    {
        crouch = player.animator.GetBool("Crouch");
        player.animator.SetBool("Stand", true);
    }

    public override IEnumerator Update()
    {
        if (GameManager.pause)
            yield return new WaitForEndOfFrame();

        // A player who is not crouching finishes at once, and Exit still clears Stand.
        if (crouch)
        {
            player.animator.SetBool("Crouch", false);
            while (!end && !earlyCompletion)
            {
                stateInfo = player.animator.GetCurrentAnimatorStateInfo(0);
                // The first frame in the weapon idle state sets play; the next poll then ends the
                // wait whatever the state, so the action lasts until idle is reached plus one
                // frame.
                if (!play && stateInfo.nameHash == hashWeaponIdle)
                {
                    play = true;
                }
                else
                {
                    if (play)
                    {
                        end = true;
                        yield break;
                    }

                }
                yield return new WaitForEndOfFrame();
            }
        }
        yield break;
    }

    public override void Exit()
    {
        player.animator.SetBool("Stand", false);
        crouch = false;
    }

    public override void EarlyCompletion()
    {
        earlyCompletion = true;
    }
    
    public override void CameraStart()
    {
        player.cameraShowMe = true;
    }

    public override IEnumerator CameraUpdate()
    {
        yield break;
    }
}
