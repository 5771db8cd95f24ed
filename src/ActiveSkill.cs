/*
 * Base for targeted skills: it holds the target tile and range, clears the player's normal attack
 * flag, and runs the shared Enter, Update and Exit steps. Subclasses assign turn in Enter and
 * drain the base Update before their own effects, because it waits for that turn to finish.
 * DamageTarget, AttackAngle and CameraStart are helpers for hitting, aim animation and camera
 * framing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public abstract class ActiveSkill : Skill
{
    public Tile _targetTile;
    protected float skillRange = 0;
    private UserPlayer userPlayerDrone;
    /// <summary>
    /// A nonzero skillRange wins; 0, the default, falls back to the player's attackRange, so
    /// setting 0 restores the fallback.
    /// </summary>
    public float SkillRange {
        get {
            if (skillRange != 0)
                return skillRange;
            else
                return player.resultParams.attackRange;
        }
        set {
            skillRange = value;
        }
    }

    public FireArm.ClassWeaponType weaponTypeToUseSkill = FireArm.ClassWeaponType.any;

    protected Turninng turn;

    public ActiveSkill( Player player ) : base( player ) {
        userPlayerDrone = player as UserPlayer;
        // Clears the player's Attack flag as soon as a skill is built; Update clears it again each
        // run.
        player.Attack = false;
        FireArm currnetWeapon = player.playerInventory.currentWeapon as FireArm;
    }


    public override void Enter() {
        player.animator.SetBool("Aim", false);
        Log.Write( skillName, "size=21" );
    }
    protected System.Collections.IEnumerator upd;
    public override IEnumerator Update() {
        player.Attack = false;
        // When paused, it yields a single frame once; it does not loop until the pause ends.
        if (GameManager.pause)
            yield return new WaitForEndOfFrame();
        // Polls every 0.1 s; a null turn skips the wait entirely.
        while ( turn != null && !turn.finished ) {
            yield return new WaitForSeconds( .1f );
        }
    }
    public virtual void Init() {
        // Override for initialization during first frame of casting
    }
    public void use(Player player, Tile targetTile) {
        this.player = player;
        _targetTile = targetTile;
    }

    /// <summary>
    /// A null target or null info does nothing. Otherwise hitEnum and weaponClass are overwritten
    /// with One_Shot and Skill before the hit.
    /// </summary>
    protected virtual void DamageTarget( IngameObject target, AttackInfo attackInfo ) {
        if (target != null && attackInfo != null) {
            attackInfo.hitEnum = AttackInfo.HitEnum.One_Shot;
            attackInfo.weaponClass = Weapons.WeaponClasses.Skill;
            target.HitDamage( attackInfo );
        }

    }

    protected virtual void AttackAngle(GameObject targetGO) {
        if( targetGO != null ) {
            float playerHeight = targetGO.GetComponent<Collider>().bounds.size.y;
            Vector3 objectForward = new Vector3();
            Vector3 posForTargetObject = new Vector3();
            objectForward = player.LookFromPosition.forward;
            // Aims at 60% of the target collider's height, e.g. a height of 2 gives a point 1.2
            // above its position.
            posForTargetObject = (targetGO.transform.position
                                                            + new Vector3( 0f, playerHeight * 0.6f, 0f )
                                                            - player.LookFromPosition.position).normalized;
            // Only the pitch (x Euler) difference is used, and DeltaAngle keeps it within ±180
            // before the absolute value goes to AngleY.
            float angle = Mathf.DeltaAngle( Quaternion.LookRotation( objectForward ).eulerAngles.x,
                                           Quaternion.LookRotation( posForTargetObject ).eulerAngles.x );
            angle = Math.Abs( angle );
            player.animator.SetFloat( "AngleY", angle );
            player.animator.SetBool( "Aim", true );
            MainContextView.DispatchStrangeEvent( EventGlobal.E_PlayerIkAimStart, player );
        }
    }

    public override void CameraStart() {
        player.cameraShowMe = false;
        Player targetPlayer = MapManager.instance.TileToIngameObject(_targetTile) as Player;
        CameraAttackModel model = null;
        // A player target is framed by both its position and its look point; an empty tile is
        // framed by its position only. The callback turns cameraShowMe back on.
        if ( targetPlayer != null ) {
            model = new CameraAttackModel( new Vector3[] { player.transform.position, player.LookFromPosition.position }, 
                new Vector3[] { targetPlayer.transform.position, targetPlayer.LookFromPosition.position },
                delegate () { player.cameraShowMe = true; } );
        } else {
            model = new CameraAttackModel( new Vector3[] { player.transform.position, player.LookFromPosition.position },
                new Vector3[] { _targetTile.transform.position },
                delegate () { player.cameraShowMe = true; } );
        }

        MainContextView.DispatchStrangeEvent( EventGlobal.E_CameraAttack, model );
    }

    public override void Exit() {
        MainContextView.DispatchStrangeEvent( EventGlobal.E_PlayerIkAimEnd, player );
    }
}
