/*
 * Drone attack skill that turns toward the target and shows the same white beam with red flashes
 * and impact effect, but deals no direct damage; on exit it adds a damage-over-time debuff to the
 * target instead. The constructor resolves the target tile and plays the sound. Enter resets the
 * per-cast flags, sizes the beam template and starts the turn. Update drains the base wait for
 * that turn, spawns the beam once and waits for projectileAnimation to flag its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AIPlayer_drone_01_Tech_T2_2_Attack : ActiveSkill {

    UseDevice useDevice;
    Tile tileForSummon;
    Player targetPlayer;
    bool animationAttack = false;
    GameObject projectile;
    GameObject projectileInstance;
    bool projectileAnimationEnd = false;
    float LerpCoef = 0f;

    GameObject targetGO;

    bool projectileStart;

    public AIPlayer_drone_01_Tech_T2_2_Attack(Player player, Player targetPlayer) : base( player ) {
        // The target tile is fixed at construction and later read in Enter to find the target
        // object and the turn point.
        _targetTile = MapManager.instance.IngameObjectToTile(targetPlayer);
        this.targetPlayer = targetPlayer;
        skillName = "AIPlayer_drone_01_Tech_T2_2_Attack";
        
        SFXManager.PlaySFX("AIPlayer_drone_01_Tech_T2_2_Attack", player.transform);
    }

    public override void Enter() {
        base.Enter();

        targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;
        animationAttack = false;
        LerpCoef = 0f;
        projectileAnimationEnd = false;


        projectile = GameManager.instance.GetComponent<SkillsManager>().saber_shot;
          // The y scale of the shared template is set to the beam length, e.g. 4 units apart gives
          // y = 4.
          projectile.transform.localScale = new Vector3(projectile.transform.localScale.x, Vector3.Distance(player.LookFromPosition.position, targetGO.GetComponent<IngameObject>().HitPosition.transform.position), projectile.transform.localScale.z);

        

        if (player.playerInventory.currentWeapon == null)
        {
            turn = new Turninng(player, _targetTile.transform.position);
        }
        else
        {
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine);
        }

        // Running the turn as a coroutine lets base.Update poll its finished flag.
        CoroutineExecutor.instance.Execute(turn.perform());

    }

    public override IEnumerator Update() {
        // Waits out any pause frame and the turn before the beam appears.
        upd = base.Update();
        while (upd.MoveNext())
        {
            yield return upd.Current;
        }
        // The guard gives one beam per run: 3 units wide, white, from the look point to the
        // target's hit position.
        if (!projectileStart)
        {
            projectileInstance = UnityEngine.Object.Instantiate(projectile, player.LookFromPosition.position, projectile.transform.rotation) as GameObject;
            projectileInstance.GetComponent<LineRenderer>().SetVertexCount(2);
            projectileInstance.GetComponent<LineRenderer>().SetWidth(3, 3);
            projectileInstance.GetComponent<LineRenderer>().SetPosition(0, player.LookFromPosition.position);
            projectileInstance.GetComponent<LineRenderer>().SetPosition(1, targetGO.GetComponent<IngameObject>().HitPosition.transform.position);
            projectileInstance.GetComponent<LineRenderer>().SetColors(Color.white, Color.white);
            CoroutineExecutor.instance.Execute(projectileAnimation());
            projectileStart = true;
        }
        // Holds Update until projectileAnimation has flagged its end.
        while (!projectileAnimationEnd)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Spawns red flashes at both beam ends and a red impact effect, then schedules their
    /// destruction (1 s, 1 s, 4 s) and the beam's (0.4 s) in a single step.
    /// </summary>
    private IEnumerator projectileAnimation()
    {
        GameObject projectileShotLightStart = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, player.LookFromPosition.position, Quaternion.identity) as GameObject;
        projectileShotLightStart.GetComponent<ParticleSystem>().startColor = Color.red;
        projectileShotLightStart.GetComponent<ParticleSystem>().startSize = 0.5f;
        projectileShotLightStart.GetComponent<ParticleSystem>().Stop();
        projectileShotLightStart.GetComponent<ParticleSystem>().Play();
        UnityEngine.Object.Destroy(projectileShotLightStart, 1f);
        GameObject projectileShotLightEnd = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, targetGO.GetComponent<IngameObject>().HitPosition.transform.position, Quaternion.identity) as GameObject;
        projectileShotLightEnd.GetComponent<ParticleSystem>().startColor = Color.red;
        projectileShotLightEnd.GetComponent<ParticleSystem>().Stop();
        projectileShotLightEnd.GetComponent<ParticleSystem>().Play();
        UnityEngine.Object.Destroy(projectileShotLightEnd, 1f);
        GameObject postEffect = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().healthEffect, targetGO.GetComponent<IngameObject>().HitPosition.transform.position, GameManager.instance.GetComponent<SkillsManager>().healthEffect.transform.rotation) as GameObject;
        postEffect.GetComponent<ParticleSystem>().startColor = Color.red;
        postEffect.GetComponent<ParticleSystem>().Play();
        UnityEngine.Object.Destroy(postEffect, 4f);
        UnityEngine.Object.Destroy(projectileInstance, 0.4f);
        projectileAnimationEnd = true;
        projectileStart = false;
        yield break;
    }

    public override void Exit() {
        // Each exit creates a new debuff, passing this drone as the attacker so the debuff can
        // credit the drone's owner.
        targetPlayer.debuffs.Add(new AIPlayer_drone_01_Tech_T2_2_Attack_Debuff(targetPlayer, player));
    }

    public override void EarlyCompletion() {

    }
}
