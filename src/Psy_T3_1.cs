/*
 * Grants a timed buff to the caster. The active skill's Exit builds the buff, which heals at once
 * and attaches effects, then adds it to the player's buffs and starts the cooldown. The buff's use
 * raises accuracy and adds bonus damage taken from the interf damage, and useEveryTurn repeats the
 * heal. A coroutine keeps the looping head effect alive until TimePassed reaches TimeOfEffect.
 */
using UnityEngine;
using System.Collections;

#region BuffSkill

public class Psy_T3_1_Buff : BuffSkill
{
	GameObject buff_effect;
	GameObject _player;
	float damagePercentFromNeiro;
	/// <summary>
	/// Used directly as a fraction of MaxHP, not divided by 100: MaxHP 200 and a value of 0.1 heal
	/// 20.
	/// </summary>
	float HPpercentHealed;

	public Psy_T3_1_Buff (GameObject player) : base() {
		_player = player;
		skillName = "Psy_T3_1_Buff";
		TimeOfEffect = BalanceManager.Instance.GetI("MediumDestructor.Skill.T3.duration", 4);
		TimePassed = 0;
		damagePercentFromNeiro = BalanceManager.Instance.GetF ("MediumDestructor.Skill.T3.DamageFromNeirointerfacePerc", 0.2f);
		HPpercentHealed = BalanceManager.Instance.GetF ("MediumDestructor.Skill.T3.HPregenPerc", 5f);


        // The entry effect is parented to the Spine so it follows the model, and it is destroyed
        // after 4 seconds; the head loop effect has no timer and is removed only by buffAnim.
        Transform spineTransform = FindChild(player.transform, "Spine");
        GameObject enterEffect = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().PsyInsight, spineTransform.position, Quaternion.identity) as GameObject;
		enterEffect.transform.parent = spineTransform;
		GameObject.Destroy (enterEffect, 4);

		spineTransform = FindChild (player.transform, "Head");
        buff_effect = GameObject.Instantiate(GameManager.instance.GetComponent<SkillsManager>().PsyInsightLoop, spineTransform.position, Quaternion.identity) as GameObject;
		buff_effect.transform.parent = spineTransform;

		Player p = player.GetComponent<Player> ();
		// The cast truncates the heal, and the clamp caps HP at MaxHP, so HP 190 of 200 plus 20
		// ends at 200.
		p.resultParams.HP += (int)(p.resultParams.MaxHP * HPpercentHealed);
		if (p.resultParams.HP > p.resultParams.MaxHP) {
			p.resultParams.HP = p.resultParams.MaxHP;
		}


		CoroutineExecutor.instance.Execute (buffAnim());

	}

	/// <summary>
	/// Searches the whole hierarchy, including _parent itself, and returns the first name match.
	/// Without a match it falls back to the IngameObject's HitPosition, then to _parent.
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
		player.resultParams.attackChanceModifier += BalanceManager.Instance.GetF("MediumDestructor.Skill.T3.accuracy", 100f);
		// Bonus damage is a share of the interf weapon damage, so 50 damage and a 0.2 share add
		// 10.
		player.resultParams.damageAdd += player.playerInventory.interf.Damage * damagePercentFromNeiro;
	}
	
	
	public override void useEveryTurn(Player player) {
		player.resultParams.HP += (int)(player.resultParams.MaxHP * HPpercentHealed);
		if (player.resultParams.HP > player.resultParams.MaxHP) {
			player.resultParams.HP = player.resultParams.MaxHP;
		}
	}
	
	IEnumerator buffAnim() {
		// Exits only when TimePassed equals TimeOfEffect exactly, checked once per frame.
		while (TimePassed != TimeOfEffect) {
			yield return new WaitForEndOfFrame();
		}
		GameObject.Destroy (buff_effect);
	}
}
#endregion

#region ActiveSkill

public class Psy_T3_1 : ActiveSkill
{
	public const string KEY_ACTION_POINTS = "MediumDestructor.Skill.T3.actionPoints";
	public const string KEY_COOLDOWN = "MediumDestructor.Skill.T3.cooldown";
	public const string KEY_DEBUFF_DURECTION = "MediumDestructor.Skill.T3.duration";
	public const string KEY_DAMAGE_FROM_NEIROINTERFACE_PERC = "MediumDestructor.Skill.T3.DamageFromNeirointerfacePerc";
	public const string KEY_ACCURACY = "MediumDestructor.Skill.T3.accuracy";
	public const string KEY_HP_PERCENT = "MediumDestructor.Skill.T3.HPregenPerc";

	public Psy_T3_1(Player player) : base(player) {
		skillName = "Psy_T3_1";	
		skillForTile.Add (TileHold.Player);
		descriptionLocalizationKey = "skill.MediumDestructor.T3";
	}

	public override void Init() {
		actionPoints = BalanceManager.Instance.GetI (KEY_ACTION_POINTS, 3);
		cooldown = BalanceManager.Instance.GetI (KEY_COOLDOWN, 4);
	}

	public override void EarlyCompletion() {
	}

	public override void Enter() {
		base.Enter ();
	}
	
	public override IEnumerator Update() {
		upd = base.Update ();
		while (upd.MoveNext ()) {
			yield return upd.Current;
		}
	}
	public override void Exit() {
        // The buff is added before recalcStatsAndParams runs. It reads the same balance keys as
        // literal strings, so renaming a key means changing both places.
        Psy_T3_1_Buff buff = new Psy_T3_1_Buff(player.gameObject);
		player.buffs.Add (buff);
		player.recalcStatsAndParams (true);
		player.playerSkills [player.getSkillSlot (this)].cooldown = cooldown;
	}
}
#endregion
