/*
 * Holds the shared logic for moving a player into cover. A subclass supplies the ShieldSide
 * through GetSide. Enter works out the end point for the model's Root child and a rotation that
 * faces away from the shield direction, and stores LerpAttachToShelter as the player's lerp
 * callback. Update subscribes that callback to the app's late-update event and waits until the
 * lerp is done. The callback is not removed here; ShelterOutAction's Enter unsubscribes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

public abstract class ShelterAction : Action
{
    /// <summary>
    /// The lerp runs from 0 to this value, and rate makes it last about 0.15 seconds.
    /// </summary>
    protected const float lerpTime = 1f;
    protected Quaternion rotation;
    protected ShieldSide shieldSide;
    protected Vector3 positionEnd;
    protected AnimatorStateInfo stateInfo;
    protected int hashLeft;
    protected int hashRight;

    protected ShieldInfo shieldInfo;
    protected Tile tileTaped;
    protected bool side;
    protected NavMeshAgent navMeshAgent;
    protected Vector3 lastPlayerPosition;
    protected Vector3 canvasPosition;
    protected Transform root;
    protected Vector3 lerpPosition;
    protected float currentLerpTime = 0;
    protected float rate;
    protected Vector3 positionBegin;

    protected abstract ShieldSide GetSide();

    public ShelterAction(Player player, ShieldInfo shieldInfo) : base(player)
    {
        this.shieldInfo = shieldInfo;
    }

    public override void Enter()
    {
        root = player.transform.FindChild("Root");
        navMeshAgent = player.GetComponent<NavMeshAgent>();
        hashLeft = Animator.StringToHash("Shelter.Idle2CoverL");
        hashRight = Animator.StringToHash("Shelter.Idle2CoverR");
        tileTaped = CameraController.instance.tileTaped;
        shieldSide = GetSide();
        // The target rotation faces opposite to the shield side's direction.
        rotation = Quaternion.LookRotation(-shieldSide.direction);

        player.animator.SetBool("Shelter", true);
        player.animator.SetBool("Stand", false);
        float angle = Mathf.DeltaAngle(Quaternion.LookRotation(player.transform.forward).eulerAngles.y,
                                                        Quaternion.LookRotation(shieldSide.direction).eulerAngles.y);
        // ShelterSide is true when the signed angle from the player's facing to the shield
        // direction is zero or negative, and false when it is positive.
        player.animator.SetBool("ShelterSide", angle > 0 ? false : true);


        // The shield hit point is flattened to the player's height so that distances measure only
        // the horizontal gap.
        Vector3 directionPnt = shieldSide.hitPosition;
        directionPnt.y = player.transform.position.y;

        // Подкручиваем смещение исходя из габаритов бойца.
        Vector3 averageBoundsSize = Vector3.one;
        SkinnedMeshRenderer[] skinnedMeshRenderers = player.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (skinnedMeshRenderers != null && skinnedMeshRenderers.Length >= 1)
        {
            averageBoundsSize = Vector3.zero;
            for (int i=0; i<skinnedMeshRenderers.Length; i++)
            {
                averageBoundsSize += skinnedMeshRenderers[i].bounds.size;
            }
            // Only the z depth of the averaged skinned-mesh bounds is kept; without renderers its
            // magnitude stays about 1.73, the length of Vector3.one, because x and y are cleared
            // only inside the if.
            averageBoundsSize /= skinnedMeshRenderers.Length;
            averageBoundsSize.y = 0;
            averageBoundsSize.x = 0;
        }

        // The offset is the absolute value of the distance from the hit point to the target, minus
        // half the body depth. For example, a distance of 1.2 and a depth of 0.4 give 1.0, placed
        // along the shield direction from targetPosition.
        float magnitude = Mathf.Abs(Vector3.Distance(directionPnt, shieldInfo.targetPosition) - averageBoundsSize.magnitude / 2); 
        positionEnd = shieldInfo.targetPosition + (shieldSide.direction.normalized * magnitude);

        Vector3 firstHitMinusPos2 = shieldInfo.targetPosition - directionPnt;
        Vector3 firstHitMinusPos = shieldInfo.targetPosition - positionEnd;
        // If that end point lies farther from the target than the hit point, it falls back to the
        // root's current position, so the model does not move.
        if (firstHitMinusPos.sqrMagnitude > firstHitMinusPos2.sqrMagnitude)
        {
            positionEnd = root.position;
            Log.Write("ShelterAction END = BEGIN ", "color=red", "size=20");
        }
        player.lerpCallback = LerpAttachToShelter;
    }
    public override IEnumerator Update()
    {
        // A rate of 1/0.15 moves the lerp parameter by about 6.7 per second.
        rate = 1.0f / 0.15f;
        positionBegin = root.position;
        MainContextView.AddListenerStrangeEvent(EventGlobal.E_AppLateUpdate, player.lerpCallback);
        // The loop only waits; the actual movement happens in the late-update callback, and the
        // coroutine ends once currentLerpTime has passed lerpTime.
        while (currentLerpTime <= lerpTime)
        {
            if (tileTaped != CameraController.instance.tileTaped)
            {
                tileTaped = CameraController.instance.tileTaped;
            }
            yield return null;
        }
    }

    protected virtual void LerpAttachToShelter()
    {
        // The null check keeps the still-subscribed callback from throwing if the player or root
        // is destroyed.
        if (player != null && root != null) // новая вставка проверки, пока из-за таких ошибок приходиться делать преждевременный выход из боя
        {
            if (currentLerpTime < lerpTime)
            {
                currentLerpTime += Time.deltaTime * rate;
            }
            // Slerp clamps its parameter, so overshooting past 1 lands exactly on positionEnd; the
            // rotation slerps from the current rotation each frame, so it closes in faster than
            // linearly.
            lerpPosition = Vector3.Slerp(positionBegin, positionEnd, currentLerpTime);

            player.transform.rotation = Quaternion.Slerp(player.transform.rotation, rotation, currentLerpTime);

            root.position = lerpPosition;
        }
    }

    public override void CameraStart()
    {
        player.cameraShowMe = true;
    }

    public override IEnumerator CameraUpdate()
    {
        yield break;
    }

    public override void Exit()
    {
        CapsuleCollider capsuleCollider = player.GetComponent<CapsuleCollider>();
        if (capsuleCollider != null)
        {
            // The collider's z centre follows the root's local offset so collisions match the
            // model's shifted position in cover.
            capsuleCollider.center = new Vector3(capsuleCollider.center.x, capsuleCollider.center.y, root.localPosition.z);
        }
    }
}
