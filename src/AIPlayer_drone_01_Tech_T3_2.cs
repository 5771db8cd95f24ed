/*
 * Drone area skill that turns the caster toward a chosen tile and, on Exit, plays a large stasis
 * particle effect on it. The constructor stores the tile and damage and loads the two effect
 * objects from SkillsManager. Update starts projectileAnimation once, then waits until
 * projectileAnimationEnd is set; projectileAnimation sets it before its yield break.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIPlayer_drone_01_Tech_T3_2 : ActiveSkill
{

	UseDevice useDevice;
	Tile tileForSummon;
	GameObject projectile;
	bool projectileAnimationStart;
	bool projectileAnimationEnd;
	GameObject projectileInstance;
	float LerpCoef;
	GameObject stasisInstacnce;
	GameObject stasis;
	int damage;

	public AIPlayer_drone_01_Tech_T3_2(Player player, Tile targetTile, int damage) : base(player)
	{
		_targetTile = targetTile;
		skillName = "AIPlayer_drone_01_Tech_T3_2";
		projectileAnimationEnd = false;
		projectileAnimationStart = false;
		LerpCoef = 0;
		projectile = GameManager.instance.GetComponent<SkillsManager>().Weappon_Sphere_Effect;
		stasis = GameManager.instance.GetComponent<SkillsManager>().neirotomy; 
		SFXManager.PlaySFX("AIPlayer_drone_01_Tech_T3_2", player.transform);
		this.damage = damage;
	}

	public override void Enter()
	{
		base.Enter();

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
		for (var it = base.Update();it.MoveNext();) yield return it.Current;

		// The start flag keeps the animation coroutine from being launched twice.
		if(!projectileAnimationStart)
		{
			projectileAnimationStart = true;
			CoroutineExecutor.instance.Execute(projectileAnimation());
		}

		// Polls once per frame until projectileAnimation sets the end flag.
		while(!projectileAnimationEnd)
			yield return new WaitForEndOfFrame();
	}

	IEnumerator projectileAnimation()
	{

		Vector3 projectileTargetPos = _targetTile.transform.position;
		projectileAnimationEnd = true;

		yield break;
	}

	public override void Exit()
	{

		// Maps the caster's tag to the opposing side: Player gives Enemy, Enemy gives Player, and
		// any other tag leaves it empty.
		string tagToDMG = string.Empty;

		if (player.tag == "Player")
		{
			tagToDMG = "Enemy";
		}
		if (player.tag == "Enemy")
		{
			tagToDMG = "Player";
		}
		// The effect sits 0.2 units above the tile centre, using the stored object's own rotation.
		stasisInstacnce = Instantiate(stasis, _targetTile.transform.position + new Vector3(0, 0.2f, 0), stasis.transform.rotation) as GameObject;
		stasisInstacnce.GetComponent<ParticleSystem>().startSize = 12;
		// Stop then Play restarts the emitter after its start size is set to 12.
		stasisInstacnce.GetComponent<ParticleSystem>().Stop();
		stasisInstacnce.GetComponent<ParticleSystem>().Play();

	}

	public override void EarlyCompletion()
	{}
}
