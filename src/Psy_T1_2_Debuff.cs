/*
 * The debuff's own behaviour is limited to refresh handling and a looping red visual. Recasting on
 * a target that already has it resets the existing copy's timer. The new instance flags itself and
 * removes itself on its first use or useEveryTurn call. amplifyDamagePerc is public and is not
 * applied anywhere in this class.
 */
using UnityEngine;
using System.Collections;

public class Psy_T1_2_Debuff : DebuffSkill {
	private GameObject buff_effect;
	private GameObject _target;
	private Player _player;

	public float amplifyDamagePerc;

	public Psy_T1_2_Debuff (GameObject target, Player player) {
		skillName = "Psy_T1_2_Debuff";
		_target = target;
		_player = player;
		TimeOfEffect = BalanceManager.Instance.GetI("MediumGuardian.Skill.T1.duration", 2);
		TimePassed = 0;
		DebuffSkill debuf = target.GetComponent<IngameObject> ().getDebuffSkillByName (skillName);
		if (debuf != null) {
			debuf.TimePassed = 0;
			debuf.TimeOfEffect = TimeOfEffect;
			onDeleteDebuf = true;
			return;
		}
		amplifyDamagePerc = BalanceManager.Instance.GetF("MediumGuardian.Skill.T1.amplifyDamagePerc", 0.5f);
		// The Neck lookup searches the caster's hierarchy, so the visual follows the caster. It
		// falls back to HitPosition or the caster's root.
		Transform neckHit = FindChild (player.transform, "Neck");
		buff_effect = (GameObject)GameObject.Instantiate (GameManager.instance.GetComponent<SkillsManager> ().RedLoop, neckHit.position, Quaternion.identity);
		buff_effect.transform.parent = neckHit;
		
		CoroutineExecutor.instance.Execute (buffAnimation());
	}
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
		}
	}
	/// <summary>
	/// The visual is destroyed 1.5 s after TimePassed equals TimeOfEffect. A refresh, which resets
	/// TimePassed, keeps it alive longer.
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
