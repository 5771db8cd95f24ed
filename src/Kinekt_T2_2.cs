/*
 * Active skill that, when it exits, gives its caster a Kinekt_T2_2_Buff and starts its own
 * cooldown. Init loads the action point cost and cooldown from BalanceManager, with fallbacks of 3
 * and 4. Update only replays the base coroutine, so the skill ends when the base sequence ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Kinekt_T2_2 : ActiveSkill
{
	public const string KEY_ACTION_POINTS = "CombatKinetic.Skill.T2.actionPoints";
	public const string KEY_COOLDOWN = "CombatKinetic.Skill.T2.cooldown";

	public const string KEY_WEAPON_DAMAGE_COEFT = "CombatKinetic.Skill.T2.weaponDamageCoef";
	public const string KEY_DURATION = "CombatKinetic.Skill.T2.duration";

	public Kinekt_T2_2(Player player) : base(player)
	{
		skillName = "Kinekt_T2_2";
		skillForTile.Add(TileHold.Player);
		descriptionLocalizationKey = "skill.CombatKinetic.T2";
	}

	public override void Init()
	{
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS,3);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN,4);
	}

	public override void EarlyCompletion()
	{
	}

	public override void Enter()
	{
		base.Enter();
	}

	public override IEnumerator Update()
	{
		upd = base.Update();

		// Forwards each value the base coroutine yields, so its waits also pause this one.
		while(upd.MoveNext())
		{
			yield return upd.Current;
		}

		yield break;
	}

	public override void Exit()
	{
		if(player!=null)
		{
            Kinekt_T2_2_Buff buff = new Kinekt_T2_2_Buff(player.gameObject);
            player.buffs.Add(buff);
            // The cooldown goes into the caster's skill slot found by getSkillSlot, which is where
            // the cooldown is stored per slot.
            player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
		}
	}
}
