/*
 * Drops a smoke cloud at the caster. On Exit it applies distance-scaled effects to objects in the
 * 5 by 5 grid square around the caster's tile. Allies sharing the caster's tag gain an evasion
 * buff, and others get an attack-chance debuff. A coroutine polls the turn number once per second
 * and destroys the smoke after TimeToLive turns.
 */
using UnityEngine;
using System.Collections;
//Осколочное облако
public class Tech_T2_3 : ActiveSkill
{
	public Tech_T2_3(Player player):base(player)
	{
		skillName = "Tech_T2_3";
		cooldown = 3;
		skillForTile.Add(TileHold.Player);
		skillForTile.Add(TileHold.Tile);
		skillType = Skill.SkillType.SummonSkill;
		actionPoints = (int)(player.resultParams.actionPointsMax*0.5f);
	}
	bool waitStart;
	bool waitEnd;
	float time;
	/// <summary>
	/// buffRange 3 makes the Exit loops run offsets from -2 to 2 on each axis.
	/// </summary>
	int buffRange = 3;
	GameObject smoke;
	int TimeToLive = 3;
	int turnStart;
	public override void Init()
	{
		actionPoints = (int)(player.resultParams.actionPointsMax*0.5f);
	}
	public override void Enter()
	{
		base.Enter ();
		waitStart = false;
		waitEnd = false;
        smoke = Instantiate (GameManager.instance.GetComponent<SkillsManager> ().Smoke) as GameObject;
		smoke.transform.position = player.transform.position + new Vector3 (0, 0.5f, 0);
		smoke.GetComponent<ParticleSystem> ().Play ();
		// turnStart records the turn number at Enter. With TimeToLive 3, smoke placed on turn 4 is
		// destroyed once the turn number reaches 7.
		turnStart = TurnManager.instance.GetTurnNumber ();
		CoroutineExecutor.instance.Execute (SmokeAnim());
	}
	public IEnumerator SmokeAnim()
	{
		while (true) {
			if ((TurnManager.instance.GetTurnNumber () - turnStart) >= TimeToLive) {
				Destroy (smoke);
				yield break;
			}
			Log.Write ("Still smoke: TurnManager.instance.GetTurnNumber() - turnStart >= TimeToLive" + TurnManager.instance.GetTurnNumber() + " - " + turnStart + " >=  " + TimeToLive); 
			yield return new WaitForSeconds (1);
		}
	}
	public override IEnumerator Update()
	{
		upd =  base.Update();
		while (upd.MoveNext()) { yield return upd.Current; }
		yield break;
	}
	public override void Exit()
	{
		Log.Write ("Tech_T2_3: Exit");
		for (int x = -buffRange + 1; x < buffRange; x++) 
		{
			for (int y = -buffRange + 1; y < buffRange; y++) 
			{
				Tile _targetTile = MapManager.instance.GetTileByGridPos ((int) player.onTile.gridPosition.x + x, (int) player.onTile.gridPosition.y + y); 
				IngameObject target  = MapManager.instance.TileToIngameObject (_targetTile);
				if (target != null) 
				{
					// dist is the Chebyshev distance in tiles, so a target at offset (2, -1) gets
					// dist 2.
					int dist = Mathf.Max(Mathf.Abs(x),Mathf.Abs(y));
					// The caster itself is skipped. Each target gets this skill's buff or debuff
					// only if it does not already carry one, and an existing one is left as is.
					if (target.tag == player.tag && target!=player && target.getBuffSkillByName("Tech_T2_3_Buff") == null)
					{
						target.buffs.Add (new Tech_T2_3_Buff (target.gameObject, dist, player));
					}
					if (target.tag != player.tag && target!=player && target.getDebuffSkillByName("Tech_T2_3_Debuff") == null)
					{
						target.debuffs.Add (new Tech_T2_3_Debuff (target.gameObject, dist));
					}
				}
			}
		}
		Log.Write ("Tech_T2_3: Exit from exit :)");

	}
	public override void EarlyCompletion()
	{

	}


}
