/*
 * Active skill that grants its caster a Kinekt_T2_3_Buff. Enter spawns a charge effect one unit
 * above the caster and parents it under the "Root" child; the effect is destroyed after 3 seconds.
 * Update replays the base coroutine and then waits a further 1.6 seconds before it finishes. Exit
 * adds the buff, calls recalcStatsAndParams(true) and writes the cooldown into the caster's skill
 * slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Kinekt_T2_3 : ActiveSkill
{
	public const string KEY_ACTION_POINTS = "MasterKinetic.Skill.T2.actionPoints";
	public const string KEY_COOLDOWN = "MasterKinetic.Skill.T2.cooldown";
	public const string KEY_DEBUFF_DURECTION = "MasterKinetic.Skill.T2.duration";
	public const string KEY_MIN_SHIELD_AMOUNT = "MasterKinetic.Skill.T2.minShieldAmount";
	public const string KEY_ABSORBATION_COEF = "MasterKinetic.Skill.T2.AbsorbationCoef";

	private GameObject projectile;
	private GameObject projectileInstance;
	private bool projectileAnimationEnd;

	public Kinekt_T2_3(Player player) : base(player)
	{
		skillName = "Kinekt_T2_3";
		skillForTile.Add(TileHold.Player);
		descriptionLocalizationKey = "skill.MasterKinetic.T2";
	}

	public override void Init()
	{
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN,6);
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS,6);
	}

	public override void EarlyCompletion()
	{
	}

	public override void Enter()
	{
		base.Enter();
		projectileAnimationEnd = false;
		projectile = GameManager.instance.GetComponent<SkillsManager>().ExoArmorCharge;
		// The effect keeps the prefab's own rotation instead of the caster's rotation.
		projectileInstance = Instantiate(projectile, player.transform.position + Vector3.up, projectile.transform.rotation) as GameObject;
		projectileInstance.transform.parent = player.transform.FindChild("Root");
		Destroy(projectileInstance, 3f);
	}

	public override IEnumerator Update()
	{
		upd = base.Update();

		while (upd.MoveNext())
		{
			yield return upd.Current;
		}

		// This extra 1.6-second wait holds the skill open after the base sequence has ended.
		yield return new WaitForSeconds(1.6f);
		yield break;
	}

	public override void Exit()
	{
        player.buffs.Add(new Kinekt_T2_3_Buff(player.gameObject));

		// Stats are recalculated right after the buff is added, so its effect is part of the new
		// values.
		player.recalcStatsAndParams(true);
		player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
	}
}
