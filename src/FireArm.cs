/*
 * Fires projectiles from a firearm whose stats are loaded from balance data by weapon type, and
 * adds a wrapper that drives two child pistols. Awake reads range, damage, crit and action-point
 * values keyed by weaponType, then scales max damage by a grade/enchant bonus. UseWeapon starts
 * PushBoolets, which fires shotCount projectiles timeWait apart, using the energy or physical
 * prefab by weaponDamageType. It then waits for HitCount to reach 1 before setting attackEnded.
 * ResultDamage turns the shooter's stats into an AttackInfo.
 */
using System.Collections;
using UnityEngine;

public class FireArm : Weapons {
	
	/// <summary>
	/// Member names become balance keys, so sniper reads Weapon.sniper.deltaBasic; winch also
	/// disables evasion and scales damage in ResultDamage.
	/// </summary>
	public enum ClassWeaponType {
		pistol,
		auto_pistol,
		two_pistols,
		interf_kinetic,
		interf_medium,
		autorifle,
		sniper,
		any,
		winch,
		auto_pistol33
	}

	[Header("FireArm:")]
	public ClassWeaponType weaponType;
	/// <summary>
	/// Chooses energy_damage_modifier over physical_damage_modifier in ResultDamage; the prefab is
	/// chosen separately by weaponDamageType.
	/// </summary>
	[SerializeField] private bool energoWeapon;
	/// <summary>
	/// Delay before the first shot; pauseFirstShot limits it to once per UseWeapon.
	/// </summary>
	[SerializeField] public float timeStartPause;
	
	/// <summary>
	/// Gap between consecutive shots, with none after the last.
	/// </summary>
	[SerializeField] public float timeWait = 0.5f;
	[SerializeField] private float booletSpeed = 1;
	/// <summary>
	/// Speed of energeticBullet shots, except in the evaded-miss case, which uses booletSpeed.
	/// </summary>
	[SerializeField] private float bulletEnergeticSpeed = 1;
	[SerializeField] private int shotCount = 1;
	/// <summary>
	/// Spawn origin, turned toward the target before every shot; it falls back to this transform
	/// when unset.
	/// </summary>
	[SerializeField] public Transform pushPosition;
	
	[SerializeField] private int maxBoolet;
	
	[SerializeField] private GameObject _boolet;
	public GameObject boolet { get{ return _boolet; } }
	[SerializeField] private GameObject energeticBullet;
	/// <summary>
	/// When set, the muzzle effect also restarts for every shot after the first.
	/// </summary>
	[SerializeField] private bool particleEquepBoolets;
	
	[SerializeField] private AudioClip recharge;
	
	public int ShotCount { get { return shotCount; } }
	
	public int MaxBoolet { get { return maxBoolet; } }
	
	public void Recharge() {
		currentCountBoolets = maxBoolet;
	}
	
	/// <summary>
	/// Together they form the Grade_G.Enchant_E part of the enchant and mastery bonus keys.
	/// </summary>
	public int EnchantLvl;
	public int GradeLvl;
	
	int currentCountBoolets;
	
	public int CurrentCountBoolets { get { return currentCountBoolets; } }

	private bool pauseFirstShot = false;
	private Quaternion shotLocalRotation;
	private AudioSource rechargeAudioSource;
	
	[SerializeField] private Vector3 shotOffsetRotation;
	
	public void PlaySounRecharge()
	{
		if (recharge != null && rechargeAudioSource != null) {
			rechargeAudioSource.PlayOneShot(recharge);
		}
	}
	
	void Awake()
	{
		// The first child, if any, supplies the AudioSource for reload sounds; without one,
		// PlaySounRecharge does nothing.
		if (transform.childCount > 0) {
			Transform aud = transform.GetChild(0);
			if(aud!=null){
				rechargeAudioSource = aud.GetComponent<AudioSource>();
			}
		}
		classes = WeaponClasses.FireArm;
		// Keys are built from the enum name, for example Weapon.autorifle.rangeModifier, with a
		// Default.Weapon key and a literal value passed alongside.
		deltaBasic = BalanceManager.Instance.GetFloatValue("Weapon."+weaponType.ToString()+".deltaBasic","Default.Weapon.deltaBasic",0.25f);
		rangeModifier = BalanceManager.Instance.GetFloatValue("Weapon."+weaponType.ToString()+".rangeModifier","Default.Weapon.rangeModifier",0.5f);
		weaponDamageMaxBasic = BalanceManager.Instance.GetFloatValue("Weapon."+weaponType.ToString()+".weaponDamageMaxBasic","Default.Weapon.weaponDamageMaxBasic",30);
		weaponCritChanceModifier = BalanceManager.Instance.GetFloatValue("Weapon."+weaponType.ToString()+".weaponCritChanceModifier","Default.Weapon.weaponCritChanceModifier",0.2f);
		weaponCritPower = BalanceManager.Instance.GetFloatValue("Weapon."+weaponType.ToString()+".weaponCritPower","Default.Weapon.weaponCritPower",1.5f);

		ActionPoints = BalanceManager.Instance.GetIntValue("Weapon."+weaponType.ToString()+".ActionPoints","Default.Weapon.ActionPoints",4); 
		Log.Write (ActionPoints + " is action points! Loaded by: weaponType.ToString() = " + weaponType.ToString ());
		// The magazine starts full.
		currentCountBoolets = maxBoolet;
		float gradeSetBonus = BalanceManager.Instance.GetF ("Weapon.Enchant.Grade_"+GradeLvl+".Enchant_"+EnchantLvl, 0);
		// A value of 0, the default passed in, leaves max damage as it is; a bonus of 1.2 turns 30
		// into 36.
		if (gradeSetBonus != 0) {
			weaponDamageMaxBasic *= gradeSetBonus;
		}
	}
	
