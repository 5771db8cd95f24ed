/*
 * Applies a timed debuff that drains action points from its holder each turn. The constructor
 * reads the duration from BalanceManager, then checks whether the target already carries a debuff
 * with this name. If it does, the constructor resets that debuff's timer and duration, flags
 * itself for removal and returns early, so no second effect or coroutine starts. Otherwise it
 * attaches a looping effect under the player's "Neck" transform and starts buffAnimation.
 * buffAnimation destroys the effect 1.5 seconds after TimePassed reaches TimeOfEffect.
 */
using UnityEngine;
using System.Collections;

public class Kinekt_T2_1_Debuff : DebuffSkill
{
	private GameObject buff_effect;
    private GameObject _target;
	private Player _player;
	private int ODdebuff;
		
	public Kinekt_T2_1_Debuff(GameObject target, Player player)
	{
		skillName = "Kinekt_T2_1_Debuff";
		_target = target;
		_player = player;
		TimeOfEffect = BalanceManager.Instance.GetI("MilitaryKinetic.Skill.T2.debuffDuration",2);
		TimePassed = 0;
        DebuffSkill debuff = target.GetComponent<IngameObject>().getDebuffSkillByName(skillName);
        if(debuff != null)
        {
            debuff.TimePassed = 0;
            debuff.TimeOfEffect = TimeOfEffect;
            onDeleteDebuf = true;
            return;
        }
		ODdebuff = BalanceManager.Instance.GetI("MilitaryKinetic.Skill.T2.ODdebuff",2);
        Transform parent = FindChild(player.transform, "Neck");
        buff_effect = Instantiate(GameManager.instance.GetComponent<SkillsManager>().KineticsWaveLoop,
                                  parent.position, Quaternion.identity) as GameObject;
        buff_effect.transform.parent = parent;
        CoroutineExecutor.instance.Execute(buffAnimation());
	}

	/// <summary>
	/// Returns the first transform named _name, searching _parent and all its descendants; with no
	/// match it falls back to the object's HitPosition, and then to _parent itself.
	/// </summary>
	private Transform FindChild(Transform _parent, string _name)
	{
        Transform[] childs = _parent.GetComponentsInChildren<Transform>();
		Transform _returnObj = null;
		for(int i = 0; i < childs.Length; i++)
		{
			if(childs[i].name == _name)
			{
				return childs[i];
			}
		}

		_returnObj = _parent.GetComponent<IngameObject>().HitPosition;
		if(_returnObj == null)
		{
			_returnObj = _parent;
		}

		return _returnObj;
	}
	override public void useEveryTurn(Player target)
	{
        // A flagged duplicate removes itself from the holder's debuff list here instead of
        // draining points, which leaves only the refreshed original active.
        if(onDeleteDebuf)
        {
            target.debuffs.Remove(this);
            return;
        }
		target.actionPoints -= ODdebuff;
        // Clamps at zero: 1 action point minus an ODdebuff of 2 becomes 0, not -1.
        if(target.actionPoints < 0)
        {
            target.actionPoints = 0;
        }
	}
	override public void use(Player player)
	{
        if(onDeleteDebuf)
        {
            player.debuffs.Remove(this);
            return;
        }
	}
		
    public IEnumerator buffAnimation()
	{
		// Polls once per frame and ends only when TimePassed equals TimeOfEffect exactly.
		while(TimePassed != TimeOfEffect)
        {
			yield return new WaitForEndOfFrame();
		}
        yield return new WaitForSeconds(1.5f);
		Destroy(buff_effect);
		yield break;
	}
}
