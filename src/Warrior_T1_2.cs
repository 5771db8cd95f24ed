/*
 * Skill used on the player that has no animation of its own. On Exit it adds a Warrior_T1_2_Buff,
 * recalculates stats and puts the skill's slot on cooldown. Init reads action points and cooldown
 * from BalanceManager (defaults 5 and 5); the other keys are not read in this class.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Warrior_T1_2 : ActiveSkill {
	public const string KEY_ACTION_POINTS = "Stormtrooper.Skill.T1.actionPoints";
	public const string KEY_COOLDOWN = "Stormtrooper.Skill.T1.cooldown";
	public const string KEY_TIME_OF = "Stormtrooper.Skill.T1.timeOf";
	public const string KEY_ABSORBERE = "Stormtrooper.Skill.T1.absorbere";
	public const string KEY_REFLECTION_PERCENT = "Stormtrooper.Skill.T1.reflectionPercent";


	public Warrior_T1_2(Player player) : base (player)
	{
		skillName = "Warrior_T1_2";
        skillForTile.Add(TileHold.Player);
		descriptionLocalizationKey = "skill.Stormtrooper.T1";
		activeInPVP = true;
	}
	public override void Init ()
	{
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 5);
		// Cooldown is set only here, so the slot cooldown set in Exit relies on Init having run
		// first.
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 5);
	}
	public override void EarlyCompletion()
	{
	}
	public override void Enter ()
	{
		base.Enter ();
	}
	public override IEnumerator Update ()
	{
		upd = base.Update();
		while (upd.MoveNext()) yield return upd.Current;
		yield break;
	}
	public override void Exit ()
	{
		if (player)
		{
			Warrior_T1_2_Buff tmpbuff = new Warrior_T1_2_Buff(player.gameObject);
			player.buffs.Add(tmpbuff);
			player.recalcStatsAndParams(true);
			player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
		}
	}
}
