/*
 * Lowers the attack chance of the player it is attached to. A second cast on a target that already
 * has it does not stack: the new instance resets the old copy's timer and flags itself, then
 * removes itself on its first use or useEveryTurn call. Only the first instance spawns the looping
 * visual on the caster's head. It also starts buffAnimation, which removes that visual once
 * TimePassed reaches TimeOfEffect.
 */
using UnityEngine;
using System.Collections;

public class Psy_T1_1_Debuff : DebuffSkill {
	private GameObject buff_effect;
	private GameObject _target;
	private Player _player;
	private float attackChanceReduction;
	public Psy_T1_1_Debuff (GameObject target, Player player) {
		skillName = "Psy_T1_1_Debuff";
		_target = target;
		_player = player;
		TimeOfEffect = BalanceManager.Instance.GetI("MediumDestructor.Skill.T1.duration", 2);
		TimePassed = 0;
		// The lookup runs before this instance is added to the list, so it can only find an
		// earlier copy.
		DebuffSkill debuf = target.GetComponent<IngameObject> ().getDebuffSkillByName (skillName);
		if (debuf != null) {
			debuf.TimePassed = 0;
			debuf.TimeOfEffect = TimeOfEffect;
			onDeleteDebuf = true;
			return;
		}
		attackChanceReduction = BalanceManager.Instance.GetF("MediumDestructor.Skill.T1.attackChanceReduction", 0.6f);
		Transform headHit = FindChild (player.transform, "Head");
		buff_effect = (GameObject)GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().PsyFlashLoop, headHit.position, Quaternion.identity);
		buff_effect.transform.parent = headHit;
		
		CoroutineExecutor.instance.Execute (buffAnimation());
	}
	/// <summary>
	/// GetComponentsInChildren searches the whole hierarchy including _parent itself. With no exact
	/// name match it falls back to IngameObject.HitPosition, then to _parent.
	/// </summary>
	Transform FindChild(Transform _parent, string _name){
		Transform[] children = _parent.GetComponentsInChildren<Transform>();
		Transform Tchild = null;
		for(int i = 0; i < children.Length; i++){
			if(children[i].name == _name){
				return children[i];
			}
		}
		Tchild = _parent.GetComponent<IngameObject>().HitPosition;
		if(Tchild == null){
			Tchild = _parent; 
		}
		return Tchild;
	}
	public override void useEveryTurn (Player target) {
		if (onDeleteDebuf) {
			target.debuffs.Remove(this);
		}
	}
	public override void use (Player player) {
		if (onDeleteDebuf) {
			player.debuffs.Remove(this);
		} else {
			// The reduction multiplies on each call: with the default 0.6, a modifier of 1.0
			// becomes 0.4.
			player.resultParams.attackChanceModifier *= (1f - attackChanceReduction);
		}
	}
	/// <summary>
	/// A refresh resets TimePassed on this instance, which keeps the visual alive longer. The
	/// visual is destroyed 1.5 s after the timer matches.
	/// </summary>
	public IEnumerator buffAnimation() {
		while (TimePassed != TimeOfEffect) {
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds(1.5f);
		GameObject.Destroy (buff_effect);
		yield break;
	}
}
