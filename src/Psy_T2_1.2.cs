using UnityEngine;
using System.Collections;

#region BuffSkill

/// <summary>
/// Buff that raises crit chance and crit damage while it lasts and fires an extra reduced-damage
/// shot after each new attack the owner makes.
/// </summary>
public class Psy_T2_1_Buff : BuffSkill
{

	GameObject buff_effect;
	GameObject _player;
	Player playerClass;

	public Psy_T2_1_Buff(GameObject player) : base() {
		_player = player;
		playerClass = _player.GetComponent<Player>();
		skillName = "Psy_T2_1_Buff";
		// Duration is counted in turns; the follow-up loop and the visual effect both end when
		// TimePassed equals this value.
		TimeOfEffect = BalanceManager.Instance.GetI ("MediumDestructor.Skill.T2.duration", 4);
		TimePassed = 0;

        // The effect is spawned 2 units above the player, nudged 0.3 units to the player's left
        // and parented so it follows the player; follow-up shots start from its position.
        buff_effect = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().AllyInomorf, player.transform.position + new Vector3 (0, 2, 0), Quaternion.identity) as GameObject;
		buff_effect.transform.position += _player.transform.right * -0.3f;
		buff_effect.transform.parent = player.transform;

		// The watcher runs on a shared executor rather than on the player, so it keeps polling
		// every frame until the duration ends.
		CoroutineExecutor.instance.Execute (exoAttacks ());
	}

	/// <summary>
	/// Searches the whole hierarchy, including the parent itself, for the first transform with this
	/// name; if none matches, falls back to HitPosition, then to the parent.
	/// </summary>
	private Transform FindChild(Transform _parent, string _name) {

		Transform[] all = _parent.GetComponentsInChildren<Transform>();
		Transform result = null;
		for (int i = 0; i < all.Length; i++) {
			if(all[i].name == _name) {
				return all[i];
			}
		}

		result = _parent.GetComponent<IngameObject>().HitPosition;
		if(result == null) {
			result = _parent;
		}
		return result;
	}
	
	public override void use(Player player) {
		// Adds 0.2 to crit chance and 0.5 to crit damage on top of the player's computed params.
		player.resultParams.critChance += 0.2f;
		player.resultParams.critDamage += 0.5f;
	}


	public override void useEveryTurn(Player player) {
	}

	IEnumerator exoAttacks() {
		// Uses an exact match on the turn counter, so the loop only ends if TimePassed lands on
		// TimeOfEffect.
		while (TimePassed != TimeOfEffect) {
			// The hash of the current action identifies one attack, so a single attack triggers at
			// most one follow-up shot even though this check runs every frame.
			if (playerClass != null && playerClass.lastAttackTarget != null && playerClass.actionsManager.lastActionName == "Attack action"  && playerClass.actionsManager.current != null && lastAttackID != playerClass.actionsManager.current.GetHashCode()) {
				lastAttackID = playerClass.actionsManager.current.GetHashCode();
                CoroutineExecutor.instance.Execute (exoAttackAnimation());
			}

			yield return new WaitForEndOfFrame();
		}
		// The buff removes itself and its effect once the duration ends.
		playerClass.buffs.Remove (this);
        GameObject.Destroy (buff_effect);
	}

	int lastAttackID;
	IEnumerator exoAttackAnimation() {

		// Delays the shot by a random 1 to 2 seconds so it lands after the main attack.
		float rand = Random.Range(1f,2f);
		
		// In networked games the delay is fixed at 2 seconds so every client times the shot the
		// same way.
		if(NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking) {
			rand = 2; //Fix timing de desmaia se muito cedo
		}
		
		yield return new WaitForSeconds(rand);
		GameObject boolet = null;
		IngameObject target = null;

		if (playerClass == null) {
			playerClass.lastAttackTarget = null;
			yield break;
		}

		if (playerClass != null && playerClass.lastAttackTarget != null) {
			target = playerClass.lastAttackTarget;
		}
		
		// The shot flies from the effect to the target's hit point, moving `speed` of the path per
		// second, so with speed 2 it arrives in about half a second.
		if (target != null) {
            Vector3 startPos = buff_effect != null ? buff_effect.transform.position : playerClass.transform.position + new Vector3 (0, 2, 0);
            boolet = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().exoBoolet, startPos, Quaternion.identity) as GameObject;
			boolet.transform.LookAt (target.HitPosition.position);

			float lerpCoef = 0;
			
			// Stops early if the target object is destroyed mid-flight.
			while(lerpCoef < 1 && target != null) {
				if (buff_effect != null) {
					startPos = buff_effect.transform.position;
				}
				boolet.transform.position = Vector3.Lerp(startPos, target.HitPosition.transform.position, lerpCoef);
				lerpCoef += Time.deltaTime * speed;
				yield return new WaitForEndOfFrame();
			}

			if (boolet != null) {
				GameObject.Destroy (boolet);
			}
			
			if(target != null) {
				AttackInfo atInfo = new AttackInfo();
				playerClass.playerInventory.interf.ResultDamage(ref atInfo, playerClass, target);
				
				// In networked games the roll is forced to 1, so a crit happens only when the crit
				// chance modifier is at least 1, keeping results identical across clients.
				float rand2 = Random.Range(0f,1f);
				
				if(NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking) {
					rand2 = 1f; //Fix rng dmg
				}
				
				bool crit = false;
				if(rand2 <= playerClass.playerInventory.interf.weaponCritChanceModifier) {
					crit = true;
				}
				
				atInfo.crit = crit;
				atInfo.critDamage = playerClass.playerInventory.interf.weaponCritPower;
				// The follow-up deals a fraction of full weapon damage; with the default 0.2, a 50
				// damage hit becomes 10.
				atInfo.damage = (int)(atInfo.damage * BalanceManager.Instance.GetF("MediumDestructor.Skill.T2.weaponDamageCoef", 0.2f));
				target.HitDamage(atInfo);
			}
			
		}
		
		// next enemy
		playerClass.lastAttackTarget = null;

	}

	float speed = 2f;


}
#endregion

