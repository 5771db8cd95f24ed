/*
 * Crouched cover: the player faces the nearest active enemy, or away from the shield side when
 * none is found, then the animator switches to crouch and the capsule collider's height is halved.
 */
using UnityEngine;

public class CrouchShelterAction : ShelterAction
{
    public CrouchShelterAction(Player player, ShieldInfo shieldInfo) : base(player, shieldInfo)
    {

    }

    protected override ShieldSide GetSide()
    {
        // The side comes from StandingShield's out parameter; its return value is not used.
        ShieldSide side = new ShieldSide();
        shieldInfo.StandingShield(out side);
        return side;
    }

    public override void Enter()
    {
        base.Enter();
        // The default facing is the reverse of the shield side's direction, and it is replaced
        // below when an enemy is found.
        rotation = Quaternion.LookRotation(-shieldSide.direction);
        Transform curTransform = null;
        float sqrMag = Mathf.Infinity;
        float curMag = 0;
        var playerList = TurnManager.instance.GetPlayersList();
        // Picks the nearest by squared distance among non-null players tagged with the player's
        // enemyTag, skipping both kinds of disabled turret.
        foreach(Player enemy in playerList)
        {
            if(enemy == null)
                continue;
            
            if(enemy.tag != player.enemyTag)
                continue;
            if(enemy.GetComponent<AIPlayer_Enemy_turret>() != null && enemy.GetComponent<AIPlayer_Enemy_turret>().disabled)
                continue;
            if (enemy.GetComponent<AIPlayer_Enemy_turret_big>() != null && enemy.GetComponent<AIPlayer_Enemy_turret_big>().disabled)
                continue;
            
            curMag = Vector3.SqrMagnitude(enemy.transform.position - player.transform.position);
            if (curMag < sqrMag)
            {
                sqrMag = curMag;
                curTransform = enemy.transform;
            }
        }

        if (curTransform != null)
        {
            Vector3 tileDirection = curTransform.transform.position - player.transform.position;
            rotation = Quaternion.LookRotation(tileDirection);

        }
        player.animator.SetBool("Crouch", true);
        if(player.capsuleCollider != null)
        {
            // Uses half of ColliderHeight, not of the current height, so repeated calls give the
            // same value.
            player.capsuleCollider.height = (player.ColliderHeight / 2);
        }
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void EarlyCompletion()
    {
        Log.Write("CrouchShelterAction EARLY COMPILATION!!!");
        earlyCompletion = true;
    }
}
