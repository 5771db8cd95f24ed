/*
 * Reloads a firearm for zero action points. Enter sets the animator's Recharge flag and plays the
 * reload sounds. Update waits for the reload animation to play out, and Exit applies the reload to
 * the weapon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Recharge : Action
{
    bool animation;
    bool end = false;
    bool play = false;
    AnimatorStateInfo stateInfo;

    /// <summary>
    /// It holds the sub-machine name plus a trailing dot, but the state hashes in Enter use fixed
    /// names under Recharge.
    /// </summary>
    string animationSumMachine;
    FireArm weapon;
    private int hashRecharge;
    private int hashRechargeShelterL;
    private int hashRechargeShelterR;

    public Recharge(Player player, FireArm weapon, string animationSumMachine) : base(player)
    {
        actionPoints = 0;
        this.weapon = weapon;

        name = "Recharge action";
        // The animation wait is used only when a sub-machine name is given; otherwise Update ends
        // at once.
        if (!string.IsNullOrEmpty(animationSumMachine))
        {
            this.animationSumMachine = animationSumMachine + ".";
            animation = true;
        }
    }

    public override void CameraStart()
    {
    }

    public override IEnumerator CameraUpdate()
    {
        yield break;
    }

    public override void Enter()
    {
        hashRecharge = Animator.StringToHash("Recharge.Recharge");
        hashRechargeShelterL = Animator.StringToHash("Recharge.Shelter_ReloadL");
        hashRechargeShelterR = Animator.StringToHash("Recharge.Shelter_ReloadR");

        player.animator.SetBool("Recharge", true);
        weapon.PlaySounRecharge();


        SFXManager.PlaySFX("Actions_Recharge", player.transform);
    }

    public override IEnumerator Update()
    {
        if (GameManager.pause)
            yield return new WaitForEndOfFrame();

        if (animation)
        {
            while (!end && !earlyCompletion)
            {
                stateInfo = player.animator.GetCurrentAnimatorStateInfo(0);
                // Once the animator is in any of the three reload states, the Recharge trigger
                // bool is cleared so it does not replay, and play records that the reload has
                // started.
                if (stateInfo.nameHash == hashRecharge || stateInfo.nameHash == hashRechargeShelterL || stateInfo.nameHash == hashRechargeShelterR)
                {
                    player.animator.SetBool("Recharge", false);
                    play = true;
                }
                else
                {
                    // The first poll after leaving the reload states, once one has been entered,
                    // ends the wait. Polling is every 0.1 seconds, and early completion also stops
                    // it.
                    if (play)
                    {
                        end = true;
                        yield break;
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
        yield break;
    }

    public override void Exit()
    {
        animation = false;
        // The weapon's own Recharge runs at Exit, so it applies after the animation ends or after
        // an early stop.
        weapon.Recharge();
    }

    public override void EarlyCompletion()
    {
        earlyCompletion = true;
    }
}
