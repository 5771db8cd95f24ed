/*
 * Heals a target player with a beam and a heal-over-time buff. The constructor finds the target's
 * tile and plays the sound. Enter sizes the beam object and turns the caster. Update runs the base
 * step, then draws a green two-point line from the caster's LookFromPosition to the target's
 * HitPosition, along with flashes and a health effect. Exit attaches the heal buff to the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIPlayer_drone_01_Tech_T2_2_Heal : ActiveSkill
{
	UseDevice useDevice;
	Tile tileForSummon;
	Player targetPlayer;
	GameObject projectile;
	GameObject projectileInstance;
	bool projectileStart;

	public AIPlayer_drone_01_Tech_T2_2_Heal(Player player, Player targetPlayer) : base(player)
	{
		_targetTile = MapManager.instance.IngameObjectToTile(targetPlayer);
		this.targetPlayer = targetPlayer;
		skillName = "AIPlayer_drone_01_Tech_T2_2_Heal";
		SFXManager.PlaySFX("AIPlayer_drone_01_Tech_T2_2_Heal", player.transform);
	}

	public override void Enter()
	{
		base.Enter();

		projectile = GameManager.instance.GetComponent<SkillsManager>().saber_shot;
		// Sets the Y scale of the object SkillsManager holds, not of an instance, to the
		// caster-to-target distance; Instantiate in Update copies that scale. Example: targets 6
		// units apart give a Y scale of 6.
		projectile.transform.localScale = new Vector3(projectile.transform.localScale.x, Vector3.Distance(player.LookFromPosition.position, targetPlayer.HitPosition.transform.position), projectile.transform.localScale.z);
		
		if (player.playerInventory.currentWeapon == null)
		{
			turn = new Turninng(player, _targetTile.transform.position);
		}
		else
		{
			turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
		}
		CoroutineExecutor.instance.Execute(turn.perform ());
	}

	public override IEnumerator Update()
	{
		// Drains the base coroutine fully, so the beam is drawn only after the base step has
		// finished.
		for (var it = base.Update();it.MoveNext();) yield return it.Current;

		// projectileStart keeps a single pass of Update from spawning the beam more than once.
		if(!projectileStart)
		{
			projectileInstance = Instantiate(projectile, player.LookFromPosition.position, projectile.transform.rotation) as GameObject;
			projectileInstance.GetComponent<LineRenderer>().SetVertexCount(2);
			projectileInstance.GetComponent<LineRenderer>().SetWidth(0.5f, 0.5f);
			projectileInstance.GetComponent<LineRenderer>().SetPosition(0,player.LookFromPosition.position);
			projectileInstance.GetComponent<LineRenderer>().SetPosition(1, targetPlayer.HitPosition.transform.position);
			projectileInstance.GetComponent<LineRenderer>().SetColors(Color.green, Color.green);
			
			CoroutineExecutor.instance.Execute(projectileAnimation());
			projectileStart = true;
		}

	}

	public override void Exit()
	{
		// The healing itself happens in the buff's use; Exit only adds the buff to
		// targetPlayer.buffs.
		targetPlayer.buffs.Add(new AIPlayer_drone_01_Tech_T2_2_Heal_Buff(targetPlayer));
	}

	/// <summary>
	/// Spawns every effect in one step and ends without waiting. Each effect is removed by a
	/// delayed Destroy: lights after 1 s, the health effect after 3 s and the beam after 0.5 s.
	/// </summary>
	IEnumerator projectileAnimation()
	{
		GameObject projectileShotLightStart = Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, player.LookFromPosition.position, Quaternion.identity) as GameObject;
		projectileShotLightStart.GetComponent<ParticleSystem>().startSize = 0.5f;
		projectileShotLightStart.GetComponent<ParticleSystem>().Stop();
		projectileShotLightStart.GetComponent<ParticleSystem>().Play();
		Destroy(projectileShotLightStart, 1f);
		
		GameObject projectileShotLightEnd = Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, targetPlayer.HitPosition.transform.position, Quaternion.identity) as GameObject;
		projectileShotLightEnd.GetComponent<ParticleSystem>().Stop();
		projectileShotLightEnd.GetComponent<ParticleSystem>().Play();
		Destroy(projectileShotLightEnd, 1f);
		
		GameObject postEffect = Instantiate(GameManager.instance.GetComponent<SkillsManager>().healthEffect, targetPlayer.HitPosition.transform.position, GameManager.instance.GetComponent<SkillsManager>().healthEffect.transform.rotation) as GameObject;
		postEffect.GetComponent<ParticleSystem>().Play();
		Destroy(postEffect, 3f);
		
		Destroy(projectileInstance, 0.5f);
		
		// Clears the flag so a later Update pass on this object can draw the beam again.
		projectileStart = false;
		yield break;
	}

	public override void EarlyCompletion(){}
}
