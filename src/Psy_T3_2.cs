/*
 * Runs a shock-wave skill. Update runs the base step, then plays a wave effect for three seconds.
 * Exit damages every enemy-tagged player within radius of the caster and starts the cooldown.
 * Update and projectileAnimation share the projectileAnimationEnd flag: Update clears it before
 * starting the coroutine and then waits on it.
 */
using UnityEngine;
using System.Collections;

#region ActiveSkill

public class Psy_T3_2 : ActiveSkill
{
	public const string KEY_ACTION_POINTS = "MediumGuardian.Skill.T3.actionPoints";
	public const string KEY_COOLDOWN = "MediumGuardian.Skill.T3.cooldown";
	public const string KEY_RANGE = "MediumGuardian.Skill.T3.radius";
	public const string KEY_DAMAGE_PERCENT = "MediumGuardian.Skill.T3.damagePerc";	
	
	GameObject projectileInstance;
	bool projectileAnimationEnd;
	float radius;
	float DamagePerc;

	public Psy_T3_2(Player player) : base(player) {
		skillName = "Psy_T3_2";	
		skillForTile.Add (TileHold.Player);
		descriptionLocalizationKey = "skill.MediumGuardian.T3";
	}

	public override void Init() {
		actionPoints = BalanceManager.Instance.GetI (KEY_ACTION_POINTS, 10);
		cooldown = BalanceManager.Instance.GetI (KEY_COOLDOWN, 10);
		radius = BalanceManager.Instance.GetF (KEY_RANGE, 8f);
		DamagePerc = BalanceManager.Instance.GetF (KEY_DAMAGE_PERCENT, 2f);
	}

	public override void EarlyCompletion() {
	}

	public override void Enter() {
		base.Enter ();
	}
	
	public override IEnumerator Update() {
		
		upd = base.Update ();
		while (upd.MoveNext ()) {
			yield return upd.Current;
		}
		
		// Reset before the coroutine starts, so a true value left from a previous cast cannot end
		// the wait early.
		projectileAnimationEnd = false;
		CoroutineExecutor.instance.Execute (projectileAnimation ());
		
		while (!projectileAnimationEnd) {
			yield return new WaitForEndOfFrame();
		}
	}
	
	IEnumerator projectileAnimation() {

        GameObject projectile = GameManager.instance.GetComponent<SkillsManager>().PsyShockWave;
		projectileInstance = GameObject.Instantiate(projectile, player.transform.position + Vector3.up * .2f, projectile.transform.rotation) as GameObject;
		yield return new WaitForSeconds(3);
		GameObject.Destroy(projectileInstance);
		projectileAnimationEnd = true;
	}
	
	public override void Exit() {
		Player[] players = TurnManager.instance.GetPlayersList().ToArray();

		for (int i = 0; i < players.Length; i++) {
			if(players[i].tag == player.enemyTag) {
				// Compares squared distances to skip a square root: radius 8 gives a limit of 64,
				// so a target 7 units away (49) is hit.
				if(Vector3.SqrMagnitude(players[i].transform.position - player.transform.position) <= radius*radius) {
					AttackInfo atInfo = new AttackInfo();
					player.playerInventory.interf.ResultDamage(ref atInfo, player, players[i]);
					bool crit = false;
					// rand is compared with the interf crit chance, and the crit flag and crit
					// power are stored on atInfo for DamageTarget.
					if(rand <= player.playerInventory.interf.weaponCritChanceModifier) {
						crit = true;
					}
					atInfo.crit = crit;
					atInfo.critDamage = player.playerInventory.interf.weaponCritPower;
					// DamagePerc is a plain multiplier on the ResultDamage value, truncated, so 37
					// damage and 2 give 74.
					atInfo.damage = (int)(atInfo.damage * DamagePerc);
						
					DamageTarget(players[i], atInfo);
				}
			}
		}		

		player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
		GameObject.Destroy(projectileInstance);
	}
}
#endregion
