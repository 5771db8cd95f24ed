/*
 * Fires a focused sniper shot at an enemy. Enter resolves the target and starts a turn toward it.
 * Update plays the attack animation and sound, waits for the player's Attack flag, launches a
 * bullet coroutine and waits until the bullet lands. Exit spawns a hit effect. For a Player target
 * it also buffs the caster's crits, recalculates stats, drains the target's action points and
 * deals a one-shot hit, then starts the cooldown. CameraStart builds the attack camera shot.
 */
using UnityEngine;
using System.Collections;
//Фокусированный огонь
//Правый клик на врага.
// Дает такой-то бонус к критическому удару и урон по здоровью.
public class Tech_T3_1 : ActiveSkill
{
    /// <summary>
    /// KEY_CRIT_CHANCE and KEY_CRIT_DAMAGE_PERCENT hold the same strings that Tech_T3_1_Buff reads
    /// directly.
    /// </summary>
    public const string KEY_ACTION_POINTS = "Sniper.Skill.T3.actionPoints";
    public const string KEY_COOLDOWN = "Sniper.Skill.T3.cooldown";
    public const string KEY_CRIT_CHANCE = "Sniper.Skill.T3.critChance";
    public const string KEY_CRIT_DAMAGE_PERCENT = "Sniper.Skill.T3.critDamage";
    public const string KEY_DAMAGE_OD_PERCENT = "Sniper.Skill.T3.DamageOdPercent";
    GameObject projectile;
    GameObject projectileInstance;
    bool projectileAnimationEnd;
    GameObject targetGO;
    bool turnBool;
    bool animationAttack;
    float LerpCoef;

	public Tech_T3_1(Player player):base(player)
	{
		skillName = "Tech_T3_1";
		skillForTile.Add(TileHold.Enemy);
		// The constructor sets the cost to the maximum action points. Init then replaces it, and
		// the cooldown, with balance values that fall back to 10 each.
		actionPoints = player.resultParams.actionPointsMax;
        weaponTypeToUseSkill = FireArm.ClassWeaponType.sniper;
        descriptionLocalizationKey = "skill.Sniper.T3";
    }