#region ActiveSkill

/// <summary>
/// Targeted skill on an enemy tile that drops a projectile on the target and then applies
/// Psy_T2_2_Debuff.
/// </summary>
public class Psy_T2_2 : ActiveSkill
{
	public const string KEY_ACTION_POINTS = "MediumGuardian.Skill.T2.actionPoints";
	public const string KEY_COOLDOWN = "MediumGuardian.Skill.T2.cooldown";
	public const string KEY_SKILL_RANGE = "MediumGuardian.Skill.T2.skillRange";
	public const string KEY_DEBUFF_DURECTION = "MediumGuardian.Skill.T2.duration";
	public const string KEY_OD_REDUCTION = "MediumGuardian.Skill.T2.ODreduction";

	GameObject projectileInstance;
	bool projectileAnimationEnd;

	public Psy_T2_2(Player player) : base(player) {
		skillName = "Psy_T2_2";	
		skillForTile.Add (TileHold.Enemy);
		descriptionLocalizationKey = "skill.MediumGuardian.T2";
	}

	public override void Init() {
		actionPoints = BalanceManager.Instance.GetI (KEY_ACTION_POINTS, 4);
		cooldown = BalanceManager.Instance.GetI (KEY_COOLDOWN, 7);
		// Range scales with vision; a vision range of 10 with the default 0.8 gives 8, truncated
		// to an int.
		SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF (KEY_SKILL_RANGE, 0.8f));
	}

	public override void EarlyCompletion() {
	}

	public override void Enter() {
		base.Enter ();
		if (player.playerInventory.currentWeapon == null) {
			turn = new Turninng(player, _targetTile.transform.position);
		} else {
			turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
				}
		
		// The projectile is spawned 6 units above the target tile and falls onto it in Update.
		projectileInstance = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().PsyStasisMass, _targetTile.transform.position + Vector3.up * 6, Quaternion.identity) as GameObject;		

		CoroutineExecutor.instance.Execute (turn.perform ());
	}
	
	public override IEnumerator Update() {
		upd = base.Update ();
		while (upd.MoveNext ()) {
			yield return upd.Current;
		}
		
		projectileAnimationEnd = false;
		CoroutineExecutor.instance.Execute (projectileAnimation ());
		
		// The skill does not finish until the fall ends, so Exit applies the debuff only after the
		// visual hit.
		while (!projectileAnimationEnd) {
			yield return new WaitForEndOfFrame();
		}
	}
	
	
	IEnumerator projectileAnimation() {

		float lerpCoef = 0;
		float speed = 2;
		Vector3 _startPosition = projectileInstance.transform.position;
		
		while(lerpCoef < 1) {
			projectileInstance.transform.position = Vector3.Lerp(_startPosition, _targetTile.transform.position, lerpCoef);
			lerpCoef += Time.deltaTime * speed;
			yield return new WaitForEndOfFrame();
		}
		
		projectileAnimationEnd = true;
		GameObject hitFX = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().PsyStasisMassExplosion, projectileInstance.transform.position + Vector3.up * .5f, Quaternion.identity) as GameObject;
		GameObject.Destroy(hitFX, 4);
		
		// Drops the projectile 4 units below its landing point before destroying it 1.5 seconds
		// later.
		projectileInstance.transform.Translate (-Vector3.up * 4);
		GameObject.Destroy(projectileInstance, 1.5f);
	}
	public override void Exit() {
		var t = MapManager.instance.TileToIngameObject (_targetTile);
		t.debuffs.Add (new Psy_T2_2_Debuff (t.gameObject, player));
		player.playerSkills [player.getSkillSlot (this)].cooldown = cooldown;
	}
}


