/*
 * Runs a single turret shot. A turret that can move first turns toward the target tile, then the
 * attack animation starts, the weapon fires, and the damage or evade result is applied to the
 * object on that tile. Enter only plays the sound and starts the turn, Update runs the rest of the
 * sequence, and CameraStart hands the camera to an attack view.
 */
using UnityEngine;
using strange.extensions.context.impl;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class TurretAttack : Action
{
	AttackInfo attack = new AttackInfo();
	Tile _targetTile;
	bool shotThriedPerson;

	Turninng turn; 
	System.Action endAttackMethod;
	bool endAttack;

	public bool evade = false;

	IngameObject playerTarget;

	public TurretAttack(Player _player, Tile targetTile, bool evade, System.Action endAttackMethod)
		: base(_player)
	{
		this.endAttackMethod = endAttackMethod;
		// The cost is taken from the weapon held when the action is built.
		actionPoints = player.playerInventory.currentWeapon.ActionPoints;
		_targetTile = targetTile;
		this.evade = evade;
		name = "TurretAttack action";
		playerTarget = MapManager.instance.TileToIngameObject(_targetTile);
	}
		
	public override void Enter ()
	{
		SFXManager.PlaySFX("Actions_TurretAttack", player.transform);
		
		if (!player.staticObject) {
			// Static turrets get no turn, and Update skips the wait on it.
			turn = new Turninng (player, _targetTile.transform.position);  
		}

		if (!player.staticObject) {
			CoroutineExecutor.instance.Execute (turn.perform ());
		}
	}

	public override IEnumerator Update ()
	{
		
		if (GameManager.pause) //CODE PAUSE
			yield return new WaitForEndOfFrame();

		if (!player.staticObject) {
			while (!turn.finished)
				yield return new WaitForSeconds (0.1f);
		}

		float _waitTime = 2;
		player.animator.SetInteger("Attack", 1);
		// Waits up to 2 s for the player's Attack flag; if it never comes, SetAttack is called and
		// the shot goes ahead anyway.
		while (!player.Attack && _waitTime > 0) {
			_waitTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		if (_waitTime < 0) {
			player.SetAttack();
		}
			
		player.playerInventory.currentWeapon.UseWeapon (player, MapManager.instance.TileToIngameObject(_targetTile), evade);

		// The callback runs before the weapon's attack ends and before damage is applied.
		if (endAttackMethod != null)
			endAttackMethod ();

		player.animator.SetInteger("Attack", 0);
		player.Attack = false;
		player.EndAttack = false;
			

		while (!player.playerInventory.currentWeapon.attackEnded)
			yield return new WaitForEndOfFrame();

		// ResultDamage fills the AttackInfo, then the fields below are set to fixed values for a
		// one-shot firearm hit.
		player.playerInventory.currentWeapon.ResultDamage(ref attack, player, playerTarget);

   		attack.enemy = player;
		attack.evade = evade;
		attack.weaponClass = Weapons.WeaponClasses.FireArm;
		attack.hitEnum = AttackInfo.HitEnum.One_Shot;
		if (!evade) {
			playerTarget.HitDamage (attack);
		} else {
			playerTarget.Evade (true);
		}
			
		yield return new WaitForSeconds(0.3f);
    }

	public override void Exit ()
	{
		
	}

	public override void CameraStart()
	{
		player.cameraShowMe = false;
		// Needs a Player component on the target tile's object; the callback sets cameraShowMe
		// back to true when the attack view ends.
		Player playerEnemy = MapManager.instance.TileToIngameObject(_targetTile).gameObject.GetComponent<Player>();
		CameraAttackModel cameraAttackModel = new CameraAttackModel(new Vector3[]{player.transform.position, player.LookFromPosition.position}, 
			new Vector3[]{playerEnemy.transform.position, playerEnemy.LookFromPosition.position}, 
			() => {player.cameraShowMe = true;});
		MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, cameraAttackModel);
	}
	public override void EarlyCompletion()
	{}
}
