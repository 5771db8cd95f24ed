/*
 * Active skill aimed at an enemy tile. It fires a projectile at the target, takes some of the
 * caster's own health and causes an explosion around the target if the target's HP falls to zero.
 * CameraStart sends a camera-attack event, and Enter resolves the target object, resets the state
 * flags and turns the caster toward the tile. Update plays the attack animation, spawns the
 * projectile and starts projectileAnimation, then waits for projectileAnimationEnd and, if an
 * explosion started, for explosionEnd. Exit subtracts health and sets the cooldown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Kinekt_T3_1 : ActiveSkill {
    public const string KEY_ACTION_POINTS = "MilitaryKinetic.Skill.T3.actionPoints";
    public const string KEY_COOLDOWN = "MilitaryKinetic.Skill.T3.cooldown";

    FireArm fireArm;
	bool animationAttack;
	GameObject projectile;
	GameObject hit;
	private Lighting lighting;
	private GameObject projectileInstance;
	bool projectileAnimationEnd;
	float LerpCoef;
	GameObject targetGO;
	float projSpeed = 0.6f;

    public const string KEY_WEAPON_DAMAGE_COEFT = "MilitaryKinetic.Skill.T3.weaponDamageCoef";
    public const string KEY_HP_CONSUMPTION_PERC = "MilitaryKinetic.Skill.T3.HPconsumptionPerc";
    public const string KEY_EXPLOSION_RADIUS = "MilitaryKinetic.Skill.T3.explosionRadius";
	public const string KEY_EXPLOSION_DAMAGECOEF = "MilitaryKinetic.Skill.T3.explosionDamageCoef";

    private float weaponDamageCoef;
    private float HPconsumptionPerc;
    private float explosionRadius;
	private float explosionDamageCoef;

	/// <summary>
	/// projectileAnimation sets explosionStart when at least one enemy is in range, and any
	/// explosionHit sets explosionEnd when it finishes; Update waits on both flags.
	/// </summary>
	bool explosionStart;
	bool explosionEnd;

    public Kinekt_T3_1(Player player) : base(player) {
		skillName = "Kinekt_T3_1";
		skillForTile.Add(TileHold.Enemy);
		descriptionLocalizationKey = "skill.MilitaryKinetic.T3";
	}
	
	public override void Init()
	{
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS,10);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN,10);
		weaponDamageCoef = BalanceManager.Instance.GetF(KEY_WEAPON_DAMAGE_COEFT,1);
		HPconsumptionPerc = BalanceManager.Instance.GetF(KEY_HP_CONSUMPTION_PERC,0.2f);
		explosionRadius = BalanceManager.Instance.GetF(KEY_EXPLOSION_RADIUS,3);
		explosionDamageCoef = BalanceManager.Instance.GetF(KEY_EXPLOSION_DAMAGECOEF,2);
	}

    public override void EarlyCompletion() {
    }

    public override void CameraStart() {
		// Does nothing without a caster or a target tile. When the tile holds a Player the
		// player-to-player camera model is used; otherwise the model aims at the tile position.
		// Both callbacks restore cameraShowMe.
		if(player == null || this._targetTile == null)
		{
			return;
		}
		player.cameraShowMe = false;
        Player playerTarget = MapManager.instance.TileToIngameObject(_targetTile) as Player;
		CameraAttackModel m = null;
        if(playerTarget!= null)
        {
		
			bool crit = false;
			if(rand <= player.playerInventory.interf.weaponCritChanceModifier)
			{
				crit = true;
			}

			m = new CameraAttackModel(player,
                                      playerTarget,
                                      new Vector3[2]{player.transform.position, player.LookFromPosition.position},
                                      new Vector3[2]{playerTarget.transform.position, playerTarget.LookFromPosition.position},
                                      () => {
                                          player.cameraShowMe = true;
                                      }, crit);
        }else
        {
            m = new CameraAttackModel(new Vector3[2]{player.transform.position, player.LookFromPosition.position},
                                      new Vector3[1]{_targetTile.transform.position},
                                      () => {
                                          player.cameraShowMe = true;
                                      });
        }
        
        MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, m);
    }

    public override void Enter() {
		Debug.Log("KINEKT T3 1 ENTERED!");
		base.Enter ();
		// targetGO is resolved once here, and Update and the coroutines after it all use it.
		targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;
		animationAttack = false;
		LerpCoef = 0;
		projectileAnimationEnd = false;
		explosionStart = false;
		explosionEnd = false;

		projectile = GameManager.instance.GetComponent<SkillsManager>().SoreStabProjectile;
		
		// Without a weapon the caster turns with the default Turninng; with a weapon the turn uses
		// the weapon's AnimationSubMachine.
		if(player.playerInventory.currentWeapon == null)
		{
			turn = new Turninng(player, _targetTile.transform.position);
		}else
		{
			turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine,false);
		}
		CoroutineExecutor.instance.Execute(turn.perform());
	}

	public override IEnumerator Update () {
		upd = base.Update();
		
		while (upd.MoveNext())
		{
			yield return upd.Current;
		}
		
		// The attack animation is set only when a weapon is equipped. The wait below is skipped in
		// the same case, so an unarmed caster fires at once.
		if(player.playerInventory.currentWeapon != null && !animationAttack)
		{
			animationAttack = true;
			AttackAngle(targetGO.gameObject);
			player.animator.SetInteger ("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
		}
		
		// Polls every 0.1 seconds until the player's Attack flag turns true.
		while(player.playerInventory.currentWeapon != null && !player.Attack)
		{
			yield return new WaitForSeconds(0.1f);
		}

		player.animator.SetInteger ("Attack", 0);
		// An armed caster fires from the FireArm's pushPosition; an unarmed caster fires from
		// HitPosition.
		projectileInstance = Instantiate (projectile, player.playerInventory.currentWeapon != null ? (player.playerInventory.currentWeapon as FireArm).pushPosition.position : player.HitPosition.position, Quaternion.identity) as GameObject;
        projectileInstance.transform.LookAt(targetGO.transform);
		CoroutineExecutor.instance.Execute(projectileAnimation());

        // Update cannot finish until projectileAnimation sets projectileAnimationEnd.
        while (!projectileAnimationEnd)
        {
            yield return new WaitForEndOfFrame();
        }

		if(explosionStart)
		{
			while(!explosionEnd)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

	IEnumerator projectileAnimation()
	{
		yield return new WaitForSeconds(0.1f);
        AttackInfo attackSelf = new AttackInfo();
		attackSelf.hitEnum = AttackInfo.HitEnum.One_Shot;
		player.playerInventory.interf.ResultDamage(ref attackSelf, player, player);
		bool crit = false;
		if(rand <= player.playerInventory.interf.weaponCritChanceModifier)
		{
			crit = true;
		}
		attackSelf.crit = crit;
		attackSelf.critDamage = player.playerInventory.interf.weaponCritPower;
        attackSelf.enemy = player;
		// Self-damage is MaxHP*HPconsumptionPerc/100; with MaxHP 500 and the 0.2 fallback this
		// gives 500*0.2/100 = 1.
		attackSelf.damage = (int)(player.resultParams.MaxHP*HPconsumptionPerc/100);
		DamageTarget(player, attackSelf);
		yield return new WaitForEndOfFrame();
		float lerpCoef = 0f; 
		// At projSpeed 0.6 the flight lasts about 1.7 seconds, and both endpoints are re-read each
		// frame.
		while(lerpCoef < 1f)
		{
			projectileInstance.transform.position = Vector3.Lerp(player.HitPosition.position,
				                                      targetGO.GetComponent<IngameObject>().HitPosition.transform.position, lerpCoef);
			lerpCoef += Time.deltaTime*projSpeed;
			
			yield return new WaitForEndOfFrame();
		}

		CoroutineExecutor.instance.Execute(projectileDestruction(projectileInstance));
		Transform root = targetGO.transform.FindChild("Root");
		// The hit effect spawns where the projectile stopped and stays until the end of this
		// coroutine.
		GameObject hit = (GameObject)Instantiate(GameManager.instance.
			                                         GetComponent<SkillsManager>().
			                                         SoreStabHitEffect, projectileInstance.transform.position, Quaternion.identity);
		Destroy(projectileInstance,.5f);
		
		// Damage to the target lands 2 seconds after impact.
		yield return new WaitForSeconds(2f);
		AttackInfo attack = new AttackInfo();
		attack.hitEnum = AttackInfo.HitEnum.One_Shot;
		player.playerInventory.interf.ResultDamage(ref attack, player, targetGO.GetComponent<IngameObject>());
        // In networked play rand2 is forced to 1, so the crit depends only on whether
        // weaponCritChanceModifier reaches 1.
        float rand2 = UnityEngine.Random.Range(0f, 1f);
		// region mp active for every m/u
		if(NetworkingDataCacheModel.instance!=null && NetworkingDataCacheModel.instance.isNetworking)
		{
			rand2 = 1f;
		}
		bool crit2 = false;
		if(rand2 <= player.playerInventory.interf.weaponCritChanceModifier)
		{
			crit2 = true;
		}
		attack.crit = crit2;
		attack.critDamage = player.playerInventory.interf.weaponCritPower;
        attack.enemy = player;
		// Damage is scaled by weaponDamageCoef plus the caster's critChance; 40 base damage with a
		// coefficient of 1 and critChance 0.25 gives (int)(40*1.25) = 50.
		attack.damage = (int)(attack.damage*(weaponDamageCoef+player.resultParams.critChance));
		attack.crit = true;
		DamageTarget(targetGO.GetComponent<IngameObject>(), attack);
		yield return new WaitForSeconds(0.2f);
		// The explosion happens only if the target's HP is at zero or below 0.2 seconds after the
		// hit.
		if(targetGO.GetComponent<IngameObject>().resultParams.HP <= 0)
		{
			GameObject explosion = (GameObject)Instantiate(GameManager.instance.
			                                         GetComponent<SkillsManager>().
			                                         SoreStabExplosion, hit.transform.position, Quaternion.identity);
			explosionStart = false;
			
			List<Player> listPlayers = TurnManager.instance.GetPlayersList();
			for (int i = 0; i < listPlayers.Count; i++) {
				
				// Squared distances avoid a square root, so a radius of 3 catches enemy-tagged
				// players within 9 squared units. Distance is measured from targetGO, so the
				// target itself, at zero distance, is included when it has the enemy tag.
				if(listPlayers[i].tag == player.enemyTag && UnityEngine.Vector3.SqrMagnitude(targetGO.transform.position- listPlayers[i].transform.position) <= explosionRadius*explosionRadius)
				{
					
					explosionStart = true;
					CoroutineExecutor.instance.Execute(explosionHit(listPlayers[i]));
				}
			}
			
			Destroy(explosion,0.3f);
		}
		// This flag is set after every explosionHit has been launched, so Update reads a final
		// explosionStart once it stops waiting.
		projectileAnimationEnd = true;

		Destroy(hit);
    }

    IEnumerator projectileDestruction(GameObject projectile)
    {
        yield return new WaitForSeconds(1f);
        Destroy(projectile);
    }

	/// <summary>
	/// Each player caught in the blast gets a hit effect 1.5 units above them. After 2 seconds it
	/// takes weapon damage times explosionDamageCoef, which the fallback of 2 doubles.
	/// </summary>
	IEnumerator explosionHit(Player target)
	{
		if(target == null)
		{
			yield break;
		}
		GameObject hitExpl = (GameObject)Instantiate(GameManager.instance.
		                                             GetComponent<SkillsManager>().
		                                             SoreStabHitEffect,
		                                             target.transform.position + new Vector3(0, 1.5f, 0),
		                                             target.transform.rotation);
		yield return new WaitForSeconds(2f);
		// Checked again after the wait because the target may have been destroyed during those 2
		// seconds.
		if(target!=null)
		{
			AttackInfo attackExpl = new AttackInfo();
			attackExpl.hitEnum = AttackInfo.HitEnum.One_Shot;
			player.playerInventory.interf.ResultDamage(ref attackExpl, player, target);
			bool crit = false;
			if(rand <= player.playerInventory.interf.weaponCritChanceModifier)
			{
				crit = true;
			}
			attackExpl.crit = crit;
			attackExpl.critDamage = player.playerInventory.interf.weaponCritPower;
			attackExpl.enemy = player;
			attackExpl.damage = (int)(attackExpl.damage*explosionDamageCoef);
			
			DamageTarget(target, attackExpl);
		}
		
		if(hitExpl!=null)
		{
			Destroy(hitExpl);
		}
		// explosionEnd is one shared flag, so the first explosionHit to finish releases Update.
		explosionEnd = true;
	}

	public override void Exit () {
        // Exit subtracts MaxHP*HPconsumptionPerc from HP directly and truncates it; for example
        // 500*0.2 = 100.
        player.resultParams.HP -= (int)(player.resultParams.MaxHP*HPconsumptionPerc);
        player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
    }
}