/// <summary>
/// Debuff that disables attacks and lowers maximum action points on the target each turn.
/// </summary>
public class Psy_T2_2_Debuff : DebuffSkill
{
	GameObject buff_effect;
	GameObject buff_effect2;
	GameObject _target;
    Player _player;
    int ODreduction;

	public Psy_T2_2_Debuff (GameObject target, Player player) : base() {
		skillName = "Psy_T2_2_Debuff";
		_target = target;
        _player = player;
		// One extra turn is added to the configured duration, so the default 2 lasts for 3 counted
		// turns.
		TimeOfEffect = BalanceManager.Instance.GetI("MediumGuardian.Skill.T2.duration", 2) + 1;
		TimePassed = 0;

		// A repeat cast resets the timer of the existing debuff; this new copy is marked for
		// deletion and removes itself on its first use.
		var oldD = target.GetComponent<IngameObject>().getDebuffSkillByName(skillName);
		if(oldD != null) {
			oldD.TimePassed = 0;
			oldD.TimeOfEffect = this.TimeOfEffect;
			onDeleteDebuf = true;
			return;
		}

        ODreduction = BalanceManager.Instance.GetI("MediumGuardian.Skill.T2.ODreduction", 5);

		// The effect attaches to the target's hands if present, otherwise to a "Neck" bone found
		// by FindChild.
		if (target.GetComponent<Player>().leftHand != null) {
            buff_effect = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().StasisMass, target.GetComponent<Player> ().leftHand.position, Quaternion.identity) as GameObject;
			buff_effect.transform.parent = target.GetComponent<Player>().leftHand;
			if (target.GetComponent<Player> ().rightHand != null) {
                buff_effect2 = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().StasisMass, target.GetComponent<Player> ().rightHand.position, Quaternion.identity) as GameObject;
				buff_effect2.transform.parent = target.GetComponent<Player> ().rightHand;
			}
		} else {
            Transform neckTransform = FindChild(target.transform, "Neck");

            buff_effect = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().StasisMass, neckTransform.position, Quaternion.identity) as GameObject;
            buff_effect.transform.parent = neckTransform;
            buff_effect2 = null;
		}

		CoroutineExecutor.instance.Execute (buffAnimation ());
	}

	private Transform FindChild(Transform _parent, string _name)
	{
		
		Transform[] all = _parent.GetComponentsInChildren<Transform>();
		Transform result = null;
		for (int i = 0; i < all.Length; i++)
		{
			if (all[i].name == _name)
			{
				return all[i];
			}
		}
		
		result = _parent.GetComponent<IngameObject>().HitPosition;
		if(result == null)
		{
			result = _parent;
		}
		
		return result;
	}

	public override void useEveryTurn(Player target) {
		if (onDeleteDebuf) {
			target.debuffs.Remove (this);
			return;
		}

        target.AttackDisabled = true;
        // Lowers the maximum, then clamps current action points so they never go below zero.
        target.resultParams.actionPointsMax -= ODreduction;
        if (target.actionPoints < 0)
        {
            target.actionPoints = 0;
        }
	}

	public override void use(Player player) {
		if (onDeleteDebuf) {
			player.debuffs.Remove (this);
			return;
		}

		player.AttackDisabled = true;
	}
	
	public IEnumerator buffAnimation() {

		while (TimePassed != TimeOfEffect) {
			yield return new WaitForEndOfFrame();
		}
		// Keeps the visuals 1.5 seconds past the end of the duration.
		yield return new WaitForSeconds(1.5f);
		GameObject.Destroy (buff_effect);
		if (buff_effect2 != null) {
			GameObject.Destroy (buff_effect2);
		}
	}
	
}
#endregion

