/*
 * Active ranged skill that fires an energy-sphere projectile from the equipped firearm at an enemy
 * tile and deals scaled weapon damage. Enter resolves the target object and starts the turning
 * action. Update runs the base sequence, triggers the attack animation once, waits for the
 * player's Attack flag, then spawns the projectile and waits for its flight coroutine to finish.
 * Exit applies damage with a temporarily replaced crit chance and writes the cooldown to the skill
 * slot. CameraStart builds the attack camera model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Warrior_T2_3 : ActiveSkill
{
    public const string KEY_ACTION_POINTS = "Agent.Skill.T2.actionPoints";
    public const string KEY_COOLDOWN = "Agent.Skill.T2.cooldown";
    public const string KEY_T1_CRIT_CHANCE = "Agent.Skill.T2.t1CritChancePercent";
    public const string KEY_DEFAULT_CRIT_CHANCE = "Agent.Skill.T2.defaultCritChancePercent";
    public const string KEY_DAMAGE_PERCENT = "Agent.Skill.T2.damagePercent";

    private FireArm fireArm;
    bool animationAttack;
    private GameObject projectile;
    private GameObject projectileInstance;
    private bool projectileAnimationEnd;
    private float LerpCoef;
    GameObject targetGO;

    public Warrior_T2_3(Player player) : base(player)
    {
        skillName = "Warrior_T2_3";
        skillForTile.Add(TileHold.Enemy);

        descriptionLocalizationKey = "skill.Agent.T2";
    }

    public override void Init()
    {
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 7);
        cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 6);
    }

    public override void EarlyCompletion()
    {
    }

    public override void Enter()
    {
        base.Enter();

        // targetGO is cached here because Update, projectileAnimation and Exit all read it.
        targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;

        // Per-use state is reset so each use starts its animation and flight from zero.
        animationAttack = false;
        LerpCoef = 0f;
        projectileAnimationEnd = false;

        SkillsManager skManager = GameManager.instance.GetComponent<SkillsManager>();
        projectile = skManager.EnergoSphere;

        if (player.playerInventory.currentWeapon == null)
        {
            turn = new Turninng(player, _targetTile.transform.position);
        }
        else
        {
            // Both branches build a Turninng toward the target tile; only the weapon branch passes
            // the weapon's animation submachine.
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
        }
        CoroutineExecutor.instance.Execute(turn.perform());
        return;
    }


    public override IEnumerator Update()
    {
        // The base sequence is stepped through by hand, forwarding each yielded value, before the
        // attack starts.
        upd = base.Update();
        while (upd.MoveNext())
            yield return upd.Current;
        
            
        if (player.playerInventory.currentWeapon != null)
        {
            // animationAttack is reset in Enter, so the attack animation is started once per use.
            if (!animationAttack)
            {
                animationAttack = true;
                AttackAngle(targetGO);
                player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
            }
        }

        // Polls every 0.1 s until player.Attack becomes true; the flag is cleared again right
        // after the projectile is launched.
        while (!player.Attack)
        {
            yield return new WaitForSeconds(0.1f);
        }

        player.animator.SetInteger("Attack", 0);

        // The weapon is cast to FireArm to read its pushPosition, which gives both the spawn point
        // and the rotation.
        projectileInstance = UnityEngine.Object.Instantiate(projectile, ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, ((FireArm)player.playerInventory.currentWeapon).pushPosition.rotation) as GameObject;
        CoroutineExecutor.instance.Execute(projectileAnimation());
        player.Attack = false;
        
        // Update ends only after projectileAnimation sets projectileAnimationEnd, that is, after
        // the hit effect has spawned.
        while (projectileAnimationEnd == false)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator projectileAnimation()
    {
        SkillsManager skManager = GameManager.instance.GetComponent<SkillsManager>();
        // The aim point is 60% of the target collider's height above its origin; for example, a
        // 2-unit-tall collider gives a point 1.2 units up.
        float target_height = targetGO.GetComponent<Collider>().bounds.size.y;
        Vector3 projectileTargetPos = targetGO.transform.position + new Vector3(0.0f, target_height * 0.6f, 0.0f);

        while (projectileInstance.transform.position != projectileTargetPos)
        {
            // LerpCoef grows by 5 per second, so t reaches 1 after about 0.2 s. Vector3.Lerp
            // clamps t at 1, which makes the position equal the target exactly and ends the loop.
            // The start point is re-read from pushPosition every frame.
            LerpCoef += Time.deltaTime * 5.0f;
            projectileInstance.transform.position = Vector3.Lerp(
                ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, 
                projectileTargetPos, 
                LerpCoef);
            yield return new WaitForEndOfFrame();
        }

        // The HeadshotHit effect at the aim point destroys itself after 3 s, independently of this
        // coroutine.
        var _hit = UnityEngine.Object.Instantiate(skManager.HeadshotHit, projectileTargetPos, Quaternion.identity) as GameObject;
        UnityEngine.Object.Destroy(_hit, 3.0f);
        projectileAnimationEnd = true;
        yield break;
    }

    public override void Exit()
    {
        // Crit chance is saved so the override below can be undone at the end of Exit.
        float old_critChance = player.resultParams.critChance;

        AttackInfo info = new AttackInfo();

        // ResultDamage fills info before the crit chance is overridden; the override is in place
        // only while DamageTarget runs.
        player.playerInventory.currentWeapon.ResultDamage(ref info, player, targetGO.GetComponent<Player>());

        // With Warrior_T1_3_Buff active the crit chance becomes the T1 value (default 1.0);
        // otherwise it becomes the default value (0.65).
        if (player.getBuffSkillByName("Warrior_T1_3_Buff") != null)
            player.resultParams.critChance = BalanceManager.Instance.GetF(KEY_T1_CRIT_CHANCE, 1.0f);
        else
            player.resultParams.critChance = BalanceManager.Instance.GetF(KEY_DEFAULT_CRIT_CHANCE, 0.65f);

        info.enemy = player;
        // Damage is scaled and truncated toward zero: 80 damage with a percent of 1.25 gives 100,
        // and the default 1.0 leaves it unchanged.
        info.damage = (int)((float)info.damage * BalanceManager.Instance.GetF(KEY_DAMAGE_PERCENT, 1.0f));
        DamageTarget(targetGO.GetComponent<Player>(), info);

        // The cooldown goes into the player's entry for this skill, located by getSkillSlot.
        player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;

        player.resultParams.critChance = old_critChance;

        // The projectile object is destroyed here rather than at the end of its flight.
        UnityEngine.Object.Destroy(projectileInstance);
    }

    public override void CameraStart()
    {
        // cameraShowMe stays false until the camera model invokes the callback that sets it back
        // to true.
        player.cameraShowMe = false;
        Player targetPlayer = MapManager.instance.TileToIngameObject(_targetTile) as Player;
        CameraAttackModel attackModel;

        if (targetPlayer != null)
        {
            // A separate one-shot damage roll here only supplies the crit flag for the camera; its
            // damage is not applied.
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
            // When the tile holds no Player, the camera frames the target tile position instead.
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
