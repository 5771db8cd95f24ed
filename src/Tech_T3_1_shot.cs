/*
 * Plays a charged sniper shot at one enemy and then deals its damage. Enter turns the player
 * toward the target tile. Update shows a charge effect at the muzzle, starts the attack animation
 * and waits for the player's Attack flag, then fires the muzzle flash and starts
 * projectileAnimation. Update finishes only after projectileAnimation sets projectileAnimationEnd,
 * so Exit applies the damage after impact, puts Tech_T3_1 back in slot 2 and spends all action
 * points. CameraStart calls ResultDamage separately from Exit and uses only its crit flag for the
 * camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Tech_T3_1_shot : ActiveSkill
{
	private FireArm fireArm;
	private bool cameraEvent;
	private bool animationAttack;

	private GameObject projectile;
	private GameObject projectileInstance;
	private bool projectileAnimationEnd;

	/// <summary>
	/// Interpolation parameter for the bullet flight. Enter resets it to 0 and projectileAnimation
	/// adds 10 per second, so the flight from muzzle to target takes about 0.1 s.
	/// </summary>
	private float LerpCoef;

	/// <summary>
	/// The enemy being shot. Update, projectileAnimation and Exit all return early once it is
	/// destroyed.
	/// </summary>
	public GameObject targetGO;

	public Tech_T3_1_shot(Player player, GameObject targetGO) : base (player)
	{
		skillName = "Tech_T3_1_shot";
		cooldown = 1;
		skillForTile.Add (TileHold.Enemy);

		// Limits the skill to sniper weapons. Update and projectileAnimation cast currentWeapon to
		// FireArm to read pushPosition as the muzzle point.
		weaponTypeToUseSkill = FireArm.ClassWeaponType.sniper;

		actionPoints = 0;

		this.targetGO = targetGO;
	}

	public override void Init ()
	{
		actionPoints = 0;
	}

	public override void EarlyCompletion()
	{
	}

	public override void Enter ()
	{
		base.Enter ();
		cameraEvent = false;
		animationAttack = false;
		LerpCoef = 0f;
		projectileAnimationEnd = false;

		if (player && _targetTile)
		{
			projectile = GameManager.instance.GetComponent<SkillsManager>().YellowLaser;

			// With no weapon the plain Turninng overload is used; otherwise the weapon's
			// AnimationSubMachine and false are passed as well.
			if (player.playerInventory.currentWeapon == null)
			{
				turn = new Turninng(player, _targetTile.transform.position);
			}
			else
			{
				turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
			}
		}
		CoroutineExecutor.instance.Execute(turn.perform());

	}

	public override IEnumerator Update ()
	{
		// Runs the base skill update to completion before the shot sequence begins.
		upd = base.Update();
		while (upd.MoveNext()) yield return upd.Current;

		if (!player || !targetGO)
			yield break;

		// Charge effect at the muzzle. It stays 0.1 s alone and then 1.2 s with the red light, 1.3
		// s in total, before both are destroyed.
		GameObject involve_sniper_t3_shot = Object.Instantiate(GameManager.instance.gameObject.GetComponent<SkillsManager>().reversShot_sniper_t3,
			(player.playerInventory.currentWeapon as FireArm).pushPosition.position,
			(player.playerInventory.currentWeapon as FireArm).pushPosition.rotation) as GameObject;
		involve_sniper_t3_shot.GetComponent<SpriteSheet>().frame = 32;
		involve_sniper_t3_shot.transform.localScale = new Vector3 (1f, 1f, 1f);

		yield return new WaitForSeconds (0.1f);

		GameObject light = Object.Instantiate (GameManager.instance.gameObject.GetComponent<SkillsManager> ().multiLight, (player.playerInventory.currentWeapon as FireArm).pushPosition.position, (player.playerInventory.currentWeapon as FireArm).pushPosition.rotation) as GameObject;
		light.GetComponent<ParticleSystem> ().startSize = 1;
		light.GetComponent<ParticleSystem> ().startColor = Color.red;
		var sizeOverLifetime = light.GetComponent<ParticleSystem> ().sizeOverLifetime;
		sizeOverLifetime.enabled = false;
		// Stop followed by Play restarts emission after the start size and colour have been
		// changed.
		light.GetComponent<ParticleSystem>().Stop();
		light.GetComponent<ParticleSystem> ().Play ();

		yield return new WaitForSeconds(1.2f);
		Object.Destroy(involve_sniper_t3_shot);
		Object.Destroy (light);

		// animationAttack, reset in Enter, keeps the attack animation from being started twice in
		// one use.
		if (player.playerInventory.currentWeapon != null && !animationAttack)
		{
			animationAttack = true;
			AttackAngle (targetGO);

			player.animator.SetInteger("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
		}

		// Polls every 0.1 s until player.Attack is set. If the player is destroyed meanwhile, the
		// coroutine stops without firing.
		while (player && !player.Attack) {
			yield return new WaitForSeconds (0.1f);
		}
		if (!player)
			yield break;

		// Resets the Attack integer to 0 once the attack moment is reached.
		player.animator.SetInteger("Attack", 0);


		// Muzzle flash from the same prefab as the charge effect, at double scale, played straight
		// from frame 1 and removed after 0.7 s.
		GameObject sniper_t3_shot = Object.Instantiate(GameManager.instance.gameObject.GetComponent<SkillsManager>().reversShot_sniper_t3,
			(player.playerInventory.currentWeapon as FireArm).pushPosition.position,
			(player.playerInventory.currentWeapon as FireArm).pushPosition.rotation) as GameObject;
		sniper_t3_shot.transform.localScale = new Vector3 (2f, 2f, 2f);
		sniper_t3_shot.GetComponent<SpriteSheet>().startFromFrame = 1;
		sniper_t3_shot.GetComponent<SpriteSheet>().frame = 32;
		sniper_t3_shot.GetComponent<SpriteSheet>().playAtlassStyle = SpriteSheet.PlayAtlassStyle.Straight;

		var pc = sniper_t3_shot.transform.FindChild("Light").GetComponent<ParticleSystem>().colorOverLifetime;
		pc.enabled = false;

		sniper_t3_shot.transform.FindChild("Light").GetComponent<ParticleSystem>().startLifetime = 1;
		sniper_t3_shot.transform.FindChild("Light").GetComponent<ParticleSystem>().startSize = 2;

		var ps = sniper_t3_shot.transform.FindChild("Light").GetComponent<ParticleSystem>().sizeOverLifetime;
		ps.enabled = true;

		Object.Destroy(sniper_t3_shot, 0.7f);

		// The bullet flies in its own coroutine. The wait below keeps Update, and so Exit's
		// damage, from finishing before impact.
		CoroutineExecutor.instance.Execute(projectileAnimation());

		// Cleared so that a later attack waits for a new signal.
		player.Attack = false;

		while (!projectileAnimationEnd) {
			yield return new WaitForEndOfFrame ();
		}

		yield break;
	}

	IEnumerator projectileAnimation()
	{
		if (!player || !targetGO)
			yield break;

		// Aims at 60% of the target collider's height. For example, a collider 2 units tall is hit
		// 1.2 units above the target's position.
		float target_height = targetGO.GetComponent<Collider>().bounds.size.y;

		Vector3 projectileTargetPos = targetGO.transform.position + new Vector3(0, target_height*0.6f, 0);

		CameraEffects.instance.CameraFlare (0.1f, 1f);

		GameObject boolet = Object.Instantiate(
			GameManager.instance.gameObject.GetComponent<SkillsManager>().sniper_t3_boolet,
			(player.playerInventory.currentWeapon as FireArm).pushPosition.position,
			(player.playerInventory.currentWeapon as FireArm).pushPosition.rotation) as GameObject;

		// Vector3.Lerp clamps its coefficient to 1, so once LerpCoef reaches 1 the bullet sits on
		// projectileTargetPos and the loop ends. The start point is read from the muzzle again
		// every frame.
		while (boolet.transform.position != projectileTargetPos) {
			LerpCoef += Time.deltaTime * 10f;
			boolet.transform.position = Vector3.Lerp ((player.playerInventory.currentWeapon as FireArm).pushPosition.position, projectileTargetPos, LerpCoef);
			yield return new WaitForEndOfFrame ();
		}


		Object.Destroy (boolet);

		GameObject sniper_t3_shot = Object.Instantiate(GameManager.instance.gameObject.GetComponent<SkillsManager>().reversShot_sniper_t3, 
			projectileTargetPos,
			(player.playerInventory.currentWeapon as FireArm).pushPosition.rotation) as GameObject;

		// Impact effect turned toward the camera at four times scale, playing from frame 8. After
		// 0.7 s it is destroyed and the end flag is raised.
		sniper_t3_shot.transform.LookAt (Camera.main.gameObject.transform);
		sniper_t3_shot.transform.localScale = new Vector3 (4, 4, 4);
		sniper_t3_shot.GetComponent<SpriteSheet>().startFromFrame = 8;
		sniper_t3_shot.GetComponent<SpriteSheet>().frame = 16;
		sniper_t3_shot.GetComponent<SpriteSheet>().playAtlassStyle = SpriteSheet.PlayAtlassStyle.Straight;

		var pc = sniper_t3_shot.transform.FindChild("Light").GetComponent<ParticleSystem>().colorOverLifetime;
		pc.enabled = false;

		sniper_t3_shot.transform.FindChild("Light").GetComponent<ParticleSystem>().startLifetime = 1;
		sniper_t3_shot.transform.FindChild("Light").GetComponent<ParticleSystem>().startSize = 4;

		var ps = sniper_t3_shot.transform.FindChild("Light").GetComponent<ParticleSystem>().sizeOverLifetime;
		ps.enabled = true;

		yield return new WaitForSeconds(0.7f);
		Object.Destroy(sniper_t3_shot, 0);

		Object.Destroy(projectileInstance);

		projectileAnimationEnd = true;
		yield break;
	}
	/// <summary>
	/// Fades a yellow light at hitInstance up to intensity 1 at 7 per second (about 0.14 s), then
	/// down to 0 at 3 per second (about 0.33 s). It destroys the light 1 s later and hitInstance
	/// after a further 1.5 s wait.
	/// </summary>
	IEnumerator HitAnimation(GameObject hitInstance)
	{
		GameObject Light = new GameObject();
		Light.name = "Light";
		Light.transform.position = hitInstance.transform.position;

		Light.AddComponent<UnityEngine.Light>().color = Color.yellow;
		Light.GetComponent<UnityEngine.Light>().intensity = 0;

		while (Light.GetComponent<UnityEngine.Light>().intensity < 1)
		{
			Light.GetComponent<UnityEngine.Light>().intensity += Time.deltaTime * 7.0f;
			yield return new WaitForEndOfFrame();
		}

		while (Light.GetComponent<UnityEngine.Light>().intensity > 0)
		{
			Light.GetComponent<UnityEngine.Light>().intensity -= Time.deltaTime * 3.0f;
			yield return new WaitForEndOfFrame();
		}

		Object.Destroy(Light, 1);

		yield return new WaitForSeconds(1.5f);

		Object.Destroy(hitInstance);
		yield break;
	}

	/// <summary>
	/// Calls ResultDamage again with a One_Shot hit, marks the shooter as the enemy and applies the
	/// result to the target's Player component. Slot 2 then gets a fresh Tech_T3_1 with cooldown 5,
	/// and the player's action points drop to 0.
	/// </summary>
	public override void Exit ()
	{
		if (!player || !targetGO)
			return;

		AttackInfo result = new AttackInfo();
		result.hitEnum = AttackInfo.HitEnum.One_Shot;

		player.playerInventory.currentWeapon.ResultDamage(ref result, player, targetGO.GetComponent<Player>());

		result.enemy = player;

		DamageTarget(targetGO.GetComponent<Player>(), result);

		player.playerSkills [2].skill = new Tech_T3_1(player);
		player.playerSkills[2].cooldown = 5;
		player.actionPoints = 0;
	}

	public override void CameraStart ()
	{
		if (!player || !_targetTile)
			return;


		// cameraShowMe stays off during the camera sequence; the callback passed to both model
		// variants turns it back on.
		player.cameraShowMe = false;
		Player targetPlayer = MapManager.instance.TileToIngameObject (_targetTile) as Player;
		CameraAttackModel attackModel;

		// If a Player stands on the tile, both sides get a two-point camera path and the crit flag
		// is included. Otherwise the camera only looks at the tile position.
		if (targetPlayer) {
			AttackInfo result = new AttackInfo();
			result.hitEnum = AttackInfo.HitEnum.One_Shot;

			player.playerInventory.currentWeapon.ResultDamage(ref result, player, targetPlayer);
			bool crit = result.crit;


			attackModel = new CameraAttackModel (player, targetPlayer, 
				new Vector3[]{
					player.transform.position,
					player.LookFromPosition.position
				},
				new Vector3[]{
					targetPlayer.transform.position,
					targetPlayer.LookFromPosition.position
				}, 
			() => {
					player.cameraShowMe = true;
				}, crit);

		} else {
			attackModel = new CameraAttackModel (
				new Vector3[]{
					player.transform.position,
					player.LookFromPosition.position
				},
				new Vector3[]{
					_targetTile.transform.position
				},
				() => {
					player.cameraShowMe = true;
				});
		}
		MainContextView.DispatchStrangeEvent (EventGlobal.E_CameraAttack, attackModel);
	}
}
