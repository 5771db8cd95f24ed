/*
 * An active skill that puts a control debuff on an enemy; it is flagged as not active in PvP.
 * Enter turns the caster toward the target tile, Update only runs the base update, and Exit
 * attaches a Psy_T2_3_Debuff and sets the skill's cooldown. When used, the debuff sets
 * isUnderControl on the target and keeps a looping effect on the target's neck. While its timer
 * runs, it repeatedly flies an arcing projectile from caster to target. Recasting on a target that
 * already has it restarts the existing timer instead of stacking.
 */
using UnityEngine;
using System.Collections;

#region ActiveSkill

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
		// Range is a truncated fraction of vision range: vision 10 with the default 0.7 gives 7.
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
	/// <summary>
	/// Each step is guarded by its own null check, so the others still run when the target tile or
	/// the player is missing.
	/// </summary>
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
		// TimeOfEffect is the configured duration plus one: the default 3 gives 4.
		TimeOfEffect = BalanceManager.Instance.GetI("MediumMaster.Skill.T2.duration", 3) + 1;
		TimePassed = 0;

		// An existing debuff of this name gets its timer reset, and this instance marks itself for
		// removal, which use and useEveryTurn carry out.
		var oldD = target.GetComponent<IngameObject>().getDebuffSkillByName(skillName);
		if(oldD != null) {
			oldD.TimePassed = 0;
			oldD.TimeOfEffect = this.TimeOfEffect;
			onDeleteDebuf = true;
			return;
		}

        // The projectile starts 0.2 above the caster's HitPosition; buffAnimation moves it from
        // then on.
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
		
		// Each pass flies one shot from caster to target, then waits half a second; the loop ends
		// when the timer runs out or either side is gone.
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
				// Height offset: it rises with lerpCoef to about 0.5 midway, then falls by the
				// same per-frame step, so the shot arcs and ends near the straight line on
				// arrival.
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

		// The projectile is removed once the loop ends.
		if (buff_effect != null) {
			GameObject.Destroy (buff_effect);
		}

		if (buff_effect != null) {
			GameObject.Destroy (buff_loop);
		}

	}
	
}
#endregion
