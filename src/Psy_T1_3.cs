/*
 * Single-target enemy skill that fires a projectile and hands control of its cooldown to the
 * debuff it applies. Enter resolves the tile's occupant as a Player and turns toward it. Update
 * waits for the base sequence, spawns the projectile at the firearm's pushPosition, then waits
 * until projectileAnimation and projectileDestruction raise projectileAnimationEnd. Exit adds a
 * Psy_T1_3_Debuff and sets the cooldown to 9999. The debuff's buffAnimation writes the real
 * cooldown when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class Psy_T1_3 : ActiveSkill {
	public const string KEY_ACTION_POINTS = "MediumMaster.Skill.T1.actionPoints";
	public const string KEY_COOLDOWN = "MediumMaster.Skill.T1.cooldown";
	public const string KEY_SKILL_RANGE = "MediumMaster.Skill.T1.skillRange";
	public const string KEY_DEBUFF_DURATION = "MediumMaster.Skill.T1.duration";
	public const string KEY_SPREAD_RADIUS = "MediumMaster.Skill.T1.spreadRadius";
	public const string KEY_DAMAGE_FROM_NEIRO_PERC = "MediumMaster.Skill.T1.damageFromNeiroPerc";

	private GameObject projectile;
	private GameObject projectileInstance;
	private bool projectileAnimationEnd = false;
	private Player target;
	private float projSpeed = 3;
	
	public Psy_T1_3(Player player) : base(player) {
		skillName = "Psy_T1_3";
		skillForTile.Add( TileHold.Enemy );
		descriptionLocalizationKey = "skill.MediumMaster.T1";
	}
	
	public override void Init() {
		if (player == null) {
			return;	
		}
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 7);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 4);
		SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF(KEY_SKILL_RANGE, 0.8f));
	}
	public override void EarlyCompletion() {
	}
	public override void Enter() {
		base.Enter();
		if (player == null || _targetTile == null) {
			return;	
		}
		projectile = GameManager.instance.GetComponent<SkillsManager>().MassChannelProjectile;
		// The cast yields null when the occupant is not a Player, which makes Update and
		// projectileAnimation skip the flight.
		target = MapManager.instance.TileToIngameObject( _targetTile ) as Player;
		if ( player.playerInventory.currentWeapon == null ) {
			turn = new Turninng( player, _targetTile.transform.position );
		} else {
			turn = new Turninng( player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false );
		}
		CoroutineExecutor.instance.Execute( turn.perform() );
	}
	public override IEnumerator Update() {
		upd = base.Update();
		while ( upd.MoveNext() ) {
			yield return upd.Current;
		}
		projectileAnimationEnd = false;

		if (player != null && target != null) {
			// A projectile spawns only for a FireArm, whose pushPosition is the start point.
			// Otherwise projectileAnimation plays the sound, finds no instance and ends the wait
			// at once.
			var weapon = player.playerInventory.currentWeapon as FireArm;
			if (weapon != null) {
				projectileInstance = (GameObject)GameObject.Instantiate( projectile, weapon.pushPosition.position, Quaternion.identity );
				if (projectileInstance != null) {
					projectileInstance.transform.LookAt( target.HitPosition.transform );
				}
			}
		}

		CoroutineExecutor.instance.Execute( projectileAnimation() );
		while ( !projectileAnimationEnd ) {
			yield return new WaitForEndOfFrame();
		}
	}
	IEnumerator projectileAnimation() {// update pos
		if (player == null || target == null) {
			projectileAnimationEnd = true;
			yield break;
		}
		SFXManager.PlaySFX ("ActiveSkill_" + skillName, player.transform);
		if (projectileInstance == null) {
			projectileAnimationEnd = true;
			yield break;
		}
		float lerpCoef = 0;
		// Flight time is set by projSpeed, not by distance: at 3 per second lerpCoef reaches 1
		// after about a third of a second. Both ends are read again each frame, so the projectile
		// follows moving characters.
		while (player != null && target != null && lerpCoef < 1) {
			projectileInstance.transform.position = Vector3.Lerp( player.HitPosition.transform.position, target.HitPosition.transform.position, lerpCoef );
			lerpCoef += Time.deltaTime * projSpeed;
			yield return new WaitForEndOfFrame();
		}
		// If the loop stopped because a character vanished, the hit effect spawns where the
		// projectile last was.
		GameObject hitFX = (GameObject)GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().MassChannelHit, projectileInstance.transform.position, Quaternion.identity);
		if (hitFX != null) {
			GameObject.Destroy(hitFX, 3f);
		}
		CoroutineExecutor.instance.Execute(projectileDestruction( projectileInstance ));
	}
	IEnumerator projectileDestruction(GameObject projectile) {
		// The three-second fade and destroy happen only when the Head, the Tail and its
		// ParticleSystem all exist. Otherwise the flag is raised at once and Exit destroys the
		// projectile.
		if (projectile != null) {
			var head = projectile.transform.FindChild("Head");
			if (head != null) {
				head.gameObject.SetActive(false);
				var tailPas = projectile.transform.FindChild("Tail");
				if (tailPas != null) {
					var tailPS = tailPas.GetComponent<ParticleSystem>();
					if (tailPS != null) {
						tailPS.Stop();
						yield return new WaitForSeconds(3f);
						GameObject.Destroy(projectile);
					}
				}
			}
		}
		// Update cannot finish before this flag is set, so with a complete projectile the skill
		// stays open about three seconds after impact.
		projectileAnimationEnd = true;
	}
	public override void Exit () {
		if (_targetTile != null) {
			IngameObject ingObj = MapManager.instance.TileToIngameObject(_targetTile);
			ingObj.debuffs.Add(new Psy_T1_3_Debuff(ingObj.gameObject, player));
		}
		if (player != null) {
			// This value blocks reuse until Psy_T1_3_Debuff.buffAnimation overwrites it, which
			// happens when a debuff copy ends without having spread.
			player.playerSkills[player.getSkillSlot(this)].cooldown = 9999; // restore after debuff end
		}
		if (projectileInstance != null) {
			GameObject.Destroy (projectileInstance);
		}
	}
	
}