	public override void Init()
	{
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 10);
        cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 10);
    }

	public override void EarlyCompletion()
	{

	}
	public override void Enter()
	{
		base.Enter ();
		// When the target object cannot be resolved, the existing turn runs and nothing else is
		// set up.
		if (MapManager.instance == null || _targetTile == null || MapManager.instance.TileToIngameObject (_targetTile) == null) 
		{
			CoroutineExecutor.instance.Execute (turn.perform ());
			return;
		}
		targetGO = MapManager.instance.TileToIngameObject (_targetTile).gameObject;
		// Resets the per-cast flags and the lerp progress.
		animationAttack = false;
		LerpCoef = 0;
		projectileAnimationEnd = false;
		projectile = GameManager.instance.GetComponent<SkillsManager> ().FocusProjectile;
        if (player.playerInventory.currentWeapon == null)
        {
            turn = new Turninng(player, _targetTile.transform.position);
        }
        else
        {
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
        }
        CoroutineExecutor.instance.Execute (turn.perform ());
	}

	public override IEnumerator Update()
	{
		upd = base.Update();
		while (upd.MoveNext()) { yield return upd.Current; }

		if (player == null) 
			yield break;
		
		// The attack animation and the skill sound start once per cast, guarded by
		// animationAttack.
		if (player.playerInventory.currentWeapon != null && !animationAttack) 
		{			
			animationAttack = true;
			AttackAngle (targetGO);
			player.animator.SetInteger ("Attack", player.playerInventory.currentWeapon.AttackAnimationType);
            SFXManager.PlaySFX ("ActiveSkill_" + skillName, player.transform);
        }
		
		// Polls every 0.1 s. Attack is not cleared before this poll; it is reset to false after
		// the shot below.
		while (!player.Attack) 
			yield return new WaitForSeconds (0.1f);

		player.animator.SetInteger ("Attack", 0);
		// The bullet coroutine starts and the IK aim ends straight away. Update then waits frame
		// by frame for projectileAnimationEnd.
		CoroutineExecutor.instance.Execute (projectileAnimation());

		MainContextView.DispatchStrangeEvent (EventGlobal.E_PlayerIkAimEnd, player);
		player.Attack = false;
		while (!projectileAnimationEnd)	yield return new WaitForEndOfFrame();
	}
	IEnumerator projectileAnimation()
	{
		// Needs a Collider on the target; otherwise the end flag is set at once. The bullet is a
		// fresh FocusProjectile spawned at the weapon's pushPosition and lerped toward 60% of the
		// collider height. At 5 per second, clamped at 1, it arrives after about 0.2 s and is then
		// destroyed.
		if (targetGO != null && targetGO.GetComponent<Collider> ()!=null) 
		{
			float target_height = targetGO.GetComponent<Collider> ().bounds.size.y;
			Vector3 projectileTargetPos = targetGO.transform.position + new Vector3 (0, target_height * 0.6f, 0);
			CameraEffects.instance.CameraFlare(0.1f, 1);
			GameObject boolet = Instantiate (GameManager.instance.gameObject.GetComponent<SkillsManager>().FocusProjectile, ((FireArm)player.playerInventory.currentWeapon).pushPosition.position, ((FireArm)player.playerInventory.currentWeapon).pushPosition.rotation) as GameObject;
			Vector3 bulletStartPosition = boolet.transform.position;
			while (boolet.transform.position!=projectileTargetPos) {
				LerpCoef += Time.deltaTime * 5;
				boolet.transform.position = Vector3.Lerp(bulletStartPosition, projectileTargetPos, LerpCoef);
				yield return new WaitForEndOfFrame();
			}
			if (boolet!=null)
				Destroy (boolet);
		}
		projectileAnimationEnd = true;
		yield break;
	}
	/// <summary>
	/// Fades a new yellow light in at 7 intensity per second, reaching 1 after about 0.14 s, then
	/// out at 3 per second, about 0.33 s. The light is destroyed a second later and the hit object
	/// after 1.5 s.
	/// </summary>
	IEnumerator HitAnimation(GameObject hitInstance)
	{
		GameObject Light = new GameObject ();
		Light.name = "Light";
		Light.transform.position = hitInstance.transform.position;
		Light.AddComponent<Light> ().color = Color.yellow;
		Light.GetComponent<Light> ().intensity = 0;

		while (Light.GetComponent<Light> ().intensity < 1) 
		{
			Light.GetComponent<Light> ().intensity += Time.deltaTime * 7;
			yield return new WaitForEndOfFrame();
		}

		while (Light.GetComponent<Light> ().intensity > 0) 
		{
			Light.GetComponent<Light> ().intensity -= Time.deltaTime * 3;
			yield return new WaitForEndOfFrame();
		}

		Destroy (Light, 1);
		yield return new WaitForSeconds (1.5f);
		Destroy (hitInstance);
		yield break;
	}

	public override void Exit()
	{
        if (targetGO != null) {
            // The hit effect spawns 1.5 units above the target and is destroyed after 3 seconds.
            GameObject hitInstance = Instantiate(GameManager.instance.GetComponent<SkillsManager> ().FocusHit, targetGO.transform.position + Vector3.up * 1.5f, Quaternion.identity) as GameObject;
            Destroy(hitInstance, 3 );
        }
        if (targetGO != null && player!=null) {
			Player target= targetGO.GetComponent<Player>();


			if (target != null)
            {
				// The buff is added and stats recalculated before ResultDamage, so the damage is
				// computed from the recalculated params.
				player.buffs.Add (new Tech_T3_1_Buff (player));
				player.recalcStatsAndParams (false);
				AttackInfo attack = new AttackInfo ();
				attack.hitEnum = AttackInfo.HitEnum.One_Shot;
				player.playerInventory.currentWeapon.ResultDamage (ref attack, player, target);
				attack.enemy = player;
				// Removes DamageOdPercent of the target's current action points, truncated. The
				// fallback of 1 removes all of them. At 0.5, 9 points become 5, since 4.5
				// truncates to 4.
				target.actionPoints -= (int)(target.actionPoints*  BalanceManager.Instance.GetF(KEY_DAMAGE_OD_PERCENT, 1f));
				DamageTarget (target, attack);
			}

			// The cooldown starts whenever target and player exist, even if the target is not a
			// Player.
			player.playerSkills [player.getSkillSlot (this)].cooldown = cooldown;
		}
	}
	public override void CameraStart ()
	{
		// A Player target gets a two-character camera whose crit flag comes from a preview
		// ResultDamage. Anything else frames the caster and the tile. The callback restores
		// cameraShowMe.
		player.cameraShowMe = false;
		var enemy = MapManager.instance.TileToIngameObject (_targetTile) as Player;
		CameraAttackModel model = null;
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
			}, ()=>{player.cameraShowMe = true;}, isCrit);
		} else {
			model = new CameraAttackModel (new Vector3[] {
				player.transform.position,
				player.LookFromPosition.position
			}, new Vector3[] {
				_targetTile.transform.position
			}, ()=>{player.cameraShowMe = true;});
		}
		MainContextView.DispatchStrangeEvent (EventGlobal.E_CameraAttack, model);
	}
}
