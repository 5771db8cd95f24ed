/*
 * Drone attack skill: it turns the drone toward a target player, draws a white line beam from the
 * drone's look point to the target's hit point with red flashes and a red impact effect, and on
 * exit puts a spinning red cross on the target and deals damage scaled by the drone owner's
 * Possesion stat. The constructor resolves the target tile and plays the sound. Enter stores the
 * target object, sizes the beam template and starts the turn coroutine. Update waits for the base
 * turn wait, launches the beam once and waits for projectileAnimation to set its end flag. Exit
 * then applies the damage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AIPlayer_drone_01_Tech_T1_2_Attack : ActiveSkill {
    UseDevice useDevice;
    Tile tileForSummon;
    Player targetPlayer;
    bool animationAttack = false;
    GameObject projectile;
    GameObject projectileInstance;
    bool projectileAnimationEnd = false;

    GameObject targetGO;
    GameObject cross;

    bool projectileStart;
    /// <summary>
    /// Used in Exit as damage = (int)(0.3 * Possesion * 10); an owner Possesion of 5 gives 15.
    /// </summary>
    float Possesion_damage_multiplier = 10f;

    public AIPlayer_drone_01_Tech_T1_2_Attack(Player player, Player targetPlayer) : base( player ) {
        // The tile is taken from the target player at construction, and Enter reads it back to
        // find the target object and the point to turn toward.
        _targetTile = MapManager.instance.IngameObjectToTile(targetPlayer);
        this.targetPlayer = targetPlayer;
        skillName = "AIPlayer_drone_01_Tech_T1_2_Attack";
        
        SFXManager.PlaySFX("AIPlayer_drone_01_Tech_T1_2_Attack", player.transform);
    }

    public override void Enter() {
        base.Enter();

        // targetGO is whatever stands on the stored tile; Update and projectileAnimation use its
        // HitPosition as the beam's end point.
        targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;
        projectileAnimationEnd = false;
        projectile = GameManager.instance.GetComponent<SkillsManager>().saber_shot;

        // Sets the y scale of the shared saber_shot template to the beam length, e.g. 6 units
        // between look point and hit position gives y = 6; the instance spawned in Update is
        // copied from this template.
        projectile.transform.localScale = new Vector3(projectile.transform.localScale.x, Vector3.Distance(player.LookFromPosition.position, targetGO.GetComponent<IngameObject>().HitPosition.transform.position), projectile.transform.localScale.z);



        // With no weapon the turn uses the default constructor; with one, the weapon's
        // AnimationSubMachine is passed to Turninng as well.
        if (player.playerInventory.currentWeapon == null)
        {
            turn = new Turninng(player, _targetTile.transform.position);
        }
        else
        {
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine);
        }

        // The turn runs as its own coroutine, and base.Update polls turn.finished, so the beam is
        // drawn only after the turn has ended.
        CoroutineExecutor.instance.Execute(turn.perform());

    }

    public override IEnumerator Update() {
        Log.Write("Update Attack");
        // Draining the base enumerator first puts its pause check and the wait for the turn ahead
        // of the beam.
        upd = base.Update();
        while (upd.MoveNext())
        {
            yield return upd.Current;
        }     
        // projectileStart stops a second beam from spawning; projectileAnimation sets it back to
        // false once the effects are scheduled.
        if (!projectileStart)
        {
            // The beam has two vertices, from the look point to the target's hit position, is 3
            // units wide and is white at both ends.
            projectileInstance = UnityEngine.Object.Instantiate(projectile, player.LookFromPosition.position, projectile.transform.rotation) as GameObject;
            projectileInstance.GetComponent<LineRenderer>().SetVertexCount(2);
            projectileInstance.GetComponent<LineRenderer>().SetWidth(3, 3);
            projectileInstance.GetComponent<LineRenderer>().SetPosition(0, player.LookFromPosition.position);
            projectileInstance.GetComponent<LineRenderer>().SetPosition(1, targetGO.GetComponent<IngameObject>().HitPosition.transform.position);
            projectileInstance.GetComponent<LineRenderer>().SetColors(Color.white, Color.white);
            CoroutineExecutor.instance.Execute(projectileAnimation());
            projectileStart = true;
        }
        // The enumerator does not end until projectileAnimation has set projectileAnimationEnd.
        while (!projectileAnimationEnd)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Spawns red flashes at both ends of the beam (the start one at size 0.5) and a red impact
    /// effect at the hit point. All of it happens in one step: the flashes are destroyed after 1 s,
    /// the impact after 4 s and the beam after 0.4 s. It then sets the end flag that Update waits
    /// on.
    /// </summary>
    private IEnumerator projectileAnimation()
    {
        GameObject projectileShotLightStart = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, player.LookFromPosition.position, Quaternion.identity) as GameObject;
        projectileShotLightStart.GetComponent<ParticleSystem>().startColor = Color.red;
        projectileShotLightStart.GetComponent<ParticleSystem>().startSize = 0.5f;
        // Calling Stop then Play restarts emission from the beginning.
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
        // The cross spawns 0.5 above the target's look point with the green cross's rotation. It
        // is then reparented to the target so it moves with it, and its local y is raised by a
        // further 0.2.
        cross = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().red_cross_particle, targetPlayer.LookFromPosition.transform.position + new Vector3(0, 0.5f, 0), GameManager.instance.GetComponent<SkillsManager>().green_cross_particle.transform.rotation) as GameObject;
        cross.transform.parent = targetPlayer.transform;
        cross.transform.localPosition = new Vector3(0, cross.transform.localPosition.y + 0.2f, 0);

        CoroutineExecutor.instance.Execute(RotateCross());

        // Damage uses the stat of the drone's owner, reached through the AIPlayer component, not
        // the drone's own stats.
        Player villain = player.gameObject.GetComponent<AIPlayer>().owner.GetComponent<Player>();
        AttackInfo attackInfo = new AttackInfo();
        attackInfo.enemy = player;
        attackInfo.evade = false;
        attackInfo.fall = false;
        attackInfo.hitEnum = AttackInfo.HitEnum.One_Shot;
        attackInfo.damage = (int)(0.3f * villain.resultParams.Possesion * Possesion_damage_multiplier);
        
        // DamageTarget sets hitEnum to One_Shot and weaponClass to Skill before HitDamage, so the
        // FireArm class set here is replaced.
        attackInfo.weaponClass = Weapons.WeaponClasses.FireArm;
        DamageTarget(targetPlayer, attackInfo);

    }

    public override void EarlyCompletion() {

    }

    private IEnumerator RotateCross()
    {
        // While the cross exists, each frame turns it 1 degree about the up axis and calls Destroy
        // with a 3 s delay; the loop ends once the object is gone.
        while (cross)
        {
            cross.transform.Rotate(Vector3.up, 1);
            yield return new WaitForEndOfFrame();
            UnityEngine.Object.Destroy(cross, 3f);
        }
    }
}
