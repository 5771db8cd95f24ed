/*
 * Self-cast skill whose only allowed tile is the one holding the caster. Enter does no turning,
 * and Update relays the base coroutine. Exit adds a Psy_T2_1_Buff to the caster and starts the
 * cooldown. Init loads only the action cost and cooldown from BalanceManager.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Psy_T2_1 : ActiveSkill {
	public const string KEY_ACTION_POINTS = "MediumDestructor.Skill.T2.actionPoints";
	public const string KEY_COOLDOWN = "MediumDestructor.Skill.T2.cooldown";
	public const string KEY_DEBUFF_DURECTION = "MediumDestructor.Skill.T2.duration";
	public const string KEY_WEAPON_DAMAGE_COEF = "MediumDestructor.Skill.T2.weaponDamageCoef";
	
	public Psy_T2_1(Player player) : base(player) {
		skillName = "Psy_T2_1";
		skillForTile.Add( TileHold.Player );
		descriptionLocalizationKey = "skill.MediumDestructor.T2";
	}
	public override void Init() {
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 8);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 6);
	}
	public override void EarlyCompletion() {
	}
	public override void Enter() {
		base.Enter();
	}
	public override IEnumerator Update() {
		upd = base.Update();
		while ( upd.MoveNext() ) {
			yield return upd.Current;
		}
		yield break;
	}
	public override void Exit() {
		Psy_T2_1_Buff buff = new Psy_T2_1_Buff(player.gameObject);
		player.buffs.Add(buff);
		// The cooldown uses the value loaded in Init, which is 6 by default.
		player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
	}
}
