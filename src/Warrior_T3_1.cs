/*
 * Active skill for winch-type weapons that launches a solid shot from above the player at an enemy
 * and deals damage based on the weapon's maximum damage. Enter resolves the target and starts
 * turning. Update waits for the base sequence and the Attack flag, plays the skill sound, runs the
 * flight coroutine and then dispatches an IK aim end event. The flight coroutine spawns and moves
 * the projectile, then replaces it with a tinted light burst and a hit effect. Exit applies damage
 * and shortens the cooldown when the hit leaves the target at zero HP or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Warrior_T3_1 : ActiveSkill
{
    public const string KEY_ACTION_POINTS = "Destructor.Skill.T3.actionPoints";
    public const string KEY_COOLDOWN = "Destructor.Skill.T3.cooldown";
    public const string KEY_DAMAGE_PERCENT = "Destructor.Skill.T3.damagePercent";
    /// <summary>
    /// Amount subtracted from the base cooldown when this hit leaves the target at zero HP or
    /// below.
    /// </summary>
    public const string KEY_DEADE_COOLDOWN = "Destructor.Skill.T3.deadCooldown";

    bool animationAttack;
    private GameObject projectile;
    private GameObject projectileInstance;
    private bool projectileAnimationEnd;
    GameObject targetGO;
    private float LerpCoef;

    public Warrior_T3_1(Player player) : base(player)
    {
        skillName = "Warrior_T3_1";
        skillForTile.Add(TileHold.Enemy);

        descriptionLocalizationKey = "skill.Destructor.T3";

        weaponTypeToUseSkill = FireArm.ClassWeaponType.winch;
    }

    public override void Init()
    {
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 5);
        cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 10);
    }

    public override void EarlyCompletion()
    {
        
    }

    public override void Enter()
    {
        base.Enter();
        // Without a target object, only the currently assigned turn is run, and targetGO and the
        // per-use flags keep their values from any previous use.
        if (_targetTile == null || player == null || MapManager.instance == null || _targetTile == null ||
         MapManager.instance.TileToIngameObject(_targetTile) == null)
        {
            CoroutineExecutor.instance.Execute(turn.perform());
            return;
        }
        targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;

        // Per-use flags and the lerp coefficient are reset so a second use starts its flight from
        // zero.
        animationAttack = false;
        projectileAnimationEnd = false;
        LerpCoef = 0f;

        SkillsManager skManager = GameManager.instance.GetComponent<SkillsManager>();
        projectile = skManager.SolidShotProjectile;

        if (player.playerInventory.currentWeapon == null)
        {
            turn = new Turninng(player, _targetTile.transform.position);
        }
        else
        {
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
        }
        CoroutineExecutor.instance.Execute(turn.perform());
        return;
    }
    

    public override IEnumerator Update()
    {
        
        upd = base.Update();
        // base.Update() is created before the null check but is only iterated when a player
        // exists.
        if (player == null)
        {
            yield break;
        }
        while (upd.MoveNext())
            yield return upd.Current;


        if (player.playerInventory.currentWeapon != null)
        {
            if (!animationAttack)
            {
                animationAttack = true;
                AttackAngle(targetGO);
                player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
            }
        }

        // The loop also ends if the player is destroyed mid-wait, in which case the launch block
        // below is skipped.
        while (player != null && !player.Attack)
        {
            yield return new WaitForSeconds(0.1f);
        }


        if (player != null)
        {
            player.animator.SetInteger("Attack", 0);
            // The sound key is built from skillName, giving ActiveSkill_Warrior_T3_1.
            SFXManager.PlaySFX("ActiveSkill_" + skillName, player.transform);

            CoroutineExecutor.instance.Execute(projectileAnimation());
            player.Attack = false;


            while (projectileAnimationEnd == false)
            {
                yield return new WaitForEndOfFrame();
            }
            // An extra 0.1 s pause after the hit effects comes before the IK aim end event is
            // dispatched.
            yield return new WaitForSeconds(0.1f);

            MainContextView.DispatchStrangeEvent(EventGlobal.E_PlayerIkAimEnd, player);
        }
    }

    private IEnumerator projectileAnimation()
    {
        if (player == null || targetGO == null)
        {
            yield break;
        }
        SkillsManager skManager = GameManager.instance.GetComponent<SkillsManager>();
        float target_height = targetGO.GetComponent<Collider>().bounds.size.y;
        Vector3 projectileTargetPos = targetGO.transform.position + new Vector3(0.0f, target_height * 0.6f, 0.0f);
        // The start point is fixed at 1.2 units above the player's origin, and the projectile is
        // spawned there with the player's rotation.
        Vector3 projectilStartPos = player.transform.position + Vector3.up * 1.2f;
        projectileInstance = UnityEngine.Object.Instantiate(projectile,(player.transform.position + Vector3.up * 1.2f), player.transform.rotation) as GameObject ;

        Transform projTransform = projectileInstance.transform;
        while (projTransform.position != projectileTargetPos)
        {
            // LerpCoef grows by 3 per second, so the flight takes about a third of a second before
            // Lerp clamps at the target. At 60 fps, t rises by 0.05 a frame and arrives after 20
            // frames.
            LerpCoef += Time.deltaTime * 3.0f;
            projTransform.position = Vector3.Lerp( projectilStartPos, projectileTargetPos, LerpCoef);
            yield return new WaitForEndOfFrame();
        }

        GameObject.Destroy(projectileInstance);

        GameObject projectileShotLightEnd = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight,
            targetGO.GetComponent<IngameObject>().HitPosition.transform.position, Quaternion.identity) as GameObject;
        // The light burst is tinted orange and enlarged. Stop then Play restarts the particle
        // system, so the new start settings apply from its first particle.
        projectileShotLightEnd.GetComponent<ParticleSystem>().startColor = new Color32(255, 142, 0, 255);
        projectileShotLightEnd.GetComponent<ParticleSystem>().startSize = 4;
        projectileShotLightEnd.GetComponent<ParticleSystem>().Stop();
        projectileShotLightEnd.GetComponent<ParticleSystem>().Play();
        GameObject.Destroy(projectileShotLightEnd, 1.0f);

        // The light burst lives 1 s and the hit effect 2 s, both placed at the target's
        // HitPosition.
        var hitFX = UnityEngine.Object.Instantiate(skManager.SolidShotHit, 
            targetGO.GetComponent<IngameObject>().HitPosition.transform.position, Quaternion.identity) as GameObject;
        UnityEngine.Object.Destroy(hitFX, 2.0f);
        projectileAnimationEnd = true;
        yield break;
    }

    public override void Exit()
    {
        AttackInfo info = new AttackInfo();
        if (player != null && targetGO != null)
        {
            // ResultDamage still fills the other fields of info, but its damage value is
            // overwritten on the next line.
            player.playerInventory.currentWeapon.ResultDamage(ref info, player, targetGO.GetComponent<Player>());
            // Damage ignores the rolled value and is weaponDamageMax times the percent, truncated.
            // For example, max 40 with the default 1.5 gives 60.
            info.damage = (int)((float)player.playerInventory.currentWeapon.weaponDamageMax * BalanceManager.Instance.GetF(KEY_DAMAGE_PERCENT, 1.5f));
            info.enemy = player;
            DamageTarget(targetGO.GetComponent<Player>(), info);

            // HP is read after DamageTarget, so this checks whether this hit left the target at
            // zero HP or below.
            if (targetGO.GetComponent<Player>().resultParams.HP <= 0)
            {
                // The kill cooldown is the base minus the dead reduction: with defaults, 10 − 7 =
                // 3. If the reduction exceeds the base (for example 4 − 7), it clamps to 0. The
                // cooldown field is rewritten on every use.
                cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 10) - BalanceManager.Instance.GetI(KEY_DEADE_COOLDOWN, 7);
                if (cooldown < 0)
                    cooldown = 0;
            }
            else
            {
                cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 10);
            }

            player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;

        }
    }

    public override void CameraStart()
    {
        // A one-shot roll here supplies only the crit flag shown by the camera; when the tile
        // holds no Player, the camera frames the tile instead.
        player.cameraShowMe = false;
        Player targetPlayer = MapManager.instance.TileToIngameObject(_targetTile) as Player;
        CameraAttackModel attackModel;

        if (targetPlayer != null)
        {
            AttackInfo info = new AttackInfo();
            info.hitEnum = AttackInfo.HitEnum.One_Shot;
            player.playerInventory.currentWeapon.ResultDamage(ref info, player, targetPlayer);

            bool crit = info.crit;

            attackModel = new CameraAttackModel(
                player, targetPlayer,
                new Vector3[] { player.transform.position, player.LookFromPosition.position },
                new Vector3[] { targetPlayer.transform.position, targetPlayer.LookFromPosition.position }, () =>
                {
                    player.cameraShowMe = true;
                }, crit
                );
        }
        else
        {
            attackModel = new CameraAttackModel(
                new Vector3[] { player.transform.position, player.LookFromPosition.position },
                new Vector3[] { this._targetTile.transform.position }, () =>
                {
                    player.cameraShowMe = true;
                }
                );
        }



        MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, attackModel);
    }
}
