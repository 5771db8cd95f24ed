/*
 * An active skill aimed at an enemy tile, together with its debuff. Enter turns the caster toward
 * the tile and spawns a projectile 6 units above it. Update runs the base update, then starts
 * projectileAnimation and waits until that coroutine sets its end flag, and Exit attaches a
 * Psy_T2_2_Debuff to the target and puts the skill on cooldown. The debuff stops the target
 * attacking and cuts its maximum action points by ODreduction each turn. Recasting on a target
 * that already carries it only restarts the old debuff's timer. Its effects sit on the target's
 * hands, or on its neck when it has no left hand.
 */
using UnityEngine;
using System.Collections;

#region ActiveSkill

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
		// Range is a truncated fraction of vision range: vision 10 with the default 0.8 gives 8.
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
		
		// Update does not finish until projectileAnimation sets the flag on arrival.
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
		
		// The flag is set before the impact effects, so Update can resume while the projectile
		// sinks 4 units and is destroyed 1.5 seconds later.
		projectileAnimationEnd = true;
		GameObject hitFX = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().PsyStasisMassExplosion, projectileInstance.transform.position + Vector3.up * .5f, Quaternion.identity) as GameObject;
		GameObject.Destroy(hitFX, 4);
		
		projectileInstance.transform.Translate (-Vector3.up * 4);
		GameObject.Destroy(projectileInstance, 1.5f);
	}
	public override void Exit() {
		var t = MapManager.instance.TileToIngameObject (_targetTile);
		t.debuffs.Add (new Psy_T2_2_Debuff (t.gameObject, player));
		// The cooldown is written to this skill's own slot in playerSkills.
		player.playerSkills [player.getSkillSlot (this)].cooldown = cooldown;
	}
}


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
		// One turn is added to the configured duration: the default 2 gives a TimeOfEffect of 3.
		TimeOfEffect = BalanceManager.Instance.GetI("MediumGuardian.Skill.T2.duration", 2) + 1;
		TimePassed = 0;

		// When the target already has this debuff, the old one's timer restarts with the new
		// duration, and this instance marks itself for removal without spawning effects; use and
		// useEveryTurn then take it off the target's list.
		var oldD = target.GetComponent<IngameObject>().getDebuffSkillByName(skillName);
		if(oldD != null) {
			oldD.TimePassed = 0;
			oldD.TimeOfEffect = this.TimeOfEffect;
			onDeleteDebuf = true;
			return;
		}

        // Set only for a new debuff; defaults to 5.
        ODreduction = BalanceManager.Instance.GetI("MediumGuardian.Skill.T2.ODreduction", 5);

		if (target.GetComponent<Player>().leftHand != null) {
            buff_effect = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().StasisMass, target.GetComponent<Player> ().leftHand.position, Quaternion.identity) as GameObject;
			buff_effect.transform.parent = target.GetComponent<Player>().leftHand;
			if (target.GetComponent<Player> ().rightHand != null) {
                buff_effect2 = GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().StasisMass, target.GetComponent<Player> ().rightHand.position, Quaternion.identity) as GameObject;
				buff_effect2.transform.parent = target.GetComponent<Player> ().rightHand;
			}
		} else {
            // Without a left hand, the effect goes on a child named Neck, else on the target's
            // HitPosition, else on its root.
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
        // actionPoints is only clamped when it is already negative; it is not cut down to the new
        // maximum here.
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
		// The effects stay for 1.5 seconds after the timer ends.
		yield return new WaitForSeconds(1.5f);
		GameObject.Destroy (buff_effect);
		if (buff_effect2 != null) {
			GameObject.Destroy (buff_effect2);
		}
	}
	
}
#endregion
