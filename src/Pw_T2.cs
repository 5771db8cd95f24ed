/*
 * Ranged drain: a spinning projectile flies from the caster's weapon to an enemy, the enemy loses
 * a share of its maximum HP, and the caster heals a share of its own. Enter resolves the target
 * and resets the animation flags. Update plays the attack, spawns the projectile and waits for the
 * flight coroutine to set projectileAnimationEnd. Exit applies damage and healing and signals the
 * end of the parallel-world mode. When the caster has no weapon, Update still runs to its end,
 * skipping the animation and the projectile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Pw_T2 : ActiveSkill
{
	public const String KEY_ACTION_POINTS       = "ParallelWorld.Skill.T2.actionPoints";
	public const String KEY_COOLDOWN            = "ParallelWorld.Skill.T2.cooldown";
	public const String KEY_DAMAGE_PERCENT      = "ParallelWorld.Skill.T2.damagePercent";
	public const String KEY_RECOVERY_HP_PERCENT = "ParallelWorld.Skill.T2.recoveryHpPercent";
    Boolean animationAttack;
    GameObject targetGO;
    GameObject projectileInstance;
    GameObject projectile;
    Boolean projectileAnimationEnd;
    /// <summary>
    /// Interpolation factor for the projectile's flight, from 0 at the muzzle up to 1 at the
    /// target.
    /// </summary>
    Single LerpCoef;

    public Pw_T2(Player player) : base(player)
    {
        skillName = "Pw_T2";
        skillForTile.Add(TileHold.Enemy);

        descriptionLocalizationKey = "skill.Pw.T2";
    }

    public override void Init()
    {
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 0);
        cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 0);
        SkillRange = Single.PositiveInfinity;
    }

    public override void EarlyCompletion()
    {
    }

    public override void Enter()
    {
        base.Enter();
        // Resolved once and shared by Update, the flight coroutine and Exit; Exit checks it for
        // null before use.
        targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;

        animationAttack = false;
        LerpCoef = 0f;
        projectileAnimationEnd = false;
        projectile = GameManager.instance.GetComponent<SkillsManager>().GreenFireball;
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

        // Starts the attack animation once per cast, and only with a weapon equipped.
        if (player.playerInventory.currentWeapon != null && !animationAttack)
        {
            animationAttack = true;
            AttackAngle(targetGO);
            player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
        }

        // Waits for the animator to raise player.Attack. With no weapon there is no animation to
        // wait for, so it moves on at once.
        while (player.playerInventory.currentWeapon != null && !player.Attack)
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        // The drain effect and its sound play at the caster's feet even without a weapon.
        var surfaceFx = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().HealthDrainSurface, player.transform.position, Quaternion.identity) as GameObject;
        SFXManager.PlaySFX("ActiveSkill_" + this.skillName, surfaceFx.transform);
        UnityEngine.Object.Destroy(surfaceFx, 5f);


        yield return new WaitForSeconds(1f);

        player.animator.SetInteger("Attack", 0);

        // Without a weapon no projectile is fired and the flight counts as done, so the wait below
        // ends right away.
        if (player.playerInventory.currentWeapon != null)
        {
            projectileInstance = UnityEngine.Object.Instantiate(projectile, ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, ((FireArm)player.playerInventory.currentWeapon).pushPosition.rotation) as GameObject;
            CoroutineExecutor.instance.Execute(projectileAnimation());
        }
        else
        {
            projectileAnimationEnd = true;
        }

        player.Attack = false;

        while (!projectileAnimationEnd)
        {
            yield return new WaitForEndOfFrame();
        }
        // A short pause before the aim IK is released, then a final pause before Update ends.
        yield return new WaitForSeconds(0.2f);
        MainContextView.DispatchStrangeEvent(EventGlobal.E_PlayerIkAimEnd, player);
        yield return new WaitForSeconds(0.8f);
    }

    IEnumerator projectileAnimation() {
        Single target_height = targetGO.GetComponent<Collider>().bounds.size.y;
        // Aims at 60% of the target collider's height: a target 2 units tall is hit 1.2 units
        // above its origin.
        Vector3 projectileTargetPos = targetGO.transform.position + new Vector3(0f, target_height * 0.6f, 0f);
        // The factor grows by three times the frame time, about 0.05 per frame at 60 fps, so the
        // flight lasts about 20 frames. Lerp clamps at 1, which lands the projectile exactly and
        // ends the loop.
        while (projectileInstance.transform.position != projectileTargetPos) {
            LerpCoef = LerpCoef + (Time.deltaTime*3);
            projectileInstance.transform.position = Vector3.Lerp(((FireArm)player.playerInventory.currentWeapon).pushPosition.position, projectileTargetPos, LerpCoef);
            projectileInstance.transform.Rotate(Vector3.forward * 10);
            yield return new WaitForEndOfFrame();
        }
        var hitFx = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().HealthDrainHit, targetGO.transform.position + Vector3.up * 1.5f, Quaternion.identity) as GameObject;
        UnityEngine.Object.Destroy(hitFx, 3f);
        yield return new WaitForSeconds(0.8f);
        projectileAnimationEnd = true;
        yield break;
    }

    public override void Exit()
    {
        if (targetGO != null)
        {
            var targetIO = targetGO.GetComponent<Player>();
            if (targetIO != null)
            {

                AttackInfo attackInfo = new AttackInfo();
                attackInfo.hitEnum = AttackInfo.HitEnum.One_Shot;
                // Damage is a share of the target's maximum HP: 200 MaxHP at the default 0.3 gives
                // 60.
                attackInfo.damage = (Int32)(targetIO.resultParams.MaxHP * BalanceManager.Instance.GetF(KEY_DAMAGE_PERCENT, 0.3f));
                attackInfo.enemy = player;
                DamageTarget(targetIO, attackInfo);
            }
        }


        // Heals the caster by a share of its own maximum HP, capped at that maximum: with 250
        // MaxHP and 200 HP, +75 gives 275, cut back to 250. This happens even when no target
        // player was found.
        player.resultParams.HP += (Int32)(player.resultParams.MaxHP * BalanceManager.Instance.GetF(KEY_RECOVERY_HP_PERCENT,0.3f));
        if (player.resultParams.HP > player.resultParams.MaxHP)
            player.resultParams.HP = player.resultParams.MaxHP;

        if (projectileInstance != null)
        {
            UnityEngine.Object.Destroy(projectileInstance);
        }
        MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldDisable);
	}

    public override void CameraStart()
    {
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
        // Opaque icon tint, the same as in Pw_T2_Lep.
        get { return new Color32(0, 231, 29, 255); }
    }
}
