/*
 * Runs a sniper shot skill against an enemy tile in three phases. Enter resolves the target
 * object, resets the per-cast flags and starts a turn toward the tile. Update runs the base step,
 * plays the attack animation and waits for the player's Attack flag. It then flies a projectile
 * from the weapon muzzle and waits for it to land. Exit spawns the hit effect, adds a
 * damage-over-time debuff to a Player target, deals reduced direct damage and starts the cooldown.
 * CameraStart builds the attack camera for either a Player target or a plain tile.
 */
using UnityEngine;
using System.Collections;
public class Tech_T2_1 : ActiveSkill
{
	FireArm fireArm;
	bool animationAttack;
	GameObject projectile;
	Transform projTransform;
	GameObject projectileInstance;
	bool projectileAnimationEnd;
	float LerpCoef;
	GameObject targetGO;
	bool turnBool;
	bool stopAnimationEnd = false;

	/// <summary>
	/// Restricts targeting to enemy tiles and to sniper-class weapons, and clears the player's
	/// Attack flag.
	/// </summary>
	public Tech_T2_1(Player player):base(player)
	{
		skillName = "Tech_T2_1";
		player.Attack = false;
		skillForTile.Add(TileHold.Enemy);
        weaponTypeToUseSkill = FireArm.ClassWeaponType.sniper;
        descriptionLocalizationKey = "skill.Sniper.T2";
    }
	public override void Init()
	{
        // Cost and cooldown come from balance data, with 6 and 6 as fallbacks.
        actionPoints = BalanceManager.Instance.GetI("Sniper.Skill.T2.actionPoints", 6);
        cooldown = BalanceManager.Instance.GetI("Sniper.Skill.T2.cooldown", 6);
	}
	public override void EarlyCompletion()
	{

	}
	public override void Enter()
	{
		base.Enter ();
		// If any piece is missing, the skill logs an error, runs the existing turn instead of
		// building one toward the target, and returns.
		if (player == null || _targetTile == null || MapManager.instance == null || MapManager.instance.TileToIngameObject (_targetTile) == null) 
		{
			Log.Error ("Some object is null");
			CoroutineExecutor.instance.Execute (turn.perform ());
			return;
		}
		targetGO = MapManager.instance.TileToIngameObject (_targetTile).gameObject;
		// Resets per-cast state, so values left from an earlier use of this instance cannot skip
		// Update's waits or restart the lerp at its old progress.
		LerpCoef = 0;
		animationAttack = false;
		projectileAnimationEnd = false;
		stopAnimationEnd = false;
		turnBool = false;
		projectile = GameManager.instance.GetComponent<SkillsManager>().PunishingShotProjectile;		
		// Without a weapon the turn uses the plain overload. Otherwise the weapon's
		// AnimationSubMachine is passed along.
		if(player.playerInventory.currentWeapon == null)
		{
			turn = new Turninng(player, _targetTile.transform.position);
		}
		else
		{
			turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine,false);
		}
		CoroutineExecutor.instance.Execute (turn.perform ());
	}
	public override IEnumerator Update()
	{
		upd = base.Update();
		// Drives the base coroutine to completion first, forwarding each yielded value so its
		// waits still apply.
		while (upd.MoveNext()) { yield return upd.Current; }

		if (player == null || targetGO == null) 
        {
            Log.Error("player or target go is null!");
            yield break;
		}


		// The animationAttack guard fires the attack animation once per cast.
		if (player.playerInventory.currentWeapon != null && !animationAttack) 
		{			
			animationAttack = true;
			AttackAngle (targetGO);
			player.animator.SetInteger ("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
		}
		// Clearing Attack before polling means only a set made after this point releases the loop,
		// which checks every 0.1 s.
		player.Attack = false;
		while (!player.Attack)
			yield return new WaitForSeconds(0.1f);

		SFXManager.PlaySFX ("ActiveSkill_" + skillName, player.transform);
		player.animator.SetInteger ("Attack", 0);
		// The cast to FireArm needs the current weapon to be a FireArm. The projectile starts at
		// its pushPosition, with that transform's rotation.
		projectileInstance = Instantiate (projectile, ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, ((FireArm)player.playerInventory.currentWeapon).pushPosition.rotation) as GameObject;
		projTransform = projectileInstance.transform;
		CoroutineExecutor.instance.Execute (projectileAnimation ());
		// Update stays suspended until projectileAnimation flags the end. It then waits another
		// 0.1 s before ending the IK aim.
		while (!projectileAnimationEnd)
			yield return new WaitForEndOfFrame();

		yield return new WaitForSeconds (0.1f);
		MainContextView.DispatchStrangeEvent (EventGlobal.E_PlayerIkAimEnd, player);
	}

	IEnumerator stopAnimation ()
	{
		if (player == null)
			yield break;
		if (player.playerInventory.currentWeapon.WeaponAnimationType == Weapons.WeaponAnimation.Sniper_Riffle) {
			MainContextView.DispatchStrangeEvent (EventGlobal.E_PlayerIkAimStart, player);
			player.animator.SetBool ("Skill", true);
		}
		stopAnimationEnd = true;
	}
	IEnumerator projectileAnimation()
	{
		if (targetGO!=null && (player!=null)) {
			// The aim point is 60% of the target collider's height above its pivot: a 2-unit tall
			// collider gives 1.2 units up.
			float target_height = targetGO.GetComponent<Collider> ().bounds.size.y;
			Vector3 projectilStartPos = ((FireArm)player.playerInventory.currentWeapon).pushPosition.position;
			Vector3 projectileTargetPos = targetGO.transform.position + new Vector3 (0, target_height*0.6f, 0);

			while (projTransform.position!=projectileTargetPos) {
				// LerpCoef gains 5 per second and Vector3.Lerp clamps it at 1, so the projectile
				// reaches the exact target position after about 0.2 s and the != test ends the
				// loop.
				LerpCoef += Time.deltaTime * 5;
				projTransform.position = Vector3.Lerp(projectilStartPos, projectileTargetPos, LerpCoef);
				yield return new WaitForEndOfFrame();
			}
		}
		// Without a target or player, the end flag is set at once.
		projectileAnimationEnd = true;
	}
	IEnumerator HitAnimation ()
	{
		if (_targetTile != null) {
			// The hit effect spawns 1.5 units above the target tile and is destroyed after 2
			// seconds.
			GameObject hitFx = Instantiate (GameManager.instance.GetComponent<SkillsManager> ().PunishingShotHit, _targetTile.transform.position + Vector3.up * 1.5f, _targetTile.transform.rotation) as GameObject;
			Destroy (hitFx, 2);
		}
		yield break;
	}
	public override void Exit()
	{
		// Damage is computed as a one-shot hit from the current weapon, then scaled by
		// MinDamagePercent. With the 0.2 fallback, a 150-damage result becomes 30. The debuff
		// added first keeps its own one-shot result for later ticks.
		CoroutineExecutor.instance.Execute (HitAnimation ());
		if (targetGO != null && (player!=null)) {
			Player targetPlayer = targetGO.GetComponent<Player> ();
			if (targetPlayer != null)
				targetPlayer.debuffs.Add (new Tech_T2_1_Debuff (targetGO, player));
			AttackInfo attack = new AttackInfo ();

			attack.hitEnum = AttackInfo.HitEnum.One_Shot;
			player.playerInventory.currentWeapon.ResultDamage (ref attack, player, targetGO.GetComponent<IngameObject>());
			attack.damage = (int)(attack.damage*BalanceManager.Instance.GetF("Sniper.Skill.T2.MinDamagePercent", 0.2f));
			attack.enemy = player;
			DamageTarget (targetGO.GetComponent<IngameObject> (), attack);
			// The cooldown is written onto the playerSkills entry in the slot that holds this
			// skill.
			player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;
		}
		// The flying projectile is destroyed here, not in projectileAnimation.
		if (projectileInstance != null) {
			Destroy (projectileInstance);
		}
	}
	public override void CameraStart ()
	{
		// cameraShowMe is turned off here and restored by the camera model's callback.
		if (player != null)
			player.cameraShowMe = false;
		if (MapManager.instance == null || _targetTile == null || MapManager.instance.TileToIngameObject (_targetTile) == null ||MapManager.instance.TileToIngameObject (_targetTile).gameObject == null) {
			return;
		}
		player.cameraShowMe = false;
		var enemy = MapManager.instance.TileToIngameObject (_targetTile) as Player;
		CameraAttackModel model = null;
		// A Player target gets a camera framing both characters, with a preview ResultDamage
		// deciding the crit flag. Any other object gets a camera framing only the caster and the
		// tile position.
		if (enemy != null) {
			AttackInfo attack = new AttackInfo ();
			attack.hitEnum = AttackInfo.HitEnum.One_Shot;
			player.playerInventory.currentWeapon.ResultDamage (ref attack, player, enemy);
			var isCrit = attack.crit;
			model = new CameraAttackModel (player, enemy, new Vector3[] {
				player.transform.position,
				player.LookFromPosition.position
			}, new Vector3[] {
				enemy.transform.position,
				enemy.LookFromPosition.position
			}, () => {
				player.cameraShowMe = true;
			}, isCrit);
		} else {
			model = new CameraAttackModel (new Vector3[] {
				player.transform.position,
				player.LookFromPosition.position
			}, new Vector3[] {
				_targetTile.transform.position
			}, () => {
				player.cameraShowMe = true;
			});
		}
		MainContextView.DispatchStrangeEvent (EventGlobal.E_CameraAttack, model);
	}
}
