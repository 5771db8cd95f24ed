/*
 * Action-point debuff from the Stormtrooper T3 skill. It lasts a balance-set number of turns and
 * scales the target's maximum action points each turn. If the target already has this debuff, the
 * new instance resets the old one's timer and flags itself for removal. Otherwise it attaches an
 * effect to the target's head and keeps it until the timer runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Warrior_T3_2_Debuff:DebuffSkill 
{
	private GameObject buff_effect;
	private GameObject _player;

	public Warrior_T3_2_Debuff(GameObject player)
	{
		skillName = "Warrior_T3_2_Debuff";
		_player = player;
		if (player == null)
			return;
		TimeOfEffect = BalanceManager.Instance.GetI ("Stormtrooper.Skill.T3.turnDamageActionPoints", 1);
		TimePassed = 0;
		DebuffSkill debuff = player.GetComponent<Player>().getDebuffSkillByName (skillName);
		// Reapplying refreshes the existing debuff; this instance is then removed on its first use
		// or useEveryTurn.
		if (debuff != null) {
			debuff.TimePassed = 0;
			debuff.TimeOfEffect = BalanceManager.Instance.GetI ("Stormtrooper.Skill.T3.turnDamageActionPoints", 1);
			onDeleteDebuf = true;
		}  else {
			Transform Child = FindChild (player.transform,"Head");

			buff_effect = Instantiate (GameManager.instance.GetComponent<SkillsManager> ().UppercutPosteffect, Child.position, Quaternion.identity) as GameObject;
			buff_effect.transform.parent = Child;
			CoroutineExecutor.instance.Execute (buffAnimation ());
		}
	}

	/// <summary>
	/// Matches the exact name among the parent and all descendants; with no match it falls back to
	/// IngameObject.HitPosition, then to the parent.
	/// </summary>
	private Transform FindChild (Transform _parent,string _name)
	{
		Transform[] Children = _parent.GetComponentsInChildren<Transform>();
		Transform result = null;
		for (int i = 0; i < Children.Length; i++) {
			if (Children[i].name == _name) {
				return Children[i];
			}
		}
		result = _parent.GetComponent<IngameObject>().HitPosition;
		if (result == null) {
			result = _parent;
		}
		return result;
	}
	/// <summary>
	/// Unless flagged for removal, scales actionPointsMax each turn by a balance factor: the
	/// default 0.5 turns 10 into 5.
	/// </summary>
	public override void useEveryTurn (Player player)
	{
		if (onDeleteDebuf && player != null) 
		{
			player.debuffs.Remove (this);
		}
		else if (player != null)
			player.resultParams.actionPointsMax = (int)(BalanceManager.Instance.GetF ("Stormtrooper.Skill.T3.enemyDamageActionPointsPercent", 0.5f) * player.resultParams.actionPointsMax);
	}

	public override void use (Player player)
	{
		if (onDeleteDebuf && player != null) 
		{
			player.debuffs.Remove (this);
		}
	}
	public IEnumerator buffAnimation()
	{
		// Polls every frame until TimePassed equals TimeOfEffect, then destroys the head effect.
		while (TimePassed != TimeOfEffect) {
			yield return new WaitForEndOfFrame ();
		}
		Destroy (buff_effect);
		
	}
}
