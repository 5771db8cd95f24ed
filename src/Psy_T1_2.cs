/*
 * Area skill aimed at an enemy or an empty tile. After the base sequence, Update spawns a
 * CriticalMass effect on the tile and does not finish until projectileAnimation raises
 * projectileAnimationEnd a second later. Exit damages each living enemy of the caster within
 * debuffRadius of the tile, using a share of that victim's own max HP. It then gives each of them
 * a Psy_T1_2_Debuff. Init has to run before Exit, because Exit relies on the debuffRadius and
 * MaxHPDamagePerc it loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class Psy_T1_2 : ActiveSkill {
	public const string KEY_ACTION_POINTS = "MediumGuardian.Skill.T1.actionPoints";
	public const string KEY_COOLDOWN = "MediumGuardian.Skill.T1.cooldown";
	public const string KEY_DEBUFF_DURECTION = "MediumGuardian.Skill.T1.duration";
	public const string KEY_SKILL_RANGE = "MediumGuardian.Skill.T1.skillRange";
	public const string KEY_DEBUFF_RADIUS = "MediumGuardian.Skill.T1.debuffRadius";
	public const string KEY_AMPLIFY_DAMAGE_PERCENT = "MediumGuardian.Skill.T1.amplifyDamagePerc";
	public const string KEY_MAX_HP_DAMAGE_PERC = "MediumGuardian.Skill.T1.MaxHPDamagePerc";
	
	private FireArm fireArm = null;
	private GameObject projectileInstance = null;
	private bool projectileAnimationEnd = false;

	private float debuffRadius;
	private float MaxHPDamagePerc;
	
	public Psy_T1_2(Player player) : base(player) {
		skillName = "Psy_T1_2";
		skillForTile.Add( TileHold.Enemy );
		skillForTile.Add( TileHold.Tile );
		descriptionLocalizationKey = "skill.MediumGuardian.T1";
	}
	public override void Init() {
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 6);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 5);
		SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF(KEY_SKILL_RANGE, 0.7f));
		debuffRadius = BalanceManager.Instance.GetF (KEY_DEBUFF_RADIUS, 3f);
		MaxHPDamagePerc = BalanceManager.Instance.GetF (KEY_MAX_HP_DAMAGE_PERC, 0.1f);
	}
	public override void EarlyCompletion() {
	}
	public override void Enter() {
		base.Enter();
		if (player.playerInventory.currentWeapon == null) {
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
		// The flag is reset so that a second use of the same instance waits again instead of
		// seeing it left true.
		projectileAnimationEnd = false;
		CoroutineExecutor.instance.Execute( projectileAnimation() );
		while ( !projectileAnimationEnd ) {
			yield return new WaitForEndOfFrame();
		}
	}
	IEnumerator projectileAnimation() {
		projectileInstance = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().CriticalMass, _targetTile.transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity) as GameObject;
		// The effect outlives the one-second wait: it is destroyed four seconds after spawning,
		// independent of the skill flow.
		GameObject.Destroy(projectileInstance, 4);
		yield return new WaitForSeconds(1);
		projectileAnimationEnd = true;
	}
	public override void Exit () {
		List<Player> players = TurnManager.instance.GetPlayersList();
		if (players != null) {
			for (int i=0; i<players.Count; i++) {
				if (players[i] == null) {
					continue;
				}
				// Squared distances avoid a square root. The default radius 3 admits squared
				// distances up to 9, so a player exactly on the edge counts as inside.
				if(Vector3.SqrMagnitude(players[i].transform.position - _targetTile.transform.position) <= debuffRadius*debuffRadius){
					// Only players carrying the caster's enemyTag are hit; the caster and allies
					// are skipped.
					if(players[i].tag == player.enemyTag){
						AttackInfo attack = new AttackInfo();
						// ResultDamage fills the attack from the caster's weapon, but its damage
						// is overwritten below, so only its other fields survive.
						player.playerInventory.interf.ResultDamage( ref attack, player, players[i].GetComponent<IngameObject>() );
						bool isCrit = false;
						if(rand <= player.playerInventory.interf.weaponCritChanceModifier){
							isCrit = true;
						}
						attack.crit = isCrit;
						
						attack.critDamage = player.playerInventory.interf.weaponCritPower;
						// Damage is cut down from the victim's max HP: MaxHP 250 with the default
						// 0.1 gives 25.
						attack.damage = (int)(players[i].resultParams.MaxHP * MaxHPDamagePerc);
						DamageTarget(players[i], attack );
						// The index is checked again after DamageTarget, before players[i] is used
						// once more.
						if (i >= 0 && i < players.Count) {
							players[i].debuffs.Add(new Psy_T1_2_Debuff(players[i].gameObject, player));
						}	
					}
				}
			}
		}
		// The cooldown starts even when no enemy was inside the radius.
		player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
	}
}
