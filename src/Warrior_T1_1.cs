/*
 * Shield skill used on the player. Enter attaches a cast effect to the player, projectileAnimation
 * grows it after half a second, and Update waits for that growth to end. Exit adds a
 * Warrior_T1_1_Buff, recalculates stats, puts the slot on cooldown and removes the effect. Cost
 * and cooldown come from the BalanceManager keys below, with defaults 6 and 5.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class Warrior_T1_1 : ActiveSkill {

	private GameObject projectile;
	private GameObject projectileInstance;
	private bool projectileAnimationEnd;

	public Warrior_T1_1(Player player) : base (player)
	{
		skillName = "Warrior_T1_1";
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 5);
		skillForTile.Add(TileHold.Player);

		descriptionLocalizationKey = "skill.Destructor.T1";

		activeInPVP = true;
	}
	public override void Init ()
	{
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 6);
	}
	public override void EarlyCompletion()
	{
	}
	public override void Enter ()
	{
		base.Enter ();

		if (!player)
			return;

		projectileAnimationEnd = false;
		projectile = GameManager.instance.GetComponent<SkillsManager> ().Shelter_Cast_effect;
		// Spawned one unit above the player and parented to it with zero local rotation, so it
		// moves with the player.
		projectileInstance = UnityEngine.Object.Instantiate(projectile, player.transform.position + new Vector3 (0, 1, 0), projectile.transform.rotation) as GameObject;
		projectileInstance.transform.parent = player.transform;
		projectileInstance.transform.localEulerAngles = Vector3.zero;
		CoroutineExecutor.instance.Execute(projectileAnimation());
	}

	public override IEnumerator Update ()
	{
		upd = base.Update();
		while (upd.MoveNext()) yield return upd.Current;
		
		while (!projectileAnimationEnd) {
			yield return new WaitForEndOfFrame ();
		}

		yield break;
	}
	
	IEnumerator projectileAnimation()
	{
		if (!projectileInstance)
			yield break;

		// Starts flat with z at 0. The loop grows every axis by 4 per second until z passes 0.6,
		// about 0.15 s, and drifts it one unit per second along each local axis.
		projectileInstance.transform.localScale = new Vector3(0.5f, 0.5f, 0f);

		yield return new WaitForSeconds(0.5f);

		// Also stops if the effect has been destroyed, and still raises the flag so Update does
		// not wait forever.
		while (projectileInstance && projectileInstance.transform.localScale.z < 0.6)
		{
			projectileInstance.transform.localScale += Vector3.one * 4 * Time.deltaTime;
			projectileInstance.transform.localPosition += Vector3.one * Time.deltaTime;
			yield return null;
		}

		projectileAnimationEnd = true;
		yield break;
	}

	public override void Exit ()
	{
		if (player)
		{
			Warrior_T1_1_Buff tmpbuff = new Warrior_T1_1_Buff(player.gameObject);
			player.buffs.Add(tmpbuff);
			player.recalcStatsAndParams(true);
			player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
		}
		if (projectileInstance) {
			UnityEngine.Object.Destroy (projectileInstance);
		}
	}

	/// <summary>
	/// Balance keys. The shield percent and minimum are read by Warrior_T1_1_Buff.
	/// </summary>
	public const string KEY_ACTION_POINTS = "Destructor.Skill.T1.actionPoints";
	public const string KEY_COOLDOWN = "Destructor.Skill.T1.cooldown";
	public const string KEY_HP_SHIELD_PERCENT = "Destructor.Skill.T1.hpShieldPercent";
	public const string KEY_MIN_HP_SHIELD = "Destructor.Skill.T1.minHpShield";
}
