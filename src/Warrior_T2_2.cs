/*
 * Fires a line-renderer beam at an enemy tile, then applies a debuff and damage. Enter resolves
 * the target GameObject and starts a Turninng coroutine. Update runs the base steps, triggers the
 * weapon's attack animation and waits for player.Attack. It then spawns the beam at the weapon's
 * push position and starts projectileAnimation. That coroutine measures the distance to the
 * target, steps AnimateLaser's three-state machine each frame and finally sets
 * projectileAnimationEnd, which Update waits on before ending the aim. Exit applies
 * Warrior_T2_2_Debuff and damage and starts the cooldown; CameraStart builds the attack camera
 * model.
 */
using System.Collections;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

/// <summary>
/// Класс скила: лазерный выстрел по вражеской фишке, который наносит урон
/// и накладывает на нее дебафф.
/// </summary>
public class Warrior_T2_2 : ActiveSkill
{
    #region keys
    public const string KEY_ACTION_POINTS   = "Stormtrooper.Skill.T2.actionPoints";
    public const string KEY_COOLDOWN        = "Stormtrooper.Skill.T2.cooldown";
    public const string KEY_TIME_OF         = "Stormtrooper.Skill.T2.timeOf";

    public const string KEY_ARMORAMOUNT = "Stormtrooper.Skill.T2.armorAmount";
    public const string KEY_REFLECTION_PERCENT = "Stormtrooper.Skill.T1.reflectionPercent"; 
    #endregion

    /// <summary>
    /// Beam tuning: texture tiles per world unit, travel speed in units per second, and how long
    /// the full beam holds before its tail follows.
    /// </summary>
    float scalePerUnit = 0.25f;
    float flySpeed = 40f;
    float stopTime = 0.1f;

    enum LaserState { Flying, Idling, Ending }
	GameObject laser;
	GameObject muzzleflash;
    GameObject impact;
    LineRenderer liner;
    LaserState curState;
    float passedDistance;
	float passedIdleTime;
	Vector3 firingVector = Vector3.forward;
	Vector3 linerStartPos = Vector3.zero;
	Vector3 linerEndPos = Vector3.zero;
	Material mat;
	FireArm fireArm;

    bool animationAttack;

    GameObject projectile;
    GameObject projectileInstance;
    bool projectileAnimationEnd;
    float LerpCoef;
    GameObject targetGO;


    /// <summary>
    /// This is only a starting value; projectileAnimation overwrites it with the measured distance
    /// to the target before the beam moves.
    /// </summary>
    public float distance = 5;
	private Vector3 targetPosition = Vector3.zero;

    public Warrior_T2_2(Player player) : base(player)
	{
		if (player == null) {
			Log.Write("no player", new string[] { "color=red" });
			return;
		}

		skillName = "Warrior_T2_2";

		skillForTile.Add(TileHold.Enemy);

        descriptionLocalizationKey = "skill.Stormtrooper.T2";

        activeInPVP = true;
    }

