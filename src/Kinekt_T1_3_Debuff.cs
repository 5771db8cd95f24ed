/*
 * Disables the target's attacks for a number of turns and, on the first turn, cuts its action
 * points. The constructor follows one of three paths. A `synt` player gets the debuff removed at
 * the end of the frame. If a debuff of the same name exists, its timer is refreshed and this one
 * is marked for deletion. Otherwise a head effect is spawned and a coroutine destroys it when
 * TimePassed reaches TimeOfEffect.
 */
using System.Collections;
using UnityEngine;

public class Kinekt_T1_3_Debuff : DebuffSkill 
{
	GameObject buff_effect;
	GameObject buff_effect_copy;
	GameObject _player;
	bool ODdebuffTrigered;

    float ODreductionCoef = 0.5f;
    

    public Kinekt_T1_3_Debuff(GameObject player)
	{
		if(player.GetComponent<Player>().synt)//если игрок в тумане - значит это не враг заснайпил, а союзник
		{
			// Removal is delayed to the end of the frame because the caller adds this object to
			// the debuff list only after the constructor returns.
			CoroutineExecutor.instance.Execute(lateRemoveDebuff(player.GetComponent<Player>()));
			return;
		}

		skillName = "Kinekt_T1_3_Debuff";
		_player = player; 
		// With the default of 1 the debuff lasts 2.
		TimeOfEffect = BalanceManager.Instance.GetI("MasterKinetic.Skill.T1.disableDuration",1) + 1;//+1 т.к. закончится в конце следующего хода
		TimePassed = 0;
        ODreductionCoef = BalanceManager.Instance.GetF("MasterKinetic.Skill.T1.ODreduction", 0.5f);
		DebuffSkill debuffSkill = player.GetComponent<Player>().getDebuffSkillByName(skillName);
		// Refreshes the existing debuff's timer and duration. This new instance then removes
		// itself the first time use or useEveryTurn runs.
		if ( debuffSkill != null)
		{
			debuffSkill.TimePassed = 0;
			debuffSkill.TimeOfEffect = TimeOfEffect;
			onDeleteDebuf = true;
			return;
		}
		ODdebuffTrigered = false;
		// If no child is named "Head", FindChild returns the player's own transform.
		Transform head = FindChild(player.transform, "Head");
		buff_effect = Instantiate(GameManager.instance.GetComponent<SkillsManager>().ExoHorror, head.position, Quaternion.identity) as GameObject;
		buff_effect.transform.parent = head;

		CoroutineExecutor.instance.Execute(buffAnimation());
	}
	/// <summary>
	/// GetComponentsInChildren includes the parent itself, and the first transform whose name
	/// matches wins.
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
		result = _parent.transform;
		return result;
	}

	private IEnumerator lateRemoveDebuff(Player player)
	{
		yield return new WaitForEndOfFrame();
		player.debuffs.Remove(this);
	}


	public override void useEveryTurn(Player player)
	{
        if (onDeleteDebuf) {
			player.debuffs.Remove(this);
			return;
		}
		player.AttackDisabled = true;
		// The action-point cut happens once per debuff. With a maximum of 10 and a coef of 0.5 it
		// takes 5, and 3 remaining points drop to -2 and are clamped to 0.
		if (!ODdebuffTrigered)
		{
			ODdebuffTrigered = true;
			player.actionPoints -= (int)(player.resultParams.actionPointsMax * ODreductionCoef);
			if (player.actionPoints < 0) player.actionPoints = 0;
		}
	}

	public override void use(Player player)
	{
		if (onDeleteDebuf)
		{
			player.debuffs.Remove(this);
			return;
		}
		player.AttackDisabled = true;
	}

	/// <summary>
	/// Checks every 0.1 s until TimePassed equals TimeOfEffect, then keeps the effect for 1.5 s
	/// more before destroying it.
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