#region ActiveSkill

/// <summary>
/// Control skill on an enemy tile that applies Psy_T2_3_Debuff; it is not available in PvP.
/// </summary>
public class Psy_T2_3 : ActiveSkill
{
	public const string KEY_ACTION_POINTS = "MediumMaster.Skill.T2.actionPoints";
	public const string KEY_COOLDOWN = "MediumMaster.Skill.T2.cooldown";
	public const string KEY_SKILL_RANGE = "MediumMaster.Skill.T2.skillRange";
	public const string KEY_DEBUFF_DURECTION = "MediumMaster.Skill.T2.duration";

	FireArm fireArm;
	GameObject projectileInstance;
	bool projectileAnimationEnd;

	public Psy_T2_3(Player player) : base(player) {
		skillName = "Psy_T2_3";	
		skillForTile.Add (TileHold.Enemy);
		descriptionLocalizationKey = "skill.MediumMaster.T2";
		activeInPVP = false;
	}

	public override void Init() {
		actionPoints = BalanceManager.Instance.GetI (KEY_ACTION_POINTS, 6);
		cooldown = BalanceManager.Instance.GetI (KEY_COOLDOWN, 6);
		SkillRange = (int)(player.resultParams.visionRange * BalanceManager.Instance.GetF (KEY_SKILL_RANGE, 0.7f));
	}

	public override void EarlyCompletion() {
	}

	public override void Enter() {
		base.Enter ();
		if (player == null) {
			return;
		}
		if (player.playerInventory.currentWeapon == null) {
			turn = new Turninng(player, _targetTile.transform.position);
				} else {
			turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
		}
		
		CoroutineExecutor.instance.Execute (turn.perform ());
	}
	
	public override IEnumerator Update() {
		upd = base.Update ();
		while (upd.MoveNext ()) {
			yield return upd.Current;
		}		
	}
	public override void Exit() {
		if (_targetTile != null) {
			var t = MapManager.instance.TileToIngameObject (_targetTile);
			t.debuffs.Add (new Psy_T2_3_Debuff (t.gameObject, player));
		}
		if (player != null) {
			player.playerSkills [player.getSkillSlot (this)].cooldown = cooldown;
		}
		if (projectileInstance != null) {
			GameObject.Destroy (projectileInstance);
		}
	}
}


/// <summary>
/// Debuff that puts the target under control for its duration while a projectile repeatedly arcs
/// from caster to target.
/// </summary>
public class Psy_T2_3_Debuff : DebuffSkill
{
	GameObject buff_effect;
	GameObject buff_loop;
	GameObject _target;
	Player _player;
	float projectileSpeed = 2f;

