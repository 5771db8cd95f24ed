/*
 * Runs a single-target kinetic shot at an enemy tile. Enter resets the per-use fields, picks the
 * projectile prefab and starts turning the caster toward the target. Update first drains the base
 * update, then starts the weapon attack animation, waits for its attack frame, flies the
 * projectile and shows a hit effect. Exit computes the weapon damage, scales it, applies it and
 * sets the cooldown. Update and the projectile coroutine share targetGO and
 * projectileAnimationEnd, so Enter must run before Update.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//Strengthed attack
public class Kinekt_T1_2 : ActiveSkill
{
	public const string KEY_ACTION_POINTS = "CombatKinetic.Skill.T1.actionPoints";
	public const string KEY_COOLDOWN = "CombatKinetic.Skill.T1.cooldown";
	public const string KEY_WEAPON_DAMAGE_COEFT = "CombatKinetic.Skill.T1.weaponDamageCoef";
	/// <summary>
	/// Skill range is this fraction of the caster's vision range, applied in Init.
	/// </summary>
	public const string KEY_RANGE = "CombatKinetic.Skill.T1.skillRange";//base 0.9

	private FireArm fireArm;
	/// <summary>
	/// Makes sure the attack animation starts only once per use. Enter clears it, because the skill
	/// object and its fields carry over between casts.
	/// </summary>
	private bool animationAttack = false;//определится анимация атаки

	private GameObject projectile;
	private GameObject hit;
	private Lighting lighting;
	private GameObject projectileInstance;	
	/// <summary>
	/// Set by projectileAnimation when the flight ends. Update polls it before it spawns the hit
	/// effect.
	/// </summary>
	private bool projectileAnimationEnd = false;
	/// <summary>
	/// Fraction of the flight done, fed to Vector3.Lerp. Enter resets it, because a value left over
	/// from the last cast would place the new projectile at the target at once.
	/// </summary>
	private float LerpCoef = 0f;
    private GameObject targetGO;
    /// <summary>
    /// Multiplier applied to the weapon damage in Exit.
    /// </summary>
    private float weaponDamageCoef;

	public Kinekt_T1_2(Player player) : base(player)
	{
		skillName = "Kinekt_T1_2";
		// The skill can only be aimed at tiles that hold an enemy.
		skillForTile.Add(TileHold.Enemy);
		descriptionLocalizationKey = "skill.CombatKinetic.T1";
	}

	public override void Init() {
		actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 6);
		cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 4);
		weaponDamageCoef = BalanceManager.Instance.GetF(KEY_WEAPON_DAMAGE_COEFT, 1.2f);
		// The cast truncates toward zero. Vision 10 × 0.9 gives 9, and vision 5 × 0.9 = 4.5 gives
		// 4.
		SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF(KEY_RANGE, 0.9f));
	}

	public override void CameraStart()
	{
		if (player == null || _targetTile == null)
		{
			return;
		}

		// The camera attack hides the usual follow of the caster. Both callbacks below set it back
		// once the camera shot finishes.
		player.cameraShowMe = false;
		Player target = MapManager.instance.TileToIngameObject(_targetTile) as Player;
		CameraAttackModel cameraAttack = null;
		bool isCrit = false;
		// This crit roll only shapes the camera shot. Exit makes the same comparison again to set
		// attack.crit.
		if (rand <= player.playerInventory.interf.weaponCritChanceModifier)
		{
			isCrit = true;
		}
		// When the tile holds a Player, the camera frames caster and target. Otherwise it frames
		// the tile position alone.
		if (target != null)
		{
			cameraAttack = new CameraAttackModel(
			player,
			target,
			new Vector3[] { player.transform.position, player.LookFromPosition.position },
			new Vector3[] { target.transform.position, target.LookFromPosition.position },
			() => 
			{
				player.cameraShowMe = true;
			},isCrit);
		}
		else
		{
			cameraAttack = new CameraAttackModel(
			new Vector3[] { player.transform.position, player.LookFromPosition.position },
			new Vector3[] { _targetTile.transform.position },
			() => 
			{
				player.cameraShowMe = true;
			});
		}


		MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, cameraAttack);
	}


	public override void EarlyCompletion()
	{
	}

	public override void Enter()
	{
		base.Enter();
		if (_targetTile == null || player == null)
		{
			CoroutineExecutor.instance.Execute(turn.perform());
			return;
		}

		targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;
		// Per-use state is reset here, since the same skill instance is reused for every cast.
		animationAttack = false;
		LerpCoef = 0f;
		projectileAnimationEnd = false;
		projectile = GameManager.instance.GetComponent<SkillsManager>().ExoStormProjectile;
		// Without a weapon, the turn uses only the target position. With one, it also gets the
		// weapon's animation sub-machine.
		if (player.playerInventory.currentWeapon == null)
		{
			turn = new Turninng(player, _targetTile.transform.position);
		}
		else
		{
			turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
		}
		// Turning runs as its own coroutine, in parallel with Update.
		CoroutineExecutor.instance.Execute(turn.perform());
	}

	public override IEnumerator Update()
	{
		// Forwards every yield of the base update, so the shared skill steps finish before the
		// attack starts.
		upd = base.Update();
		while(upd.MoveNext())
		{
			yield return upd.Current;
		}
		if(player == null || targetGO == null)
		{
			yield break;
		}
		if (player.playerInventory.currentWeapon != null && !animationAttack)
		{
			animationAttack = true;
			AttackAngle(targetGO);
			player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
		}
		// The projectile must leave on the animation's attack frame, which sets player.Attack;
		// without a weapon no attack animation plays, so there is no frame to wait for.
		while (player != null && player.playerInventory.currentWeapon != null && !player.Attack)//пока не наступит кадр атаки - ждать
		{
			yield return new WaitForSeconds(0.1f);
		}
		if (player != null && targetGO != null)
		{
			// Clears the animator's Attack value so the attack animation is not triggered again.
			player.animator.SetInteger("Attack", 0);
			// The hit effect sits at 60% of the target collider's height above its origin; a
			// collider 2 units tall puts it 1.2 units up.
			float target_height = targetGO.GetComponent<Collider>().bounds.size.y;
			// The flight runs in a separate coroutine, and this loop checks its finish flag every
			// frame.
			CoroutineExecutor.instance.Execute(projectileAnimation());
			while (!projectileAnimationEnd)
			{
				yield return new WaitForEndOfFrame();
			}
			GameObject hitLight = Instantiate(GameManager.instance.GetComponent<SkillsManager>().ExoStormHit, targetGO.transform.position + new Vector3(0, target_height * .6f, 0), Quaternion.identity) as GameObject;
			// The hit effect removes itself after two seconds.
			Destroy(hitLight, 2.0f);
		}
	}

	private IEnumerator projectileAnimation()
	{
		if (player == null)
		{
			yield break;
		}
		// Without a firearm there is no push position, so the flight is skipped and the hit shows
		// at once.
		fireArm = player.playerInventory.currentWeapon as FireArm;
		if (fireArm == null)
		{
			projectileAnimationEnd = true;
			yield break;
		}
		// The projectile spawns at the firearm's push position and rotation.
		projectileInstance = Instantiate(projectile, ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, ((FireArm)player.playerInventory.currentWeapon).pushPosition.rotation) as GameObject;
		if (projectileInstance == null)
		{
			Log.Warning("There is no projectile instance for Kinekt_T1_2!");
			yield break;
		}
		

		float target_height = targetGO.GetComponent<Collider>().bounds.size.y;
		Vector3 projectilStartPos = ((FireArm)player.playerInventory.currentWeapon).pushPosition.position;
		// Aims at the same 60%-height point where Update places the hit effect.
		Vector3 projectileTargetPos = targetGO.transform.position + new Vector3(0, target_height * .6f, 0);
		Transform projTransform = projectileInstance.transform;
		// The sound key is built from skillName, giving "ActiveSkill_Kinekt_T1_2".
		SFXManager.PlaySFX("ActiveSkill_" + skillName, projectileInstance.transform);
		float _projSpeed = 6; // projectile speed

		// Vector3.Lerp clamps its factor at 1, so the projectile lands exactly on the target and
		// the loop ends. At speed 6 and 60 fps each frame adds about 0.1, so the flight takes
		// about 10 frames.
		while (projTransform.position != projectileTargetPos)
		{
			LerpCoef += Time.deltaTime * _projSpeed;
			//Transition to target-enemy
			projTransform.position = Vector3.Lerp(projectilStartPos, projectileTargetPos, LerpCoef);
			yield return new WaitForEndOfFrame();
		}
		projectileAnimationEnd = true;
		yield break;
	}

	/// <summary>
	/// Flares the camera, plays the hit particles and adds a particle light. It then fades a yellow
	/// light up to 1 and back to 0, and removes everything.
	/// </summary>
	private IEnumerator HitAnimation(GameObject hitInstance)
	{
		//turn camera (agressive)
		CameraEffects.instance.CameraFlare(0.2f, 0.6f);

		//Play hit particles
		hitInstance.GetComponent<ParticleSystem>().Play();

		//Add light to hit
		GameObject hitLight = Instantiate(GameManager.instance.GetComponent<SkillsManager>().BlueParticleLight, hitInstance.transform.position, hitInstance.transform.rotation) as GameObject;
		// Horizontal billboards make the light particles lie flat instead of facing the camera.
		hitLight.GetComponent<ParticleSystemRenderer>().renderMode = ParticleSystemRenderMode.HorizontalBillboard;
		GameObject Light = new GameObject();
		Light.name = "Light";
		Light.transform.position = hitInstance.transform.position;

		Light.AddComponent<UnityEngine.Light>().color = Color.yellow;
		Light.GetComponent<UnityEngine.Light>().intensity = 0;


		// At 7 per second the light reaches 1 in about 0.14 s; at 3 per second it fades out in
		// about 0.33 s.
		while (Light.GetComponent<UnityEngine.Light>().intensity < 1)
		{
			Light.GetComponent<UnityEngine.Light>().intensity += Time.deltaTime * 7;
			yield return new WaitForEndOfFrame();
		}

		while (Light.GetComponent<UnityEngine.Light>().intensity > 0)
		{
			Light.GetComponent<UnityEngine.Light>().intensity -= Time.deltaTime * 3;
			yield return new WaitForEndOfFrame();
		}
		// The light object is destroyed after one second. The coroutine waits that same second
		// before removing the hit instance and its light particles.
		Destroy(Light, 1.0f);
		yield return new WaitForSeconds(1.0f);
		Destroy(hitInstance);
		Destroy(hitLight);
	}

	public override void Exit()
	{
		AttackInfo attack = new AttackInfo();
		attack.hitEnum = AttackInfo.HitEnum.One_Shot;

		if (player != null && targetGO != null)
		{
			// ResultDamage fills the attack through ref, from the caster's weapon and the target.
			player.playerInventory.interf.ResultDamage(ref attack, player, targetGO.GetComponent<IngameObject>());
			bool isCrit = false;
			if (rand <= player.playerInventory.interf.weaponCritChanceModifier)
			{
				isCrit = true;
			}
			attack.crit = isCrit;
			attack.critDamage = player.playerInventory.interf.weaponCritPower;
			attack.enemy = player;
			// Truncating after scaling: 50 × 1.2 gives 60, and 47 × 1.2 = 56.4 gives 56.
			attack.damage = (int)(attack.damage * weaponDamageCoef);
			DamageTarget(targetGO.GetComponent<IngameObject>(), attack);
			// The cooldown is written to the caster's slot entry for this skill, and only when a
			// target was hit.
			player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
		}

		// Removes the projectile if it still exists when the skill ends.
		if (projectileInstance != null)
		{
			Destroy(projectileInstance);
		}
	}

}
