/*
 * Takes a player out of cover. Enter resets the animator to standing and removes the cover-attach
 * callback left subscribed by ShelterAction. Update subscribes its own Lerp to late-update, which
 * eases Root back to its local origin. The coroutine ends once the animator leaves both cover-idle
 * states. Exit puts the collider's centre and height back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

public class ShelterOutAction : ShelterAction
{
    int hashShelterIdleLeft;
    int hashShelterIdleRight;

    public ShelterOutAction(Player player, ShieldInfo shieldInfo) : base(player, shieldInfo)
    {
    }

    public override void Enter()
    {
        root = player.transform.FindChild("Root");
        player.animator.SetBool("Shelter", false);
        player.animator.SetBool("Crouch", false);
        player.animator.SetBool("Stand", true);

        // Removing the earlier callback first stops it from pulling Root toward the cover point
        // while Lerp returns it to zero.
        if (player.lerpCallback != null)
        {
            MainContextView.RemoveListenerStrangeEvent(EventGlobal.E_AppLateUpdate, player.lerpCallback);
            player.lerpCallback = null;
        }

        hashShelterIdleLeft = Animator.StringToHash("Shelter.CoverL");
        hashShelterIdleRight = Animator.StringToHash("Shelter.CoverR");
    }

    protected override ShieldSide GetSide()
    {
        return new ShieldSide();
    }

    public override IEnumerator Update()
    {
        rate = 1.0f / 0.15f;
        // The return works in local space, from the root's current offset to zero, over the same
        // roughly 0.15 seconds.
        positionBegin = root.localPosition;
        positionEnd = Vector3.zero;

        MainContextView.AddListenerStrangeEvent(EventGlobal.E_AppLateUpdate, Lerp);
        while (true)
        {
            stateInfo = player.animator.GetCurrentAnimatorStateInfo(0);
            // The action lasts until the animator's base layer is in neither CoverL nor CoverR,
            // checked every 0.1 seconds.
            if (stateInfo.nameHash != hashShelterIdleLeft && stateInfo.nameHash != hashShelterIdleRight)
            {
                MainContextView.RemoveListenerStrangeEvent(EventGlobal.E_AppLateUpdate, Lerp);
                yield break;
            }
            yield return new WaitForSeconds(0.1f);

        }
    }

    void Lerp()
    {
        if (currentLerpTime < lerpTime)
        {
            currentLerpTime += Time.deltaTime * rate;
            lerpPosition = Vector3.Slerp(positionBegin, positionEnd, currentLerpTime);
            root.localPosition = lerpPosition;
        }
        else
        {
            // Lerp removes itself once finished, and Update also removes it when the cover-idle
            // state ends, whichever comes first.
            MainContextView.RemoveListenerStrangeEvent(EventGlobal.E_AppLateUpdate, Lerp);
        }
    }

    public override void Exit()
    {
        CapsuleCollider capsuleCollider = player.GetComponent<CapsuleCollider>();
        if (capsuleCollider != null)
        {
            capsuleCollider.center = new Vector3(capsuleCollider.center.x, capsuleCollider.center.y, 0f);
        }
        if (player.capsuleCollider != null)
        {
            // The capsule height goes back to the player's stored ColliderHeight.
            player.capsuleCollider.height = player.ColliderHeight;
        }
    }

    public override void EarlyCompletion()
    {
        Log.Write("ShelterOutAction EARLY COMPILATION!!!");
        earlyCompletion = true;
    }
}
