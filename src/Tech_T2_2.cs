/*
 * Sets up a summon skill usable on player or enemy tiles. Its Enter runs a UseDevice action with
 * CellDron as the callback. Update only forwards the base coroutine, and Exit and CellDron have
 * empty bodies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//Боевой дрон-ректификатор
public class Tech_T2_2 : ActiveSkill
{
	UseDevice useDevice;
	public Tech_T2_2(Player player):base(player)
	{
		skillName = "Tech_T2_2";
		cooldown = 5;
		skillForTile.Add(TileHold.Player);
		skillForTile.Add(TileHold.Enemy);
		skillType = Skill.SkillType.SummonSkill;
		// Costs 70% of the maximum action points, truncated: a maximum of 11 gives 7. Init
		// recomputes it from the current maximum.
		actionPoints = (int)(player.resultParams.actionPointsMax*0.7f);
	}
	public override void Init()
	{
		actionPoints = (int)(player.resultParams.actionPointsMax*0.7f);
	}
	public override void Enter()
	{
		base.Enter ();
		useDevice = new UseDevice (player, CellDron, null, ActiveItemType.Aid);
		CoroutineExecutor.instance.Execute (useDevice.perform());
	}
	public override IEnumerator Update()
	{
		upd =  base.Update();
		while (upd.MoveNext()) { yield return upd.Current; }

		yield break;
	}
	public override void Exit()
	{

	}
	public override void EarlyCompletion()
	{

	}

	void CellDron()
	{
		
	}
}
