/*
 * Debuff from the kick action that lowers the target's actionPointsMax for a balance-set number of
 * turns and restores it when removed. If the target already carries a debuff with this name, the
 * constructor only refreshes that one's timer and marks itself for deletion with a zero reduction.
 * Repeated kicks therefore extend the effect instead of stacking it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class Kick_Debuff : DebuffSkill
{
	GameObject buff_effect;
	GameObject _target;
	Player _player;
	int pointsReduction = -2;

	public Kick_Debuff(GameObject target, Player player)
	{
		skillName = "Kick_Debuff";
		_target = target;
		_player = player;
		
		TimeOfEffect = BalanceManager.Instance.GetI("CharacterAction.Kick.debuffDuration", 2);
		TimePassed = 0;
		
		DebuffSkill _debuff = target.GetComponent<IngameObject>().getDebuffSkillByName(skillName);
		if(_debuff != null)
		{
			// Restarting the existing debuff's timer and copying in the new length refreshes it in
			// place.
			_debuff.TimePassed = 0;
			_debuff.TimeOfEffect = TimeOfEffect;
			onDeleteDebuf = true;
			pointsReduction = 0;
			return;
		}
		
		pointsReduction = BalanceManager.Instance.GetI("CharacterAction.Kick.debuffPower", -2);
		
		Log.Write("Action points before debuff adjusting:" + target.GetComponent<Player>().resultParams.actionPointsMax + " in " + target.name);
		// pointsReduction is negative: a maximum of 10 with -2 becomes 8, and removal later brings
		// it back to 10.
		target.GetComponent<Player>().resultParams.actionPointsMax += pointsReduction;
		Log.Write("Action points after debuff adjusting:" + target.GetComponent<Player>().resultParams.actionPointsMax + " in " + target.name);

		CoroutineExecutor.instance.Execute(buffAnimation());
	}

	public override void useEveryTurn(Player target)
	{
		if(onDeleteDebuf)
		{
			// Subtracting the negative reduction restores the maximum; a duplicate holds 0, so it
			// changes nothing.
			target.resultParams.actionPointsMax -= pointsReduction;
			Log.Write("Action points after debuff removing:" + target.GetComponent<Player>().resultParams.actionPointsMax + " in " + target.name);
			target.debuffs.Remove(this);
			return;
		}
	}

	public override void use(Player player)
	{
		// Same restore-and-remove as useEveryTurn; an instance that is not flagged does nothing
		// here.
		if(onDeleteDebuf)
		{
			player.resultParams.actionPointsMax -= pointsReduction;
			Log.Write("Action points after debuff removing:" + player.resultParams.actionPointsMax + " in " + player.name);
			player.debuffs.Remove(this);
			return;
		}
	}

	public IEnumerator buffAnimation()
	{
		// Waits until the timer equals its length, then 1.5 s more; it changes no state.
		while(TimePassed != TimeOfEffect)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(1.5f);


		yield break;
	}
}
