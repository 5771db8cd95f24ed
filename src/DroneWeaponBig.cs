/*
 * Fires volleys from three muzzles at a target and fills in the damage record for the drone's
 * hits. UseWeapon passes player, target and the evade flag to the base UseWeapon, then starts
 * PushBoolets. PushBoolets reads those members and spawns one projectile per muzzle per volley,
 * shotCount volleys in all. A timer coroutine runs alongside and sets attackEnded once a hit is
 * counted or its time runs out. ResultDamage turns the shooter's resultParams and the target's
 * damageReduction into an AttackInfo.
 */
using UnityEngine;
using System.Collections;

public class DroneWeaponBig : Weapons
{
	/// <summary>
	/// Effect restarted with the third projectile of each volley; particle and particle2 serve the
	/// first two muzzles.
	/// </summary>
	[SerializeField] protected GameObject particle3;

	/// <summary>
	/// Spawn points used in order 1, 2, 3 within each volley; pushPosition1 is also the ray origin
	/// when the shot is evaded.
	/// </summary>
	[SerializeField] public Transform pushPosition1;
	public Transform pushPosition2;
	public Transform pushPosition3;

	/// <summary>
	/// Magazine size; Recharge copies it into currentCountBoolets.
	/// </summary>
	[SerializeField] int maxBoolet;

	[SerializeField] GameObject boolet;
	public GameObject Boolet {
		get { return boolet; }
		set { boolet = value; }
	}

	/// <summary>
	/// Rounds left, lowered by one per volley of three projectiles rather than per projectile.
	/// </summary>
	int currentCountBoolets;

	/// <summary>
	/// Delay before WaitForBulletsToDissapear starts polling HitCount.
	/// </summary>
	[SerializeField, Header("FireArm:")] private float timeWait = 0.5f;

	[SerializeField] private float booletSpeed = 1;
	/// <summary>
	/// Volleys per attack; each volley spawns three projectiles, so 2 gives six.
	/// </summary>
	[SerializeField] private int shotCount = 1;

	public int ShotCount {
		get { return shotCount; }
	}

	public int MaxBoolet {
		get { return maxBoolet; }
	}

	public void Recharge()
	{
		currentCountBoolets = maxBoolet;
	}

	public int CurrentCountBoolets {
		get { return currentCountBoolets; }
	}

	void Awake()
	{
		classes = WeaponClasses.FireArm;
	}

	/// <summary>
	/// Resets hit tracking and then starts the volley by name, which lets
	/// StopCoroutine("PushBoolets") cancel it; PushBoolets resets the same two values again when it
	/// begins.
	/// </summary>
	public override void UseWeapon(Player player, IngameObject target,bool evade)
	{
		base.UseWeapon(player, target, evade);
		HitCount = 0;
		attackEnded = false; 
		StartCoroutine("PushBoolets");
	}

