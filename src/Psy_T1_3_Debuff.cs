/*
 * Damage-over-time debuff that can jump to another enemy when its host dies. Each useEveryTurn
 * deals a share of the caster's weapon damage. Two frames later, checkKill looks for a living
 * enemy within spreadRadius of a dead host and gives the first one found a projectile and a new
 * copy built with nextTurnDamage true. buffAnimation restores the caster's Psy_T1_3 cooldown only
 * from a copy that ends without spreading. As a result, the 9999 cooldown set by the skill lasts
 * until the last copy in the chain expires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Psy_T1_3_Debuff : DebuffSkill {
	private GameObject buff_effect;
	private GameObject _target;
	private Player _player;
	
	private float spreadRadius;
	private float damageFromNeiroPerc;

	private bool targetKilled;
	private bool nextTurn;

	/// <summary>
	/// nextTurnDamage marks a copy created by spreading. Such a copy lasts one turn longer and
	/// deals damage only once TimePassed exceeds 1.
	/// </summary>
	public Psy_T1_3_Debuff (GameObject target, Player player, bool nextTurnDamage = false) {
		if (target == null || player == null) {
			return;	
		}
		skillName = "Psy_T1_3_Debuff";
		_target = target;
		_player = player;
		targetKilled = false;
		nextTurn = nextTurnDamage;
		// With the default duration 3, a direct cast gets TimeOfEffect 3 and a spread copy gets 4.
		// Negative balance values are clamped to 0.
		TimeOfEffect = (nextTurnDamage == false) ? BalanceManager.Instance.GetI("MediumMaster.Skill.T1.duration", 3) : (BalanceManager.Instance.GetI("MediumMaster.Skill.T1.duration", 3)+1);
		if (TimeOfEffect <= 0) {
			TimeOfEffect = 0;			
		}
		TimePassed = 0;
		DebuffSkill debuf = target.GetComponent<IngameObject> ().getDebuffSkillByName (skillName);
		// A recast, or a spread onto a host that already has this debuff, only resets the existing
		// copy's timer. The new instance flags itself and removes itself on its next use or
		// useEveryTurn call.
		if (debuf != null) {
			debuf.TimePassed = 0;
			debuf.TimeOfEffect = TimeOfEffect;
			onDeleteDebuf = true;
			return;
		}
		spreadRadius = BalanceManager.Instance.GetF("MediumMaster.Skill.T1.spreadRadius", 5);
		damageFromNeiroPerc = BalanceManager.Instance.GetF("MediumMaster.Skill.T1.damageFromNeiroPerc", 0.5f);
		// The visual is attached to the host's Neck (or its fallback), not to the caster, so it
		// moves with the debuffed player.
		Transform neckHit = FindChild (target.transform, "Neck");
		buff_effect = (GameObject)GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().MassChannelDebuff, neckHit.position, Quaternion.identity);
		buff_effect.transform.parent = neckHit;

		SFXManager.PlaySFX ("ActiveSkill_" + skillName, buff_effect.transform);
		CoroutineExecutor.instance.Execute (buffAnimation());
	}
	Transform FindChild(Transform _parent, string _name){
		Transform[] children = _parent.GetComponentsInChildren<Transform>();
		Transform Tchild = null;
		for(int i = 0; i < children.Length; i++){
			if(children[i].name == _name){
				return children[i];
			}
		}
		Tchild = _parent.GetComponent<IngameObject>().HitPosition;
		if(Tchild == null){
			Tchild = _parent; 
		}
		return Tchild;
	}
	public override void useEveryTurn (Player target) {
		if (onDeleteDebuf && target != null) {
			target.debuffs.Remove(this);
			return;
		} 
		if (target == null || _player == null) {
			return;	
		}
		// Direct casts deal damage on every call; spread copies deal damage only once TimePassed
		// is above 1.
		if (nextTurn == false || (nextTurn == true && TimePassed > 1)) {
			AttackInfo attack = new AttackInfo ();
			attack.hitEnum = AttackInfo.HitEnum.One_Shot;
			_player.playerInventory.interf.ResultDamage (ref attack, _player, target.GetComponent<IngameObject> ());
			float chance = UnityEngine.Random.Range (0f, 1f);
			// In a networked game the roll is forced to 1, so a crit happens only when the crit
			// chance modifier is at least 1. The outcome then does not depend on a local random
			// number.
			if(NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking) {
				chance = 1;
			}
			bool isCrit = false;
			if (chance <= _player.playerInventory.interf.weaponCritChanceModifier) {
				isCrit = true;
			}
			attack.crit = isCrit;
			attack.critDamage = _player.playerInventory.interf.weaponCritPower;
			attack.enemy = _player;
			// The weapon damage is scaled and cut down: with the default 0.5, 45 becomes 22.
			attack.damage = (int)(attack.damage * damageFromNeiroPerc);
			target.HitDamage (attack);
			// checkKill waits two frames before reading the host's HP.
			CoroutineExecutor.instance.Execute (checkKill (target));
		} 
	}
	public override void use (Player player) {
		if (onDeleteDebuf) {
			player.debuffs.Remove(this);
		}
	}
	/// <summary>
	/// A single kill spreads the debuff to at most one enemy. The break follows the first living
	/// enemy inside the radius, whether or not its projectile could be spawned.
	/// </summary>
	IEnumerator checkKill(Player target){
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (target != null && target.resultParams != null && target.resultParams.HP <= 0) {//if target killed
			List<Player> players = TurnManager.instance.GetPlayersList();
			foreach (Player item in players) {//search other targets in spread Radius 
				if (item != null && _player != null && target != null) {
					if(item.tag == _player.enemyTag && !(item.resultParams != null && item.resultParams.HP <= 0)){
						// The comparison on squared distance is strict: the default radius 5 needs
						// a squared distance under 25, so an enemy exactly 5 away is not reached.
						if(Vector3.SqrMagnitude(item.transform.position - target.transform.position) < spreadRadius*spreadRadius && GameManager.instance != null){
							SkillsManager skills = GameManager.instance.GetComponent<SkillsManager>();
							if (skills != null) {
								GameObject projectile = skills.MassChannelProjectile; 
								if (projectile != null && target.HitPosition != null) {
									GameObject projectileInstance = (GameObject)GameObject.Instantiate (projectile, target.HitPosition.transform.position, Quaternion.identity);
									if (projectileInstance != null && projectileInstance.transform != null) {
										projectileInstance.transform.LookAt (target.HitPosition.transform);
										CoroutineExecutor.instance.Execute (projectileAnimation (projectileInstance, item));
										if (item.debuffs != null && item.gameObject != null && _player != null) {
											Psy_T1_3_Debuff debuf = new Psy_T1_3_Debuff (item.gameObject, _player, true);
											if (debuf != null) {
												item.debuffs.Add (debuf);
												// Marks that this copy passed the effect on, which
												// stops its buffAnimation from restoring the skill's
												// cooldown.
												targetKilled = true;
											}
										}
									}
								}
							}
							break;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Flies from the original host's HitPosition to newTarget at 1.5 per second, about two thirds
	/// of a second. It stops early if the host has lost its Player component.
	/// </summary>
	IEnumerator projectileAnimation(GameObject projectileInstance, Player newTarget) {// update pos
		float lerpCoef = 0;
		Player targetPlayer = _target.GetComponent<Player>();
		while (lerpCoef < 1 && targetPlayer != null) {
			projectileInstance.transform.position = Vector3.Lerp(targetPlayer.HitPosition.transform.position, newTarget.HitPosition.transform.position, lerpCoef);
			lerpCoef += Time.deltaTime * 1.5f;
			yield return new WaitForEndOfFrame();
		}
		GameObject hitFX = (GameObject)GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().MassChannelHit, projectileInstance.transform.position, Quaternion.identity);
		GameObject.Destroy(hitFX, 3f);
		CoroutineExecutor.instance.Execute(projectileDestruction(projectileInstance));
	}
	/// <summary>
	/// Each step here is optional, and the projectile is always destroyed after three seconds.
	/// </summary>
	IEnumerator projectileDestruction(GameObject projectile) {
		if (projectile == null) {
			yield break;
		}
		var head = projectile.transform.FindChild("Head");
		if (head != null) {
			head.gameObject.SetActive(false);
		}
		var tail = projectile.transform.FindChild("Tail");
		if (tail != null) {
			var tailPS = tail.GetComponent<ParticleSystem>();
			if (tailPS != null) {
				tailPS.Stop();
			}
		}
		yield return new WaitForSeconds(3f);
		GameObject.Destroy(projectile);
	}
	public IEnumerator buffAnimation() {
		// Also ends when the host dies, so after a kill the visual clears a second later instead
		// of waiting out the full duration.
		while (TimePassed != TimeOfEffect && _target != null && _target.GetComponent<Player>().resultParams.HP > 0) {
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds(1f);
		GameObject.Destroy (buff_effect);
		if (targetKilled == false && _player != null) {
			// Sets the skill's cooldown to its balance value plus one (5 by default), replacing
			// the 9999 set in Psy_T1_3.Exit.
			_player.playerSkills [_player.getSkillSlot (_player.getSkillByName ("Psy_T1_3"))].cooldown = BalanceManager.Instance.GetI("MediumMaster.Skill.T1.cooldown", 4) + 1;
		}
		yield break;
	}
}