    public override void Init()
    {
        // Init reads the cost and the cooldown; Exit later writes this cooldown into the skill's
        // slot.
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 6);
        cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 7);
    }

    public override void EarlyCompletion()
    {
    }

    public override void Enter()
    {
        base.Enter();

        //////////////////// проверки не убирай! Может где-то реально вылетать.
        if (this._targetTile == null) { Log.Write("1", new string[] { "color=red" }); }
        if (MapManager.instance == null) { Log.Write("2", new string[] { "color=red" }); }
        if (player == null) { Log.Write("3", new string[] { "color=red" }); }
        if (MapManager.instance.TileToIngameObject(_targetTile) == null) { Log.Write("4", new string[] { "color=red" }); }

        // Any missing piece stops Enter before targetGO is set. Update then yields nothing further
        // while targetGO is null.
        if (this._targetTile == null || MapManager.instance == null ||
            MapManager.instance.TileToIngameObject(_targetTile) == null || player == null)
        {
            Log.Write("target or map or ingame to targettile or player = null", new string[] { "color=red" });
            return;
        }

        targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;

        animationAttack = false;
        LerpCoef = 0;
        projectileAnimationEnd = false;

        // Without a current weapon the turn uses only the target position; otherwise the weapon's
        // animation sub-machine is passed too.
        if (player.playerInventory.currentWeapon == null)
            turn = new Turninng(player, _targetTile.transform.position);
        else
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
        CoroutineExecutor.instance.Execute(turn.perform());
    }

    public override IEnumerator Update()
    {
        upd = base.Update();
        if (player == null || targetGO == null) {
			Log.Write ("player = null or target = null",new string[]{"color=red"});
			yield break;
		}
		
		while (upd.MoveNext())
        {
            yield return upd.Current;
        }
        // animationAttack makes the attack animation start once per use; Enter resets it.
        if (player != null && player.playerInventory.currentWeapon != null && !animationAttack)
        {
            animationAttack = true;
            AttackAngle(targetGO);
            player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
        }
        else
        {
            Log.Write("Player == nullor player current weapon null or not animation attacking", new string[] { "color=red" });
        }

		// Polls every 0.1 s until player.Attack turns true; Update clears the flag again once the
		// beam is spawned.
		while (player != null && !player.Attack)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
        if (player != null)
        {
            player.animator.SetInteger("Attack", 0);
            SFXManager.PlaySFX("ActiveSkill_" + skillName, player.transform);

            // The laser must exist before projectileAnimation starts, because StartFly reads its
            // transform and LineRenderer. The current weapon is cast to FireArm for its
            // pushPosition.
            laser = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().Breach, ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, ((FireArm)player.playerInventory.currentWeapon).pushPosition.rotation) as GameObject;
            CoroutineExecutor.instance.Execute(projectileAnimation());

            player.Attack = false;
            while (!projectileAnimationEnd)
			{
               yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(0.1f);
            MainContextView.DispatchStrangeEvent(EventGlobal.E_PlayerIkAimEnd, player);
        }
        else
        {
			Log.Write ("p;layer = null",new string[]{"color=red"});
		}
	}

    /// <summary>
    /// Load laser objects
    /// </summary>
    void LoadLaserVariables()
    {
        // liner and mat are fetched once and are reused on later calls while liner is set.
        if (laser == null)
        {
            Log.Write("laser null", new string[] { "color=red" });
            return;
        }

        if (liner == null)
        {
            liner = laser.GetComponent<LineRenderer>();
            mat = liner.material;
        }
    }

    /// <summary>
    /// Start flying the laser
    /// </summary>
    void StartFly()
	{
        LoadLaserVariables();

		curState = LaserState.Flying;
		linerStartPos = laser.transform.position;
		linerEndPos = linerStartPos;
		passedDistance = 0;
		passedIdleTime = 0;
		// Both points start at the muzzle. Point 0 is the moving head, and point 1 is the tail
		// that follows later.
		liner.SetPosition(0, linerStartPos);
		liner.SetPosition(1, linerStartPos);
		mat.mainTextureOffset = new Vector2(1, 1);
				
		muzzleflash = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().BreachMuzzleflash, laser.transform.position, laser.transform.rotation) as GameObject;
    }

    /// <summary>
    /// Deal with changing the laser
    /// Flying -> Idling -> Impact &  Flying -> Ending -> Done
    /// </summary>
    bool AnimateLaser()
    {
        if (laser == null)
        {
            Log.Write("Laser prefab wasn't instantiated! Skill: Warrior_T2_2", new string[] { "color=red" });
            return true;
        }

        // Returns true when the tail has reached the target and the objects are destroyed, or at
        // once when laser is missing. Otherwise it returns false, so the caller keeps looping.
        switch (curState)
        {
            case LaserState.Flying:
                // The head moves at 40 units per second. For a 10-unit shot it arrives after about
                // 0.25 s, roughly 15 frames at 60 fps, and the texture stretches to 2.5 tiles.
                liner.SetPosition(0, (linerStartPos + firingVector.normalized * passedDistance));
                passedDistance += Time.deltaTime * flySpeed;
                mat.mainTextureScale = new Vector2(passedDistance * scalePerUnit, 1);
                if (passedDistance > distance)
                {
                    // The impact effect spawns at targetPosition once the head passes the measured
                    // distance.
                    curState = LaserState.Idling;
                    impact = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().BreachImpact, targetPosition, Quaternion.identity) as GameObject;
                }
                return false;

            case LaserState.Idling:
                // The full beam holds for more than stopTime (0.1 s) while its texture scrolls by
                // flySpeed * scalePerUnit, 10 per second.
                mat.mainTextureOffset = new Vector2(mat.mainTextureOffset.x + flySpeed * Time.deltaTime * scalePerUnit, 1);
                passedIdleTime += Time.deltaTime;
                if (passedIdleTime > stopTime)
                {
                    // passedDistance is reset so the tail travels the same path from the muzzle.
                    passedDistance = 0;
                    curState = LaserState.Ending;
					if (muzzleflash != null) { GameObject.Destroy(muzzleflash); }
                }
                return false;

            case LaserState.Ending:
                // The tail moves at the same speed as the head, so the ending phase lasts as long
                // as the flight.
                liner.SetPosition(1, (linerStartPos + firingVector.normalized * passedDistance));
                passedDistance += Time.deltaTime * flySpeed;
                mat.mainTextureScale = new Vector2(1 - passedDistance * scalePerUnit, 1);
                if (passedDistance > distance)
                {
					if (impact != null) { GameObject.Destroy(impact); }
					if (laser != null) { GameObject.Destroy(laser); }
                    return true;
                }
                return false;
        }
        return false;
    }

    IEnumerator projectileAnimation()
    {
        StartFly();

        if (player == null)
        {
            Log.Write("player = null", new string[] { "color=red" });
            yield break;
        }

        GameObject projectileShotLightStart = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight,
            ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, Quaternion.identity) as GameObject;
        // A short yellow light at the muzzle, restarted with these settings and destroyed after 1
        // s.
        projectileShotLightStart.GetComponent<ParticleSystem>().startColor = Color.yellow;
        projectileShotLightStart.GetComponent<ParticleSystem>().startSize = 2f;
        projectileShotLightStart.GetComponent<ParticleSystem>().startLifetime = 0.2f;
        projectileShotLightStart.GetComponent<ParticleSystem>().Stop();
        projectileShotLightStart.GetComponent<ParticleSystem>().Play();
        Destroy(projectileShotLightStart, 1);

        float target_height = targetGO.GetComponent<Collider>().bounds.size.y;
        // The aim point is 60% up the target collider's height: for a 2-unit-tall collider it is
        // 1.2 above the target's position.
        Vector3 projectileTargetPos = targetGO.transform.position
            + new Vector3(0, target_height * 0.6f, 0);

        targetPosition = projectileTargetPos;

        // distance and firingVector come from the same vector. AnimateLaser normalizes
        // firingVector, so only its direction matters.
        distance = (projectileTargetPos - laser.transform.position).magnitude;
        firingVector = projectileTargetPos - laser.transform.position;
        while(!AnimateLaser())
        {
            yield return new WaitForEndOfFrame();
        }

        GameObject projectileShotLight = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, projectileTargetPos, Quaternion.identity) as GameObject;
        projectileShotLight.GetComponent<ParticleSystem>().startColor = Color.yellow;
        projectileShotLight.GetComponent<ParticleSystem>().startSize = 5f;
        projectileShotLight.GetComponent<ParticleSystem>().startLifetime = 0.3f;
        projectileShotLight.GetComponent<ParticleSystem>().Stop();
        projectileShotLight.GetComponent<ParticleSystem>().Play();
        Destroy(projectileShotLight, 1);

        // Setting this lets Update's wait loop finish.
        projectileAnimationEnd = true;
    }

    public override void Exit()
    {
        if (targetGO != null && player != null)
        {
            Player to = targetGO.GetComponent<Player>();
            if (to != null)
            {
                //дебафф на противника
                to.debuffs.Add(
                    new Warrior_T2_2_Debuff(
                        targetGO));
                // The debuff is added and stats are recalculated before ResultDamage and
                // DamageTarget run.
                to.recalcStatsAndParams(true);
                AttackInfo needAttack = new AttackInfo();
                needAttack.hitEnum = AttackInfo.HitEnum.One_Shot;
                player.playerInventory.currentWeapon.ResultDamage(ref needAttack, player, to);
                // enemy is set to the attacker after ResultDamage fills the AttackInfo and before
                // DamageTarget receives it.
                needAttack.enemy = player;
                DamageTarget(to, needAttack);
            }
            // Runs whether or not the target holds a Player and writes the cooldown read in Init.
            player.playerSkills[player.getSkillSlot(this)].cooldown = this.cooldown;
        }
        else
        {
            Log.Write("target go = null or player = null", new string[] { "color=red" });
        }
        if (projectileInstance != null)
        {
            GameObject.Destroy(projectileInstance);
        }
    }
    public override void CameraStart()
    {
        if (player == null || _targetTile == null) return;

        // cameraShowMe stays false until the camera model's callback sets it back to true.
        player.cameraShowMe = false;
        Player target = MapManager.instance.TileToIngameObject(_targetTile) as Player;
        CameraAttackModel model;
        if (target != null)
        {
            // A separate One_Shot AttackInfo is computed here only to tell the camera model
            // whether the hit is a crit.
            AttackInfo needAttack = new AttackInfo();
            needAttack.hitEnum = AttackInfo.HitEnum.One_Shot;
            player.playerInventory.currentWeapon.ResultDamage(ref needAttack, player, target);
            bool isCrit = needAttack.crit;
            model = new CameraAttackModel(
                    player,
                    target,
                    new Vector3[] { player.transform.position, player.LookFromPosition.position },
                    new Vector3[] { target.transform.position, target.LookFromPosition.position },
                    () =>
                    {
                        player.cameraShowMe = true;
                        return;
                    },
                    isCrit);
        }
        else
        {
            // When the tile holds no Player, the camera moves from the player's view to the tile's
            // position without a target.
            model = new CameraAttackModel(
                    new Vector3[] { player.transform.position, player.LookFromPosition.position },//camera position begin
                    new Vector3[] { _targetTile.transform.position },//camera position end
                    () =>
                    {
                        player.cameraShowMe = true;
                        return;
                    });
        }
        MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, model);
    }
}
