/*
 * Kinetic skill that aims at an enemy tile and plays the weapon attack. It then fires a
 * line-renderer beam from the firearm's muzzle point to the target, and on Exit applies
 * Kinekt_T1_1_Debuff and scaled weapon damage and starts the cooldown. Init reads costs and range
 * from BalanceManager, and Enter resolves the target object and resets per-cast flags. Update
 * waits for player.Attack, spawns the laser and runs projectileAnimation, which steps the
 * AnimateLaser state machine each frame until the beam has flown, held and retracted. CameraStart
 * dispatches the camera event for the attack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Kinekt_T1_1 : ActiveSkill
{
	/// <summary>
	/// Balance keys for this skill; Kinekt_T1_1_Debuff reads the same debuff keys through literal
	/// strings rather than these constants.
	/// </summary>
	public const string KEY_ACTION_POINTS = "MilitaryKinetic.Skill.T1.actionPoints";
	public const string KEY_COOLDOWN = "MilitaryKinetic.Skill.T1.cooldown";
	public const string KEY_WEAPON_DAMAGE_COEFT = "MilitaryKinetic.Skill.T1.weaponDamageCoef";
	public const string KEY_ARMOR_REDUCTION_PROC = "MilitaryKinetic.Skill.T1.armorReductionProc";
	public const string KEY_ABSORB_REDUCTION_PROC = "MilitaryKinetic.Skill.T1.absorbReductionProc";
	public const string KEY_REFLECT_REDUCTION_PROC = "MilitaryKinetic.Skill.T1.reflectReductionProc";
	public const string KEY_DEBUFF_DURECTION = "MilitaryKinetic.Skill.T1.debuffDuration";
	public const string KEY_RANGE = "MilitaryKinetic.Skill.T1.range";

	GameObject laser;
	GameObject muzzleflash;
	GameObject impact;
	LineRenderer liner;
	LaserState curState;
	float passedDistance;
	float passedIdleTime;
	Material mat;
	
	bool animationAttack;
	GameObject projectile;
	GameObject hit;
	Lighting lighting;
	GameObject projectileInstance;
	bool projectileAnimationEnd;
	float LerpCoef;
	GameObject targetGO;

	float weaponDamageCoef;

	/// <summary>
	/// Beam tuning: texture units per world unit, beam speed in units per second, and hold time in
	/// seconds. distance is overwritten with the real muzzle-to-target length before each flight.
	/// </summary>
	float scalePerUnit = 0.25f;
	float flySpeed = 80f;
	float stopTime = 0.5f;
	Vector3 firingVector = Vector3.forward;
	Vector3 linerStartPos = Vector3.zero, linerEndPos = Vector3.zero;
	public float distance = 5f;
	Vector3 targetPosition = Vector3.zero;
	
	public Kinekt_T1_1(Player player) : base(player)
	{
		skillName = "Kinekt_T1_1";
		skillForTile.Add(TileHold.Enemy);
		descriptionLocalizationKey = "skill." + "MilitaryKinetic" + ".T" + "1";
	}

	public override void Init()
	{
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 6);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 3);
		weaponDamageCoef = BalanceManager.Instance.GetF(KEY_WEAPON_DAMAGE_COEFT, 0.8f);
		// Range scales with vision: visionRange 12 times 0.7 is 8.4, truncated to 8.
		SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF(KEY_RANGE, 0.7f));
	}

	public override void EarlyCompletion()
	{
	}
	
	public override void Enter()
	{
		base.Enter();

		// Takes the object on the target tile; Update, projectileAnimation and Exit all use
		// targetGO.
		targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;
		animationAttack = false;
		LerpCoef = 0f;
		projectileAnimationEnd = false;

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
		// Without a weapon, Update ends here, so no laser is spawned and projectileAnimationEnd
		// stays false.
		if (player.playerInventory.currentWeapon == null)
			yield break;
		if (player.playerInventory.currentWeapon != null && !animationAttack)
		{
			animationAttack = true;
			AttackAngle(targetGO);
			player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
		}
		
		// Polls every 0.1 s until player.Attack becomes true; if it never does, the skill waits
		// here.
		while(!player.Attack)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		player.animator.SetInteger("Attack", 0);
		// The cast to FireArm supplies pushPosition, the muzzle point the beam starts from; a
		// weapon of another type makes this cast throw.
		laser = Instantiate(GameManager.instance.GetComponent<SkillsManager>().Macrodeformation, ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, ((FireArm)player.playerInventory.currentWeapon).pushPosition.rotation) as GameObject;
		
		CoroutineExecutor.instance.Execute(projectileAnimation());
		
		while(!projectileAnimationEnd)
			yield return new WaitForEndOfFrame();

	}

	private void LoadLaserVariables()
	{
		// Returns early when no laser exists. liner is fetched only while it is null, and mat
		// takes that renderer's material.
		if(laser == null){return;}
		if(liner == null)
			liner = laser.GetComponent<LineRenderer>();
		mat = liner.material;
	}

	/// <summary>
	/// Puts both vertices on the laser's position, giving a zero-length beam, and spawns the muzzle
	/// flash. It must run before AnimateLaser, which reads liner, mat and curState.
	/// </summary>
	void StartFly()
	{
		LoadLaserVariables();
		curState = LaserState.Flying;
		linerStartPos = laser.transform.position;
		linerEndPos = linerStartPos;
		passedDistance = 0f;
		passedIdleTime = 0f;
		liner.SetPosition(0, linerStartPos);
		liner.SetPosition(1, linerStartPos);
		mat.mainTextureOffset = new Vector2(1f, 1f);
		muzzleflash = Instantiate(GameManager.instance.GetComponent<SkillsManager>().BreachMuzzleflash, laser.transform.position, laser.transform.rotation) as GameObject;
	}

	/// <summary>
	/// Advances the beam by one frame and returns true only when the beam is finished or laser is
	/// missing. Flying moves vertex 0 toward the target, Idling scrolls the texture for stopTime,
	/// and Ending moves vertex 1 after it, so the beam retracts from the muzzle end. Example at
	/// distance 10: about 0.125 s flying, 0.5 s idling and 0.125 s ending.
	/// </summary>
	bool AnimateLaser()
	{
		if(laser == null)
		{
			Log.Warning("Laser prefab wasn't instantiated! Skill: Warrior_T2_2");
			return true;
		}
		switch(curState){
		case LaserState.Flying:
			liner.SetPosition(0, linerStartPos + firingVector.normalized * passedDistance);
			passedDistance += Time.deltaTime * flySpeed;
			// The texture stretch grows with length and caps at 1 after 4 units (4 × 0.25).
			float val = passedDistance * scalePerUnit;
			if(val > 1) val = 1;
			mat.mainTextureScale = new Vector2(val, 1f);
			if(passedDistance > distance){

				curState = LaserState.Idling;

				impact = Instantiate(GameManager.instance.GetComponent<SkillsManager>().BreachImpact, targetPosition, Quaternion.identity) as GameObject;

				// Snaps the head onto the target so the beam ends exactly there whatever the last
				// frame's step was.
				liner.SetPosition(0, targetPosition);
			}
			return false;
		case LaserState.Idling:
			// Scrolls at 80 × 0.25 = 20 texture units per second while the beam holds.
			mat.mainTextureOffset = new Vector2(mat.mainTextureOffset.x + flySpeed * Time.deltaTime * scalePerUnit, 1f);
			passedIdleTime += Time.deltaTime;
			if(passedIdleTime > stopTime){
				passedDistance = 0f;
				curState = LaserState.Ending;

				if(muzzleflash != null)
					Destroy (muzzleflash);
			}
			return false;
		case LaserState.Ending:
			liner.SetPosition(1, linerStartPos + firingVector.normalized * passedDistance);
			passedDistance += Time.deltaTime * flySpeed;
			// The stretch shrinks as the tail advances: at 2 units in, the scale is 0.5.
			mat.mainTextureScale = new Vector2(1f - passedDistance * scalePerUnit, 1f);
			if(passedDistance > distance){
				if(impact != null)
					Destroy (impact);
				if(laser != null)
					Destroy (laser);
				return true;
			}
			return false;
		}
		return false;
	}

	IEnumerator projectileAnimation()
	{	
		StartFly();
		GameObject projectileShotLightStart = Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, Quaternion.identity) as GameObject;
		projectileShotLightStart.GetComponent<ParticleSystem>().startColor = Color.yellow;
		projectileShotLightStart.GetComponent<ParticleSystem>().startSize = 2.0f;
		projectileShotLightStart.GetComponent<ParticleSystem>().startLifetime = 0.2f;
		projectileShotLightStart.GetComponent<ParticleSystem>().Stop();
		projectileShotLightStart.GetComponent<ParticleSystem>().Play();
		Destroy(projectileShotLightStart, 1f);
		
		// Aims at 60% of the collider height above the target's origin: a 2-unit-tall collider
		// gives a point 1.2 units up.
		var target_collider_height = targetGO.GetComponent<Collider>().bounds.size.y;
		var projectileTargetPos = targetGO.transform.position + new Vector3(0, target_collider_height * 0.6f, 0);
		targetPosition = projectileTargetPos;
		// distance and firingVector must be set after StartFly and before the first AnimateLaser
		// call, which reads both.
		distance = (projectileTargetPos - laser.transform.position).magnitude;
		this.firingVector = (projectileTargetPos - laser.transform.position);

		// Runs one AnimateLaser step per frame until it reports the beam done.
		while(!AnimateLaser())
			yield return new WaitForEndOfFrame();

		GameObject projectileShotLightEnd = Instantiate(GameManager.instance.GetComponent<SkillsManager>().multiLight, projectileTargetPos, Quaternion.identity) as GameObject;
		projectileShotLightEnd.GetComponent<ParticleSystem>().startColor = Color.yellow;
		projectileShotLightEnd.GetComponent<ParticleSystem>().startSize = 5.0f;
		projectileShotLightEnd.GetComponent<ParticleSystem>().startLifetime = 0.3f;
		projectileShotLightEnd.GetComponent<ParticleSystem>().Stop();
		projectileShotLightEnd.GetComponent<ParticleSystem>().Play();
		Destroy(projectileShotLightEnd, 1f);
		// Releases the wait loop at the end of Update.
		projectileAnimationEnd = true;

		yield break;
	}

	public override void Exit()
	{
		// The debuff is attached before the damage is computed.
		targetGO.GetComponent<IngameObject>().debuffs.Add(new Kinekt_T1_1_Debuff(targetGO, player));

		AttackInfo info = new AttackInfo 
		{
			hitEnum = AttackInfo.HitEnum.One_Shot
		};
		// ResultDamage fills info.damage; the crit flag, crit power and the coefficient are
		// applied after it. Example: 47 × 0.8 = 37.6, truncated to 37.
		player.playerInventory.interf.ResultDamage(ref info, player, targetGO.GetComponent<IngameObject>());
		bool isCrit = false;
		if(rand <= player.playerInventory.interf.weaponCritChanceModifier)
		{
			isCrit = true;
		}
		info.crit = isCrit;
		info.critDamage = player.playerInventory.interf.weaponCritPower;
		info.damage = (int)(info.damage * weaponDamageCoef);
		info.enemy = player;
		DamageTarget(targetGO.GetComponent<IngameObject>(), info);

		// Starts the cooldown on the slot this skill occupies in playerSkills.
		player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
		Destroy(projectileInstance);
	}

	public override void CameraStart()
	{
		if(player == null || _targetTile == null)
		{
			return;
		}

		// Hides the caster from the camera until the model's callback sets cameraShowMe back to
		// true.
		player.cameraShowMe = false;
		Player target = MapManager.instance.TileToIngameObject(_targetTile) as Player;

		CameraAttackModel cameraAttackModel = null;
		bool isCrit = false;
		if(rand <= player.playerInventory.interf.weaponCritChanceModifier)
		{
			isCrit = true;
		}
		// A Player on the tile gets the two-sided model with the crit flag; any other occupant, or
		// none, gets the tile-position model.
		if(target != null)
		{
			cameraAttackModel = new CameraAttackModel(player, target,
				new Vector3[] {player.transform.position, player.LookFromPosition.position},
				new Vector3[] {target.transform.position, target.LookFromPosition.position},
				delegate { player.cameraShowMe = true; }, isCrit);
		}
		else
		{ 

			cameraAttackModel = new CameraAttackModel(
				new Vector3[] {player.transform.position, player.LookFromPosition.position},
				new Vector3[] {_targetTile.transform.position},
				delegate { player.cameraShowMe = true; });
		}
		MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, cameraAttackModel);

	}
	private enum LaserState
	{
		Flying,
		Idling,
		Ending
	}
}
