/*
 * Marks a target with a timed debuff and a gold effect at its neck. It follows the same
 * constructor paths as the disable debuff: deferred removal for `synt` players, a timer refresh of
 * an existing same-named debuff, or a spawned effect whose coroutine removes it when the duration
 * ends. The per-turn hooks only remove an instance that was superseded. The coefficient stored in
 * amplifyDamageCoef is read from balance.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Kinekt_T1_3_MeleeDebuff:DebuffSkill 
{
	GameObject buff_effect;
	GameObject buff_effect_copy;

	GameObject _player;

	float amplifyDamageCoef;

	public Kinekt_T1_3_MeleeDebuff(GameObject player)
	{
		if(player.GetComponent<Player>().synt)//если игрок в тумане - значит это не враг заснайпил, а союзник
		{
			CoroutineExecutor.instance.Execute(lateRemoveDebuff(player.GetComponent<Player>()));
			return;
		}

		skillName = "Kinekt_T1_3_MeleeDebuff";
        _player = player;
        // Unlike the disable debuff there is no +1 here, so the default gives a duration of 1.
        TimeOfEffect = BalanceManager.Instance.GetI("MasterKinetic.Skill.T1.amplifyDamageDuration", 1);
		TimePassed = 0;
		amplifyDamageCoef = BalanceManager.Instance.GetF("MasterKinetic.Skill.T1.weaponDamageCoef", 2f);
		DebuffSkill debuffSkill = player.GetComponent<Player>().getDebuffSkillByName(skillName);
		if (debuffSkill != null)
		{
			debuffSkill.TimePassed = 0;
			// The existing debuff gets a fresh timer and duration, and this duplicate removes
			// itself on first use.
			debuffSkill.TimeOfEffect = BalanceManager.Instance.GetI("MasterKinetic.Skill.T1.amplifyDamageDuration", 1);
			onDeleteDebuf = true;
			return;
		}
		Transform neck = FindChild(player.transform, "Neck");
		buff_effect = Instantiate(GameManager.instance.GetComponent<SkillsManager>().GoldLoop, neck.position, Quaternion.identity) as GameObject;
		buff_effect.transform.parent = neck;

		CoroutineExecutor.instance.Execute(buffAnimation());
	}
	/// <summary>
	/// Looks for the named child, then falls back to the IngameObject's HitPosition, and finally to
	/// the parent itself.
	/// </summary>
	private Transform FindChild(Transform _parent, string _name)
	{
		Transform[] childTransforms = _parent.GetComponentsInChildren<Transform>();
		Transform result = null;

		for (int i = 0; i < childTransforms.Length; ++i)
		{

			if (childTransforms[i].name == _name)
			{
				return childTransforms[i];

			}
		}
		result = _parent.GetComponent<IngameObject>().HitPosition;
		if (result == null)
		{
			result = _parent;
		}
		return result;
	}

	private IEnumerator lateRemoveDebuff(Player player)
	{
		yield return new WaitForEndOfFrame();
		player.debuffs.Remove(this);
	}


	public override void useEveryTurn(Player player)
	{
		// Has no per-turn effect; it only removes a superseded instance.
		if (onDeleteDebuf)
		{
			player.debuffs.Remove(this);
			return;
		}
	}

	public override void use(Player player)
	{
		if (onDeleteDebuf)
		{
			player.debuffs.Remove(this);
			return;
		}
	}

	/// <summary>
	/// Same timing as the disable debuff: polls every 0.1 s until the duration is reached, then
	/// destroys the effect 1.5 s later.
	/// </summary>
	public IEnumerator buffAnimation()
	{
		while (TimePassed != TimeOfEffect)
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(1.5f);
		Destroy(buff_effect);
	}
}