	public Psy_T2_3_Debuff (GameObject target, Player player) : base() {
		if (target == null || player == null) {
			return;
		}


		skillName = "Psy_T2_3_Debuff";
		_target = target;
		_player = player;
		// One extra turn is added to the configured duration, so the default 3 lasts for 4 counted
		// turns.
		TimeOfEffect = BalanceManager.Instance.GetI("MediumMaster.Skill.T2.duration", 3) + 1;
		TimePassed = 0;

		// A repeat cast refreshes the existing debuff; this copy removes itself on its first use
		// or per-turn update.
		var oldD = target.GetComponent<IngameObject>().getDebuffSkillByName(skillName);
		if(oldD != null) {
			oldD.TimePassed = 0;
			oldD.TimeOfEffect = this.TimeOfEffect;
			onDeleteDebuf = true;
			return;
		}

        buff_effect = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().NeutronCaptureProjectile, player.GetComponent<Player>().HitPosition.position + new Vector3(0, .2f, 0), Quaternion.identity) as GameObject;


        Transform neckTransform = FindChild(_target.transform, "Neck");

        buff_loop = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().NeutronCaptureProjectileLoop, neckTransform.position, Quaternion.identity) as GameObject;
		buff_loop.transform.parent = neckTransform;


		CoroutineExecutor.instance.Execute (buffAnimation ());
	}
	
	private Transform FindChild(Transform _parent, string _name)
	{
		
		Transform[] all = _parent.GetComponentsInChildren<Transform>();
		Transform result = null;
		for (int i = 0; i < all.Length; i++)
		{
			if (all[i].name == _name)
			{
				return all[i];
			}
		}
		
		result = _parent.GetComponent<IngameObject>().HitPosition;
		if(result == null)
		{
			result = _parent;
		}
		
		return result;
	}
	
	public override void useEveryTurn(Player target) {
		if (onDeleteDebuf && target != null) {
			target.debuffs.Remove (this);
			return;
		}
	}
	
	public override void use(Player player) {

		if (player == null) {
			return;
		}

		if (onDeleteDebuf) {
			player.debuffs.Remove (this);
			return;
		}
		
		player.isUnderControl = true;
	}
	
	public IEnumerator buffAnimation() {
		
		// The arc repeats until the duration ends or either side is gone, pausing about half a
		// second between flights.
		while (TimePassed != TimeOfEffect && _target != null && _player != null) {
			SFXManager.PlaySFX("ActiveSkill_" + skillName, buff_effect.transform);
			Vector3 start_pos = _player.HitPosition.position + new Vector3(0, .2f, 0);
			Vector3 end_pos = _target.GetComponent<Player>().HitPosition.position + new Vector3(0, .2f, 0);
			buff_effect.transform.position = start_pos;
			float lerpCoef = 0;
			float upCoef = 0;
			while (lerpCoef < 1) {
				lerpCoef += Time.deltaTime * projectileSpeed;
				buff_effect.transform.position = Vector3.Lerp (start_pos, end_pos, lerpCoef);
				// The arc height rises with progress to 0.5 units at the midpoint, then falls back
				// at the same rate, about 0 at arrival.
				if (lerpCoef < .5f) {
					upCoef = lerpCoef;
				} else {
					upCoef -= Time.deltaTime * projectileSpeed;
				}
				buff_effect.transform.position = new Vector3 (buff_effect.transform.position.x, buff_effect.transform.position.y + upCoef, buff_effect.transform.position.z);
				yield return new WaitForEndOfFrame ();
			}
			
			yield return new WaitForSeconds (.5f);
			yield return new WaitForEndOfFrame();
		}

		if (buff_effect != null) {
			GameObject.Destroy (buff_effect);
		}

		if (buff_effect != null) {
			GameObject.Destroy (buff_loop);
		}

	}
	
}
#endregion
