/*
 * Ranged attack that fires a spinning projectile from the caster's weapon at an enemy and then
 * deals damage equal to a share of the target's maximum HP. Enter resolves the target object and
 * resets the animation state. Update plays the attack animation, waits for the animator to raise
 * player.Attack, spawns the projectile and waits until the flight coroutine sets
 * projectileAnimationEnd. Exit applies the damage, removes the projectile and signals the end of
 * the parallel-world mode. Range is unlimited; action points and cooldown come from balance
 * settings and default to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Pw_T1 : ActiveSkill
{
	public const String KEY_ACTION_POINTS = "ParallelWorld.Skill.T1.actionPoints";
	public const String KEY_COOLDOWN = "ParallelWorld.Skill.T1.cooldown";
	public const String KEY_DAMAGE_PERCENT = "ParallelWorld.Skill.T1.damagePercent";
 
	/// <summary>
	/// Ensures the attack animation starts only once per cast.
	/// </summary>
	Boolean animationAttack;
	GameObject targetGO;
	GameObject projectileInstance;
	GameObject projectile;
	/// <summary>
	/// Set by projectileAnimation after the hit effect's delay; Update polls it to know the flight
	/// is over.
	/// </summary>
	Boolean projectileAnimationEnd;
	/// <summary>
	/// Interpolation factor for the flight, from 0 at the muzzle up to 1 at the target.
	/// </summary>
	Single LerpCoef;

	public Pw_T1(Player player):base(player)
	{
		skillName = "Pw_T1"; 
		skillForTile.Add(TileHold.Enemy);

		descriptionLocalizationKey = "skill.Pw.T1";
	}


	public override void Init()
	{
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 0);
		cooldown     = BalanceManager.Instance.GetI(KEY_COOLDOWN, 0);
		SkillRange = Single.PositiveInfinity;
	}

    public override void EarlyCompletion()
    {
    }

    public override void Enter()
    {
        base.Enter();
        // The target is resolved once here from the chosen tile and reused by Update, the flight
        // coroutine and Exit.
        targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;

        animationAttack = false;
        LerpCoef = 0f;
        projectileAnimationEnd = false;
        projectile = GameManager.instance.GetComponent<SkillsManager>().PurpleFireball;
		if (player.playerInventory.currentWeapon == null) { turn = new Turninng(this.player, this._targetTile.transform.position); } else { turn = new Turninng(this.player, this._targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false); }
        CoroutineExecutor.instance.Execute(turn.perform());
    }

    public override IEnumerator Update()
    {
        upd = base.Update();
        while (upd.MoveNext())
        {
            yield return upd.Current;
        }
        // Without a weapon there is no muzzle to fire from, so the animation and projectile steps
        // are skipped.
        if (player.playerInventory.currentWeapon == null)
            yield break;

        if (player.playerInventory.currentWeapon != null & !animationAttack)
        {
            animationAttack = true;
            AttackAngle(targetGO);
            player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
        }

        // Polls every 0.1 s until player.Attack is true; the flag is cleared after the projectile
        // spawns, so the next attack waits again.
        while (!player.Attack)
        {
            yield return new WaitForSeconds(0.1f);
        }

        var surfaceFx = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().EnergeticHitSurface, player.transform.position, Quaternion.identity) as GameObject;
        SFXManager.PlaySFX("ActiveSkill_" + this.skillName, surfaceFx.transform);
        UnityEngine.Object.Destroy(surfaceFx, 5f);


        yield return new WaitForSeconds(1f);

        player.animator.SetInteger("Attack", 0);

        // The cast assumes the current weapon is a FireArm with pushPosition.
        projectileInstance = UnityEngine.Object.Instantiate(projectile, ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, ((FireArm)player.playerInventory.currentWeapon).pushPosition.rotation) as GameObject;
        CoroutineExecutor.instance.Execute(projectileAnimation());

        player.Attack = false;

        while (!projectileAnimationEnd)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.15f);
        MainContextView.DispatchStrangeEvent(EventGlobal.E_PlayerIkAimEnd, player);
        yield return new WaitForSeconds(0.75f);
    }

    IEnumerator projectileAnimation()
    {
        // The aim point is 60% of the collider's height above the target's origin: a target 2
        // units tall is hit 1.2 units up.
        Single target_height = targetGO.GetComponent<Collider>().bounds.size.y;
        Vector3 projectileTargetPos = targetGO.transform.position + new Vector3(0f, target_height * 0.6f, 0f);
        // LerpCoef grows by three times the frame time, so the flight takes about a third of a
        // second, which at 60 fps is 0.05 per frame over 20 frames. Lerp clamps the factor at 1,
        // which puts the projectile exactly on the target and ends the loop.
        while (projectileInstance.transform.position != projectileTargetPos)
        {
            LerpCoef = LerpCoef + (Time.deltaTime * 3);
            // Each frame interpolates from the current muzzle position, so the path follows the
            // weapon if it moves.
            projectileInstance.transform.position = Vector3.Lerp(((FireArm)player.playerInventory.currentWeapon).pushPosition.position, projectileTargetPos, LerpCoef);
            projectileInstance.transform.Rotate(Vector3.forward * 10);
            yield return new WaitForEndOfFrame();
        }
        var hitFx = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().EnergeticHitHit, targetGO.transform.position + Vector3.up * 1.5f, Quaternion.identity) as GameObject;
        UnityEngine.Object.Destroy(hitFx, 3f);
        yield return new WaitForSeconds(0.8f);
        projectileAnimationEnd = true;
        yield break;
    }

    public override void Exit()
    {
        var targetIO = targetGO.GetComponent<Player>();
        if (targetIO != null)
        {

            AttackInfo attackInfo = new AttackInfo();
            attackInfo.hitEnum = AttackInfo.HitEnum.One_Shot;
            if (player.playerInventory.currentWeapon != null)
                player.playerInventory.currentWeapon.ResultDamage(ref attackInfo, player,targetIO);
            // Whatever the weapon computed, damage is replaced by a share of the target's maximum
            // HP: 200 MaxHP with the default 0.5 gives 100.
            attackInfo.damage = (Int32)(targetIO.resultParams.MaxHP * BalanceManager.Instance.GetF(KEY_DAMAGE_PERCENT, 0.5f));
            attackInfo.enemy = player;
            DamageTarget(targetIO, attackInfo);
        }

        if(projectileInstance != null)
        {
            UnityEngine.Object.Destroy(projectileInstance);
        }
        // The parallel-world mode is switched off after the hit and the projectile cleanup.
        MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldDisable);
	}

    public override void CameraStart()
    {
        // Hides the quick-time display and frames the camera between the caster's and the target's
        // positions and look points; the callback lets the camera follow the caster again.
        MainContextView.DispatchStrangeEvent(EventGlobal.E_QuickTimeHide);
        player.cameraShowMe = false;
        Player target = MapManager.instance.TileToIngameObject(this._targetTile).gameObject.GetComponent<Player>();
        CameraAttackModel attackModel = new CameraAttackModel(
                new[] { player.transform.position, player.LookFromPosition.position },
                new[] { target.transform.position, target.LookFromPosition.position },
                delegate {
                    player.cameraShowMe = true;
                });
        MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, attackModel);
    }

    public override Color32 ColorIcon
	{
        // Opaque icon tint, the same as in Pw_T1_Lep.
        get { return new Color32(227, 35, 244, 255); } 
    }
}
