/*
 * Resolves a melee strike at once, with no projectile. UseWeapon starts Attack and plays a sound.
 * Unless the target evaded, Attack asks the player's current weapon for an AttackInfo and applies
 * it to the target, then ends the attack in the same frame.
 */
using UnityEngine;
using System.Collections;

public class DroneWeaponMelee : Weapons
{
	[SerializeField] private float power = 3;

	void Awake()
	{
		// Fixed cost of 4 action points, set on wake.
		ActionPoints = 4;
		classes = WeaponClasses.Non;
	}

	public override void UseWeapon(Player player, IngameObject target, bool evade)
	{
		base.UseWeapon(player, target, evade);
		StartCoroutine("Attack");
		PlaySound();
	}
	
	IEnumerator Attack()
	{
		float target_height = target.gameObject.GetComponent<Renderer>().bounds.size.y;
		float attackChance = player.resultParams.attackChanceModifier*(1f - target.resultParams.evasion);		
		float rand = Random.Range(0f, 1f);
		if (!evade) {
			AttackInfo attack = new AttackInfo ();
			// The damage record comes from the weapon the player currently holds, which need not
			// be this component.
			player.playerInventory.currentWeapon.ResultDamage (ref attack, player, target);
			attack.enemy = player;
			target.HitDamage (attack);
		}
		// Set whether or not the target evaded, so an evaded strike still ends.
		attackEnded = true;
		yield break;
	}
	public override void ResultDamage(ref AttackInfo attackInfo, Player _player, IngameObject _target)
	{
		if (player != null) {
			attackInfo.weaponClass = classes;
			attackInfo.enemy = player;
			attackInfo.evade = evade;
			
			if (WeaponAnimationType == WeaponAnimation.Machine_Gun) {
				attackInfo.hitEnum = AttackInfo.HitEnum.BurstShot;
			} else if (_player.playerInventory.currentWeapon.WeaponAnimationType == WeaponAnimation.Rocket || _player.playerInventory.currentWeapon.WeaponAnimationType == WeaponAnimation.Granat_Gun) {
				attackInfo.hitEnum = AttackInfo.HitEnum.Rocket;
			} else {
				attackInfo.hitEnum = AttackInfo.HitEnum.One_Shot;
			}
			attackInfo.fall = _player.playerInventory.currentWeapon.Fall;
		}
		
		float targetReduction = 0f;
		if (_target != null) {
			targetReduction = _target.resultParams.damageReduction;
		}
		
		// No armour penetration or crit roll here: damage is (damage + damageAdd) × (1 −
		// damageReduction) × damageMultiplier, truncated to int.
		attackInfo.damage = (int)((damage + _player.resultParams.damageAdd) * (1f - targetReduction) * _player.resultParams.damageMultiplier);
		attackInfo.enemy = _player;
		attackInfo.weaponClass = classes;
	}
}
