/*
 * Armor-break debuff applied by Kinekt_T1_1. Each time use runs, it multiplies the target's armor,
 * Absorbation and reflection by one minus a balance-set fraction, and it shows a gold loop effect
 * until the timer runs out. A repeat application refreshes the existing debuff's timer and marks
 * the new instance for deletion, so the effects do not stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Kinekt_T1_1_Debuff : DebuffSkill
{
	GameObject buff_effect;
	GameObject _target;
	Player _player;
	float armorReductionProc;
	float absorbReductionProc;
	float reflectReductionProc;

	public Kinekt_T1_1_Debuff(GameObject target, Player player)
	{
		skillName = "Kinekt_T1_1_Debuff";
		_target = target;
		_player = player;
		
		TimeOfEffect = BalanceManager.Instance.GetI("MilitaryKinetic.Skill.T1.debuffDuration", 3);
		TimePassed = 0;
		
		DebuffSkill _debuff = target.GetComponent<IngameObject>().getDebuffSkillByName(skillName);
		if(_debuff != null)
		{
			_debuff.TimePassed = 0;
			_debuff.TimeOfEffect = TimeOfEffect;
			// The duplicate keeps zero reduction fractions and no effect object, and it removes
			// itself on its first use or useEveryTurn.
			onDeleteDebuf = true;
			return;
		}

		armorReductionProc = BalanceManager.Instance.GetF("MilitaryKinetic.Skill.T1.armorReductionProc", 0.2f);
		absorbReductionProc = BalanceManager.Instance.GetF("MilitaryKinetic.Skill.T1.absorbReductionProc", 0.2f);
		reflectReductionProc = BalanceManager.Instance.GetF("MilitaryKinetic.Skill.T1.reflectReductionProc", 0.2f);

		// The effect is parented under the Neck found in the hierarchy of player, the object
		// passed as the second argument.
		Transform _neck = FindChild(player.transform, "Neck");
		buff_effect = Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().GoldLoop, _neck.position, Quaternion.identity) as GameObject;
		buff_effect.transform.parent = _neck;
		CoroutineExecutor.instance.Execute(buffAnimation());
	}
	
	/// <summary>
	/// Same lookup as the heal buff: first match by name among _parent and its descendants, else
	/// HitPosition, else _parent.
	/// </summary>
	Transform FindChild(Transform _parent, string _name)
	{
		Transform[] _childs = _parent.GetComponentsInChildren<Transform>();
		Transform goToReturn = null;
		for(int i = 0; i < _childs.Length; i++)
		{
			if(_childs[i].name == _name)
			{
				return _childs[i];
			}
		}
		goToReturn = _parent.GetComponent<IngameObject>().HitPosition;
		if(goToReturn == null)
		{
			goToReturn = _parent;
		}
		return goToReturn;
	}

	public override void useEveryTurn(Player target)
	{
		if(onDeleteDebuf)
		{
			target.debuffs.Remove(this);
			return;
		}
	}

	public override void use(Player player)
	{
		
		if(onDeleteDebuf)
		{
			player.debuffs.Remove(this);
			return;
		}
		
		// The fractions are multiplicative: armor 50 with 0.2 becomes 40.
		player.resultParams.armor *= 1 - armorReductionProc;
		player.resultParams.Absorbation *= 1 - absorbReductionProc;
		player.resultParams.reflection *= 1 - reflectReductionProc;
	}

	public IEnumerator buffAnimation()
	{
		while(TimePassed != TimeOfEffect)
		{
			yield return new WaitForEndOfFrame();
		}
		// The gold loop stays 1.5 s after the timer ends, then is destroyed.
		yield return new WaitForSeconds(1.5f);
		Destroy(buff_effect);


		yield break;
	}
}