	/// <summary>
	/// Multiplies weaponDamageMaxBasic by the grade/enchant bonus each time it runs, which is the
	/// same step Awake performs. It also loads the mastery bonus into PossesionBonus.
	/// </summary>
	public void InitInventoryData()
	{
		float gradeSetBonus = BalanceManager.Instance.GetF ("Weapon.Enchant.Grade_"+GradeLvl+".Enchant_"+EnchantLvl, 0);
		if (gradeSetBonus != 0) {
			weaponDamageMaxBasic *= gradeSetBonus;
		}
		PossesionBonus = BalanceManager.Instance.GetI ("Weapon.MasteryBonus.Grade_"+GradeLvl+".Enchant_"+EnchantLvl, 0);
	}
	
	public override void UseWeapon(Player player, IngameObject target, bool evade)
	{
		// Cleared so that timeStartPause applies again to this attack.
		pauseFirstShot = false;
		if (weaponType == ClassWeaponType.winch) {
			// Winch shots ignore evasion, since the flag is forced false before the base call sees
			// it.
			evade = false;
		}
		base.UseWeapon(player, target, evade);
		HitCount = 0;
		attackEnded = false; 
		StartCoroutine(PushBoolets());
	}
	
	IEnumerator PushBoolets()
	{
		if (pushPosition == null) {
			pushPosition = transform;
		}
		
		// The Energy and Physics branches differ only in prefab and speed. Any other damage type
		// fires nothing and goes straight to the hit wait.
		if(weaponDamageType == WeaponDamageType.Energy) {
			if (timeStartPause > 0 && !pauseFirstShot) {
				pauseFirstShot = true;
				yield return new WaitForSeconds (timeStartPause);
			}
			HitCount = 0;
			attackEnded = false; 
			if (particle != null) {
				particle.GetComponent<ParticleSystem> ().Stop ();
				particle.GetComponent<ParticleSystem> ().Play ();
			}
			
			// Reset through the type name, so it is shared by all projectiles, not held per shot.
			Boolet.evadeAnimationTrigered = false;
			// With no player or target nothing is fired, but the hit wait below still starts.
			if (player != null && target != null) {
				for (int i = 0; i < shotCount; i++) {
					// The sound key drops the (Clone) suffix that Instantiate adds, so
					// Pistol(Clone) plays Actions_Attack_Pistol.
					SFXManager.PlaySFX("Actions_Attack_"+player.playerInventory.currentWeapon.itemName.Replace("(Clone)", string.Empty), player.transform);
					
					pushPosition.LookAt (target.transform);
					// Keeps only the yaw from LookAt, so shots leave level whatever the height
					// difference.
					pushPosition.transform.rotation = Quaternion.Euler (new Vector3 (0, pushPosition.transform.rotation.eulerAngles.y, 0));
					
					if (particleEquepBoolets && i > 0) {
						if (particle != null) {
							particle.GetComponent<ParticleSystem> ().Stop ();
							particle.GetComponent<ParticleSystem> ().Play ();
						}
					}
					GameObject holder = Instantiate (energeticBullet, pushPosition.position, pushPosition.rotation) as GameObject;
					Boolet booletClass = holder.GetComponent<Boolet> ();
					
					booletClass.player = player;
					float miss_delta = (target.gameObject.GetComponent<Collider>().bounds.size.x + target.gameObject.GetComponent<Collider>().bounds.size.z)/4f * 1.2f;
					
					if (!evade) {
						booletClass.Push (player, target.HitPosition.position, target, bulletEnergeticSpeed, true, false);
					} else {
						float evasionVec = 0;
						// Picks 0 or 1 with equal chance, shifting the aim 0.3 units right or left
						// of HitPosition.
						switch (Random.Range (0, 2)) {
						case 0:
							evasionVec = 0.3f;
							break;
						case 1:
							evasionVec = -0.3f;
							break;
						}
						Vector3 targetDirection = target.HitPosition.position + target.HitPosition.right * evasionVec - pushPosition.position;
						int layerMask = 1 << 9;
						layerMask = ~layerMask;
						RaycastHit hit;
						// The ray skips layer 9 and reaches 1.7 × attackRange; a hit sends the
						// shot to the struck point.
						if (Physics.Raycast (new Ray (pushPosition.position, targetDirection), out hit, player.resultParams.attackRange * 1.7f, layerMask)) {
							booletClass.Push (player, hit.point, target, bulletEnergeticSpeed, false, false);
						} else {
							// Miss case: the aim is twice as far from the muzzle as the shifted
							// point, so a point 5 units away becomes one 10 units away.
							booletClass.Push (player, target.HitPosition.position + target.HitPosition.right * evasionVec + targetDirection, target, booletSpeed, false, true);
						}
					}
					// Example: shotCount 3 and timeWait 0.5 spawn shots at 0, 0.5 and 1.0 s after
					// any start pause.
					if (i + 1 != shotCount)
						yield return new WaitForSeconds (timeWait);
				}
			}
		} else if (weaponDamageType == WeaponDamageType.Physics) {
			if (timeStartPause > 0 && !pauseFirstShot) {
				pauseFirstShot = true;
				yield return new WaitForSeconds (timeStartPause);
			}
			HitCount = 0;
			attackEnded = false; 
			if (particle != null) {
				particle.GetComponent<ParticleSystem> ().Stop ();
				particle.GetComponent<ParticleSystem> ().Play ();
			}
			
			Boolet.evadeAnimationTrigered = false;
			if (player != null && target != null) {
				for (int i = 0; i < shotCount; i++) {
					SFXManager.PlaySFX("Actions_Attack_"+player.playerInventory.currentWeapon.itemName.Replace("(Clone)", string.Empty), player.transform);
					
					pushPosition.LookAt (target.transform);
					pushPosition.transform.rotation = Quaternion.Euler (new Vector3 (0, pushPosition.transform.rotation.eulerAngles.y, 0));
					if (particleEquepBoolets && i > 0) {
						if (particle != null) {
							particle.GetComponent<ParticleSystem> ().Stop ();
							particle.GetComponent<ParticleSystem> ().Play ();
						}
					}
					GameObject holder = Instantiate (_boolet, pushPosition.position, pushPosition.rotation) as GameObject;
					Boolet booletClass = holder.GetComponent<Boolet> ();
					
					booletClass.player = player;
					float miss_delta = (target.gameObject.GetComponent<Collider>().bounds.size.x + target.gameObject.GetComponent<Collider>().bounds.size.z)/4f * 1.2f;
					
					if (!evade) {
						booletClass.Push (player, target.HitPosition.position, target, booletSpeed, true, false);
					} 
					else 
					{
						float evasionVec = 0;
						switch (Random.Range (0, 2)) {
						case 0:
							evasionVec = 0.3f;
							break;
						case 1:
							evasionVec = -0.3f;
							break;
						}
						Vector3 targetDirection = target.HitPosition.position + target.HitPosition.right * evasionVec - pushPosition.position;
						int layerMask = 1 << 9;
						layerMask = ~layerMask;
						RaycastHit hit;
						if (Physics.Raycast (new Ray (pushPosition.position, targetDirection), out hit, player.resultParams.attackRange * 1.7f, layerMask)) {
							booletClass.Push (player, hit.point, target, booletSpeed, false, false);
						} else {
							booletClass.Push (player, target.HitPosition.position + target.HitPosition.right * evasionVec + targetDirection, target, booletSpeed, false, true);
						}
					}
					if (i + 1 != shotCount)
						yield return new WaitForSeconds (timeWait);
				}
			}
		}
		// Started only after the last shot, so waiting for a hit never overlaps the burst.
		StartCoroutine(WaitForBulletsToDissapear());
	}
	