	IEnumerator PushBoolets()
	{
		HitCount = 0;
		attackEnded = false;
		// Started before the first projectile, so timeWait counts from the first shot, not the
		// last.
		StartCoroutine(WaitForBulletsToDissapear());
		for (int i = 0; i < shotCount; i++) {
			float target_height = target.gameObject.GetComponent<Collider>().bounds.size.y;
			float miss_delta = (target.gameObject.GetComponent<Collider>().bounds.size.x + target.gameObject.GetComponent<Collider>().bounds.size.z) / 4f * 1.2f;

			// The three branches differ only in aim point and trailing flags: target.HitPosition
			// with true,false; the ray hit with false,false; an overshoot point with false,true.
			if (!evade) {
				GameObject holder = Instantiate(boolet, pushPosition1.position, pushPosition1.rotation) as GameObject;
				Boolet booletClass = holder.GetComponent<Boolet>();
				booletClass.player = player;
				booletClass.Push (player, target.HitPosition.position, target, booletSpeed, true, false);
				if(particle != null){
					particle.GetComponent<ParticleSystem>().Stop();
					particle.GetComponent<ParticleSystem>().Play();
				}
				// Muzzles fire 0.1 s apart. There is no wait after the third, so the next volley's
				// first projectile spawns in the same frame and a volley takes about 0.2 s.
				yield return new WaitForSeconds (0.1f);
				holder = Instantiate(boolet, pushPosition2.position, pushPosition2.rotation) as GameObject;
				booletClass = holder.GetComponent<Boolet>();
				booletClass.player = player;
				booletClass.Push (player, target.HitPosition.position,target, booletSpeed, true, false);
				if(particle2 != null){
					particle2.GetComponent<ParticleSystem>().Stop();
					particle2.GetComponent<ParticleSystem>().Play();
				}
				yield return new WaitForSeconds (0.1f);
				holder = Instantiate(boolet, pushPosition3.position, pushPosition3.rotation) as GameObject;
				booletClass = holder.GetComponent<Boolet>();
				booletClass.player = player;
				booletClass.Push (player, target.HitPosition.position,target, booletSpeed, true, false);
				if(particle3 != null){
					particle3.GetComponent<ParticleSystem>().Stop();
					particle3.GetComponent<ParticleSystem>().Play();
				}
			} else {
				float evasionVec = 0;
				// Integer Random.Range excludes its upper bound, so this picks 0 or 1 with equal
				// chance, shifting the aim 0.3 units to the right or left of HitPosition.
				switch(Random.Range(0,2)){
				case 0:
					evasionVec = 0.3f;
					break;
				case 1:
					evasionVec = -0.3f;
					break;
				}
				// Vector from the first muzzle to the shifted aim point; it sets the ray direction
				// and is added back in the miss case.
				Vector3 targetDirection = target.HitPosition.position + target.HitPosition.right*evasionVec - pushPosition1.position;
				// Inverting a single bit gives a mask of every layer except layer 9.
				int layerMask = 1 << 9;
				layerMask = ~layerMask;
				RaycastHit hit;
				// The ray reaches 1.7 times the shooter's attackRange; if it strikes any collider,
				// all three projectiles head for that point.
				if (Physics.Raycast (new Ray(pushPosition1.position, targetDirection), out hit, player.resultParams.attackRange * 1.7f, layerMask)) {
					GameObject holder = Instantiate(boolet, pushPosition1.position, pushPosition1.rotation) as GameObject;
					Boolet booletClass = holder.GetComponent<Boolet>();
					booletClass.player = player;
					booletClass.Push (player, hit.point, target, booletSpeed, false, false);
					if(particle != null){
						particle.GetComponent<ParticleSystem>().Stop();
						particle.GetComponent<ParticleSystem>().Play();
					}
					yield return new WaitForSeconds (0.1f);
					holder = Instantiate(boolet, pushPosition2.position, pushPosition2.rotation) as GameObject;
					booletClass = holder.GetComponent<Boolet>();
					booletClass.player = player;
					booletClass.Push (player, hit.point, target, booletSpeed, false, false);
					if(particle2 != null){
						particle2.GetComponent<ParticleSystem>().Stop();
						particle2.GetComponent<ParticleSystem>().Play();
					}
					yield return new WaitForSeconds (0.1f);
					holder = Instantiate(boolet, pushPosition3.position, pushPosition3.rotation) as GameObject;
					booletClass = holder.GetComponent<Boolet>();
					booletClass.player = player;
					booletClass.Push (player, hit.point, target, booletSpeed, false, false);
					if(particle3 != null){
						particle3.GetComponent<ParticleSystem>().Stop();
						particle3.GetComponent<ParticleSystem>().Play();
					}
				} else {
					// Nothing struck: the aim becomes the shifted point plus targetDirection,
					// which is twice as far from the muzzle. For example, a point 5 units away
					// gives an aim point 10 units away, past the target.
					GameObject holder = Instantiate(boolet, pushPosition1.position, pushPosition1.rotation) as GameObject;
					Boolet booletClass = holder.GetComponent<Boolet>();
					booletClass.player = player;
					booletClass.Push (player, target.HitPosition.position + target.HitPosition.right*evasionVec + targetDirection, target, booletSpeed, false, true);
					if(particle != null){
						particle.GetComponent<ParticleSystem>().Stop();
						particle.GetComponent<ParticleSystem>().Play();
					}
					yield return new WaitForSeconds (0.1f);
					holder = Instantiate(boolet, pushPosition2.position, pushPosition2.rotation) as GameObject;
					booletClass = holder.GetComponent<Boolet>();
					booletClass.player = player;
					booletClass.Push (player, target.HitPosition.position + target.HitPosition.right*evasionVec + targetDirection, target, booletSpeed, false, true);
					if(particle2 != null){
						particle2.GetComponent<ParticleSystem>().Stop();
						particle2.GetComponent<ParticleSystem>().Play();
					}
					yield return new WaitForSeconds (0.1f);
					holder = Instantiate(boolet, pushPosition3.position, pushPosition3.rotation) as GameObject;
					booletClass = holder.GetComponent<Boolet>();
					booletClass.player = player;
					booletClass.Push (player, target.HitPosition.position + target.HitPosition.right*evasionVec + targetDirection, target, booletSpeed, false, true);
					if(particle3 != null){
						particle3.GetComponent<ParticleSystem>().Stop();
						particle3.GetComponent<ParticleSystem>().Play();
					}
				}
			}

			currentCountBoolets--;
		}
	}

