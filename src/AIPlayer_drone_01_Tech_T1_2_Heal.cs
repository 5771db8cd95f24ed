/*
 * Drone heal skill: it turns the drone toward a target player, draws a thin green beam from its
 * look point to the target's hit point with flash and heal particles, and on exit restores 5% of
 * the target's maximum HP and shows a green cross. Construction fixes the target tile and plays
 * the sound. Enter prepares the beam template and starts the turn. Update waits for the turn and
 * then for the one-shot beam animation, and Exit applies the heal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AIPlayer_drone_01_Tech_T1_2_Heal : ActiveSkill {

    UseDevice useDevice;
    Tile tileForSummon;
    Player targetPlayer;
    GameObject cross;

    bool animationAttack = false;
    GameObject projectile;
    GameObject projectileInstance;
    bool projectileAnimationEnd = false;

    GameObject targetGO;

    bool projectileStart;

    public AIPlayer_drone_01_Tech_T1_2_Heal( Player player, Player targetPlayer) : base( player ) {
        // The target tile is resolved once here; Enter uses it for both the target object and the
        // turn point.
        _targetTile = MapManager.instance.IngameObjectToTile(targetPlayer);
        this.targetPlayer = targetPlayer;
        skillName = "AIPlayer_drone_01_Tech_T1_2_Heal";
        SFXManager.PlaySFX("AIPlayer_drone_01_Tech_T1_2_Heal", player.transform);
    }

    public override void Enter() {
        base.Enter();

        targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;
        animationAttack = false;
        projectileAnimationEnd = false;
        projectile = GameManager.instance.GetComponent<SkillsManager>().saber_shot;
        // Stretches the shared template along y to the look-point-to-hit-point distance before
        // Update instantiates it.
        projectile.transform.localScale = new Vector3(projectile.transform.localScale.x, Vector3.Distance(player.LookFromPosition.position, targetGO.GetComponent<IngameObject>().HitPosition.transform.position), projectile.transform.localScale.z);

        

        if (player.playerInventory.currentWeapon == null)
        {
            turn = new Turninng(player, _targetTile.transform.position);
        }
        else
        {
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine);
        }

        // base.Update waits on this turn's finished flag, so the beam follows the turn.
        CoroutineExecutor.instance.Execute(turn.perform());
    }

    public override IEnumerator Update() {
        // The base enumerator handles the pause wait and blocks until the turn finishes.
        upd = base.Update();
        while (upd.MoveNext())
        {
            yield return upd.Current;
        }
        // The flag allows a single beam per run; this beam is 0.5 wide and green at both ends.
        if (!projectileStart)
        {
            projectileInstance = UnityEngine.Object.Instantiate(projectile, player.LookFromPosition.position, projectile.transform.rotation) as GameObject;
            projectileInstance.GetComponent<LineRenderer>().SetVertexCount(2);
            projectileInstance.GetComponent<LineRenderer>().SetWidth(0.5f, 0.5f);
            projectileInstance.GetComponent<LineRenderer>().SetPosition(0, player.LookFromPosition.position);
            projectileInstance.GetComponent<LineRenderer>().SetPosition(1, targetGO.GetComponent<IngameObject>().HitPosition.transform.position);
            projectileInstance.GetComponent<LineRenderer>().SetColors(Color.green, Color.green);
            CoroutineExecutor.instance.Execute(projectileAnimation());
            projectileStart = true;
        }
        // Update ends only after projectileAnimation has flagged that its effects are spawned.
        while (!projectileAnimationEnd)
        {
            yield return new WaitForEndOfFrame();
        }

    }

    public override void Exit() {
        // The heal applies only below maximum HP; at full HP nothing changes and no cross appears.
        if (targetPlayer.resultParams.HP < targetPlayer.resultParams.MaxHP)
        {
            // The amount is truncated: MaxHP 150 gives (int)7.5 = 7, and any MaxHP below 20 gives
            // 0.
            targetPlayer.resultParams.HP += (int)(targetPlayer.resultParams.MaxHP * 0.05f);
            // Clamp to the cap: HP 148 of 150 plus 7 gives 155, which is set back to 150.
            if (targetPlayer.resultParams.HP > targetPlayer.resultParams.MaxHP)
            {
                targetPlayer.resultParams.HP = targetPlayer.resultParams.MaxHP;
            }
            // The green cross sits 0.5 above the look point, is parented to the target and then
            // raised a further 0.2 in local y.
            cross = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().green_cross_particle, targetPlayer.LookFromPosition.transform.position + new Vector3(0, 0.5f, 0), GameManager.instance.GetComponent<SkillsManager>().green_cross_particle.transform.rotation) as GameObject;
            cross.transform.parent = targetPlayer.transform;
            cross.transform.localPosition = new Vector3(0, cross.transform.localPosition.y + 0.2f, 0);

            CoroutineExecutor.instance.Execute(RotateCross());
        }
    }

    public override void EarlyCompletion() {
	}

    

    /// <summary>
    /// Unlike the attack variant, the particles keep their prefab colours. The flashes live 1 s,
    /// the heal effect 3 s and the beam 0.5 s. The end flag is set and projectileStart is cleared
    /// in the same single step.
    /// </summary>
    private IEnumerator projectileAnimation()
    {
        GameObject projectileShotLightStart = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, player.LookFromPosition.position, Quaternion.identity) as GameObject;
        projectileShotLightStart.GetComponent<ParticleSystem>().startSize = 0.5f;
        projectileShotLightStart.GetComponent<ParticleSystem>().Stop();
        projectileShotLightStart.GetComponent<ParticleSystem>().Play();
        UnityEngine.Object.Destroy(projectileShotLightStart, 1f);
        GameObject projectileShotLightEnd = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, targetGO.GetComponent<IngameObject>().HitPosition.transform.position, Quaternion.identity) as GameObject;
        projectileShotLightEnd.GetComponent<ParticleSystem>().Stop();
        projectileShotLightEnd.GetComponent<ParticleSystem>().Play();
        UnityEngine.Object.Destroy(projectileShotLightEnd, 1f);
        GameObject postEffect = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().healthEffect, targetGO.GetComponent<IngameObject>().HitPosition.transform.position, GameManager.instance.GetComponent<SkillsManager>().healthEffect.transform.rotation) as GameObject;
        postEffect.GetComponent<ParticleSystem>().Play();
        UnityEngine.Object.Destroy(postEffect, 3f);
        UnityEngine.Object.Destroy(projectileInstance, 0.5f);
        projectileAnimationEnd = true;
        projectileStart = false;
        yield break;
    }

    private IEnumerator RotateCross()
    {
        // While the cross exists, each frame calls Destroy with a 3 s delay; this loop does not
        // rotate it.
        while (cross)
        {
            yield return new WaitForEndOfFrame();
            UnityEngine.Object.Destroy(cross, 3f);
        }
    }
}
