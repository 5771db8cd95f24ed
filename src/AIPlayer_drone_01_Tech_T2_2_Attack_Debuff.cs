/*
 * Damage-over-time debuff applied by the drone's T2_2 attack. The constructor sets a three-turn
 * duration, attaches a spinning red cross to the target's head (or hit point) and records the
 * owner of the attacking drone. useEveryTurn then hits the target for a fixed 20 damage credited
 * to that owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIPlayer_drone_01_Tech_T2_2_Attack_Debuff : DebuffSkill {
    private GameObject buff_effect;
    private Player _player;
    private int _skillLvl;
    private Player playerThatAttacked;
    private Player attackerOwner;

    public AIPlayer_drone_01_Tech_T2_2_Attack_Debuff(Player player, Player playerThatAttacked) {
        skillName = "AIPlayer_drone_01_Tech_T2_2_Attack_Debuff";
        _player = player;
        // buffAnimation keeps spinning the cross until TimePassed equals TimeOfEffect.
        TimeOfEffect = 3;
        TimePassed = 0;


        // Falls back to HitPosition, then to the root, when no child is named "Head".
        Transform aimPoint = FindChild( player.transform, "Head" );
        buff_effect = UnityEngine.Object.Instantiate( GameManager.instance.GetComponent<SkillsManager>().red_cross_particle, aimPoint.position, Quaternion.identity ) as GameObject;
        
        buff_effect.transform.parent = aimPoint;

        CoroutineExecutor.instance.Execute( buffAnimation() );
        this.playerThatAttacked = playerThatAttacked;
        attackerOwner = playerThatAttacked.gameObject.GetComponent<AIPlayer>().owner.GetComponent<Player>();


        SFXManager.PlaySFX("AIPlayer_drone_01_Tech_T2_2_Attack_Debuff", player.transform);
    }

    /// <summary>
    /// Searches every Transform under _parent, including _parent itself, and returns the first one
    /// named _name. Otherwise it returns the IngameObject's HitPosition, or _parent if that is
    /// null.
    /// </summary>
    private UnityEngine.Transform FindChild( UnityEngine.Transform _parent, string _name ) {
        Transform[] childs = _parent.GetComponentsInChildren<Transform>();
        Transform result = null;
        for( int i = 0; i < childs.Length; i++ )
            if( childs[i].name == _name ) {
                return childs[i];
            };

        result = _parent.GetComponent<IngameObject>().HitPosition;
        if( result == null ) {
            result = _parent;
        }

        return result;
    }

    public override void useEveryTurn(Player player) {

        Log.Write("DEBUFF USE");
        AttackInfo attackInfo = new AttackInfo();
        // The attacking drone's owner is resolved once, when the debuff is applied.
        attackInfo.enemy = attackerOwner;
        attackInfo.evade = false;
        attackInfo.fall = false;
        attackInfo.hitEnum = AttackInfo.HitEnum.One_Shot;
        attackInfo.weaponClass = Weapons.WeaponClasses.FireArm;
        // A fixed 20 per call, independent of any stat.
        attackInfo.damage = 20;

            player.HitDamage( attackInfo );
    }

    public override void use(Player player) {

    }


    public System.Collections.IEnumerator buffAnimation() {
        // Each frame turns the cross 1 degree; it is destroyed once TimePassed reaches
        // TimeOfEffect.
        while( TimePassed != TimeOfEffect ) {
            buff_effect.transform.Rotate( Vector3.up, 1 );
            yield return new WaitForEndOfFrame();
        }
        UnityEngine.Object.Destroy( buff_effect );


    }
}
