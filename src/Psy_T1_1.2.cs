/*
 * Puts a debuff on whatever stands on a chosen enemy or empty tile. Init loads action cost,
 * cooldown and range from BalanceManager, with fallback defaults. Enter turns the caster toward
 * the tile, and Update only relays the base coroutine. Exit attaches a Psy_T1_1_Debuff to the
 * tile's occupant and starts the cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class Psy_T1_1 : ActiveSkill {
	public const string KEY_ACTION_POINTS = "MediumDestructor.Skill.T1.actionPoints";
	public const string KEY_COOLDOWN = "MediumDestructor.Skill.T1.cooldown";
	public const string KEY_DEBUFF_DURECTION = "MediumDestructor.Skill.T1.duration";
	public const string KEY_SKILL_RANGE = "MediumDestructor.Skill.T1.skillRange";
	public const string KEY_ATTACK_CHANCE_REDUCTION = "MediumDestructor.Skill.T1.attackChanceReduction";
	
	public Psy_T1_1(Player player) : base(player) {
		skillName = "Psy_T1_1";
		skillForTile.Add(TileHold.Enemy);
		skillForTile.Add(TileHold.Tile);
		descriptionLocalizationKey = "skill.MediumDestructor.T1";
	}
	public override void Init() {
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 7);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 9);
		// Range is a fraction of the caster's vision, cut down by the int cast: visionRange 9 with
		// the default 0.8 gives 7.2, so 7.
		SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF(KEY_SKILL_RANGE, 0.8f));
	}
	public override void Enter() {
		base.Enter();
		// With no weapon the turn uses the plain overload; otherwise the weapon's animation
		// sub-state machine drives it.
		if (player.playerInventory.currentWeapon == null) {
			turn = new Turninng( player, _targetTile.transform.position );
		} else {
			turn = new Turninng( player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false );
		}
		CoroutineExecutor.instance.Execute( turn.perform() );
	}
	public override IEnumerator Update () {
		upd = base.Update();
		while ( upd.MoveNext() ) {
			yield return upd.Current;
		}
		yield break;
	}
	public override void Exit () {
		IngameObject ingObj = Game.UI.scripts.PlayerActionModes.PlayerActionHandler.instance.TileToIngameObject(_targetTile);
		// An empty tile maps to no object, so the cooldown is still spent but nothing is applied.
		if (ingObj != null) {
			ingObj.debuffs.Add(new Psy_T1_1_Debuff(ingObj.gameObject, player));
		}
		player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
	}
}