	/// <summary>
	/// Waits timeWait seconds, then polls at each frame end until HitCount is at least 1 or about
	/// 0.2 s of polling has passed, and sets attackEnded. In this class HitCount is only ever reset
	/// to 0.
	/// </summary>
	protected IEnumerator WaitForBulletsToDissapear()
	{
		yield return new WaitForSeconds(timeWait);
		float time = 0;

		Log.Write ("Before while");
		while (HitCount < 1) {
			Log.Write ("HitCount = " + HitCount);
			time += Time.deltaTime;
			if(time > 0.2f){
				break;
			}
			yield return new WaitForEndOfFrame ();
		}
		Log.Write ("Attack ended. HitCount = " + HitCount + "; time = " + time);
		attackEnded = true;
	}

	/// <summary>
	/// Builds the AttackInfo in three steps. Armour reduction is lowered by penetration and floored
	/// at 0, then a crit is rolled, then the damage formula is applied.
	/// </summary>
	public override void ResultDamage(ref AttackInfo attackInfo, Player _player, IngameObject _target)
	{
		if (player != null) {
			attackInfo.weaponClass = classes;
			attackInfo.enemy = player;
			attackInfo.evade = evade;
			// hitEnum follows this weapon's own animation only for Machine_Gun; otherwise it is
			// taken from the shooter's current weapon.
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
		// Example: damageReduction 0.3 and armorPenetration 0.5 give -0.2, which is clamped to 0,
		// so no reduction applies.
		targetReduction -= _player.resultParams.armorPenetration;
		if (targetReduction < 0f) {
			targetReduction = 0f;
		}
		
		// Uniform roll in [0,1]; a crit happens when the roll is at most critChance, so a
		// critChance of 0.25 crits about a quarter of the time.
		float critDiceRoll = Random.Range(0f, 1f);
		bool critResult = false;
		if (critDiceRoll <= _player.resultParams.critChance) {
			critResult = true;
		}
		
		attackInfo.crit = critResult;
		attackInfo.critDamage = _player.resultParams.critDamage;
		// Example: damage 20, damageAdd 5, reduction 0.2 and multiplier 1.5 give 25 × 0.8 × 1.5 =
		// 30; the int cast truncates any fraction.
		attackInfo.damage = (int)((damage + _player.resultParams.damageAdd) * (1f - targetReduction) * _player.resultParams.damageMultiplier);
		// Written again here so that enemy and weaponClass are set even when the block above is
		// skipped.
		attackInfo.enemy = _player;
		attackInfo.weaponClass = classes;
	}
}
