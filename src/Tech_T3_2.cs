/*
 * Summon skill that can target an empty tile, an enemy or a player within range 10, and it costs
 * all of the player's action points. Enter runs a UseDevice action with CellDron as its callback,
 * and Exit does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Tech_T3_2 : ActiveSkill {

	private UseDevice useDevice;

	private Tile tileForSummon;

	public Tech_T3_2(Player player) : base (player)
	{
		skillName = "Tech_T3_2";
		cooldown = 3;
		skillForTile.Add(TileHold.Tile);
		skillForTile.Add(TileHold.Enemy);
		skillForTile.Add(TileHold.Player);

		actionPoints = player.resultParams.actionPointsMax;
		skillType = SkillType.SummonSkill;

		SkillRange = 10f;
	}

	public override void Init ()
	{
		actionPoints = player.resultParams.actionPointsMax;
	}
	public override void Enter ()
	{
		base.Enter ();
		useDevice = new UseDevice(player, CellDron, null, ActiveItemType.Aid);
		CoroutineExecutor.instance.Execute(useDevice.perform ());
	}
	public override IEnumerator Update ()
	{
		upd = base.Update();
		while (upd.MoveNext()) yield return upd.Current;

		yield break;
	}
	public override void Exit ()
	{

	}

	public override void EarlyCompletion()
	{

	}

	void CellDron()
	{
		AttackInfo result = new AttackInfo();

		result.enemy = player;
		result.evade = false;
		result.fall = false;
		result.hitEnum = AttackInfo.HitEnum.One_Shot;
		// The caster takes 10% of its max HP, truncated, as an unevadable one-shot hit; for
		// example, 250 max HP gives 25 damage.
		result.damage = (int)(player.resultParams.MaxHP * 0.1f);
		result.weaponClass = Weapons.WeaponClasses.FireArm;
		player.HitDamage(result);

	}

}