	/// <summary>
	/// Polls at each frame end with no time limit, so attackEnded stays false until HitCount
	/// reaches at least 1.
	/// </summary>
	protected IEnumerator WaitForBulletsToDissapear()
	{
		float t = 0;
		while (HitCount < 1) {
			t+= Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		attackEnded = true;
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
		
		//Check target reduction and armor penetration
		float targetReduction = 0f;
		if (_target != null) {
			targetReduction = _target.resultParams.damageReduction;	
		}
		//Apply armor penetration
		targetReduction -= _player.resultParams.armorPenetration;
		if (targetReduction < 0f) {
			targetReduction = 0f;
		}
		
		//Crit chance roll
		float critDiceRoll = Random.Range (0f, 1f);
		//Online hotfix
		if(NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
		{
			// With the roll fixed at 0.5, a crit happens exactly when critChance is at least 0.5.
			critDiceRoll = 0.5f;
		}
		bool critResult = false;
		if (critDiceRoll <= _player.resultParams.critChance) {
			critResult = true;
		}
		
		attackInfo.crit = critResult;
		attackInfo.critDamage = _player.resultParams.critDamage;
		if(weaponType == ClassWeaponType.winch)
		{
			// Winch damage is further scaled by _player.CalculateResultAttackChance(_target); a
			// value of 0.6 turns 30 into 18.
			attackInfo.damage = (int)((damage + _player.resultParams.damageAdd) * (1f - targetReduction) * _player.resultParams.damageMultiplier*_player.CalculateResultAttackChance(_target));
		}
		else
		{
			attackInfo.damage = (int)((damage + _player.resultParams.damageAdd) * (1f - targetReduction) * _player.resultParams.damageMultiplier);
		}
		// Without a target, the category and type multipliers and the final enemy/weaponClass
		// writes are skipped.
		if(_target == null)
			Log.Write("No target to get damage from firearm");
		else
		{
			// Target category, then damage kind, each apply one more multiplier, truncated after
			// each step: 30 × 1.1 = 33, then × 0.9 = 29.7, which becomes 29.
			if(_target.synt)
			{
				attackInfo.damage = (int)(attackInfo.damage*_player.resultParams.synt_damage_modifier);
			}
			else
			{
				attackInfo.damage = (int)(attackInfo.damage * _player.resultParams.organic_damage_modifier);
			}
			
			if(energoWeapon)
			{
				attackInfo.damage = (int)(attackInfo.damage * _player.resultParams.energy_damage_modifier);
			}
			else
			{
				attackInfo.damage = (int)(attackInfo.damage * _player.resultParams.physical_damage_modifier);
			}
			
			attackInfo.enemy = _player;
			attackInfo.weaponClass = classes;
		}
	}
}

/// <summary>
/// Wraps two child FireArms that fire together, with hit-count resets pushed to both.
/// </summary>
public class TwoPistol : FireArm
{
	FireArm pistol1;
	FireArm pistol2;
	int takeCount = 0;
	
	void Awake()
	{
		// Needs at least two children carrying FireArm; take starts true.
		pistol1 = transform.GetChild(0).GetComponent<FireArm>();
		pistol2 = transform.GetChild(1).GetComponent<FireArm>();
		take = true;
	}
	
	/// <summary>
	/// Fires both pistols with the same arguments without calling the base UseWeapon, then waits on
	/// this wrapper's own HitCount before ending the attack.
	/// </summary>
	public override void UseWeapon(Player player, IngameObject target, bool evade)
	{
		pistol1.UseWeapon(player, target, evade);
		pistol2.UseWeapon(player, target, evade);
		StartCoroutine(WaitForBulletsToDissapear());
	}
	
	public override bool Take
	{
		get { return take; }
		// Accepts true only when both pistols are placed (takeCount 2) and false only when neither
		// is (takeCount 0); any other write is ignored.
		set { if ((value && takeCount == 2) || (!value && takeCount == 0)) { take = value; } }
	}
	
	/// <summary>
	/// While take is false, each call raises takeCount and places one pistol: call 1 puts pistol1
	/// on parents[1], call 2 puts pistol2 on parents[0]. While take is true, a count of 0 places
	/// both at once and clears take. Otherwise it places the pistol for the current count and
	/// lowers the count, pistol2 first. Fewer than two parents does nothing.
	/// </summary>
	public override void SetPositionWeapon(params Transform[] parents)
	{
		if (parents != null && parents.Length >= 2) {
			if (!take) {
				takeCount++;
				if (takeCount == 1) {
					pistol1.SetPositionWeapon (parents [1]);
				} else if (takeCount == 2) {
					pistol2.SetPositionWeapon (parents [0]);
				}
			} else {
				if (takeCount == 0) {
					pistol1.SetPositionWeapon (parents [1]);
					pistol2.SetPositionWeapon (parents [0]);
					take = false;
				} else {
					if (takeCount == 1) {
						pistol1.SetPositionWeapon (parents [1]);
					} else if (takeCount == 2) {
						pistol2.SetPositionWeapon (parents [0]);
					}
					takeCount--;
				}
			}
		}
	}
	
	public override int HitCount
	{
		get { return hitCount; }
		// Each write is copied to both pistols, so a reset here resets them too; reads return only
		// the wrapper's value.
		set { hitCount = value; pistol1.HitCount = hitCount; pistol2.HitCount = hitCount; }
	}
}
