/*
 * Deals damage over time after a sniper shot. The first instance on a target stores a one-shot
 * damage snapshot and attaches a spinning effect near the spine. It then deals a share of that
 * damage on the turns when TimePassed is 1 and 2. A second instance on the same target only resets
 * the existing one's timer and flags itself for removal.
 */
using UnityEngine;
using System.Collections;

public class Tech_T2_1_Debuff : DebuffSkill
{
    /// <summary>
    /// Balance keys for the share of the stored damage dealt on the first and second tick.
    /// </summary>
    const string KEY_DAMAGETURN1 = "Sniper.Skill.T2.DamagePercentTurn1";
    const string KEY_DAMAGETURN2 = "Sniper.Skill.T2.DamagePercentTurn2";

    GameObject buff_effect;
    GameObject punishingShotEffect;
    GameObject _target;
    int _skillLvl;
    Player _player;
    AttackInfo attack;

    public Tech_T2_1_Debuff(GameObject target, Player player)
	{
        if (target == null || player == null)
        {
            Log.Write("No targtet or player!");
        }

        skillName = "Tech_T2_1_Debuff";
        _target = target;
        _player = player;
        TimeOfEffect = 3;
        TimePassed = 0;
        // If the target already carries this debuff, its TimePassed and TimeOfEffect reset to 0
        // and 3 and this instance is marked onDeleteDebuf. The early return leaves attack unset,
        // and use or useEveryTurn then removes the instance from the list.
        DebuffSkill res = target.GetComponent<Player>().getDebuffSkillByName(skillName);
		if(res!=null)
		{
			res.TimePassed = 0;
			res.TimeOfEffect = 3;
			onDeleteDebuf =true;
			return;
		}
		else
		{
			Transform _parent = FindChild (target.transform,"Spine");
			punishingShotEffect =  Instantiate (GameManager.instance.GetComponent<SkillsManager> ().PunishingShotDebuff, _parent.position, Quaternion.identity) as GameObject;
			punishingShotEffect.transform.parent = _parent;
			CoroutineExecutor.instance.Execute(buffAnimation());
		}
        // The attack snapshot is computed once here. Each tick copies it, so the scaling never
        // compounds.
        attack = new AttackInfo();
        attack.hitEnum = AttackInfo.HitEnum.One_Shot;
        player.playerInventory.currentWeapon.ResultDamage(ref attack, player, target.GetComponent<Player>());
        attack.enemy = player;
    }
    /// <summary>
    /// Returns the first transform in the hierarchy, itself included, named _name. Failing that it
    /// returns the IngameObject's HitPosition, and failing that the transform itself.
    /// </summary>
    Transform FindChild(Transform _parent, string _name)
    {
        var all = _parent.GetComponentsInChildren<Transform>();
        Transform result = null;
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].name == _name)
                return all[i];
        }
        result = _parent.GetComponent<IngameObject>().HitPosition;
        if (result == null)
        {
            result = _parent;
        }
        return result; ;
    }

    public override void useEveryTurn(Player player)
    {
        if (player == null)
            return;
        if (onDeleteDebuf == true)
            {
			if(punishingShotEffect!=null)GameObject.Destroy(punishingShotEffect);
			player.debuffs.Remove (this);
			return;
            }
		// With the 0.6 and 0.3 fallbacks, a stored 100 damage deals 60 when TimePassed is 1 and 30
		// when it is 2. Other turn counts deal nothing.
		AttackInfo currentAttack = new AttackInfo(attack);
        switch (TimePassed)
        {
            case 1:
                currentAttack.damage = (int)(currentAttack.damage * BalanceManager.Instance.GetF(KEY_DAMAGETURN1, 0.6f));
                player.HitDamage(currentAttack);
                break;
            case 2:
                currentAttack.damage = (int)(currentAttack.damage * BalanceManager.Instance.GetF(KEY_DAMAGETURN2, 0.3f));
                player.HitDamage(currentAttack);
                break;
            default:
                break;
        }
    }
	public  override void use(Player player)
	{
		if(onDeleteDebuf == true && player!=null)
		{
			if(punishingShotEffect!=null)GameObject.Destroy(punishingShotEffect);
			player.debuffs.Remove (this);
			return;
		}
	}
    public IEnumerator buffAnimation()
	{
		// Spins the effect every frame until TimePassed reaches TimeOfEffect, skipping rotation
		// while timeScale is 0. The effect is destroyed once the last turn begins.
		while (TimePassed != TimeOfEffect)
		{
			if(punishingShotEffect!=null)
			{
                if (Time.timeScale > 0)
                {
				    punishingShotEffect.transform.Rotate(Vector3.up, 3.0f);
				    // Random.Range with int arguments gives a whole-degree tilt from -5 to 4.
				    punishingShotEffect.transform.Rotate(Vector3.forward, Random.Range(-5, 5));
                }
				if(TimePassed==TimeOfEffect-1)
					Destroy(punishingShotEffect);
			}
			yield return new WaitForEndOfFrame();
		}
		if(punishingShotEffect!=null)Destroy(punishingShotEffect);
		yield break;
	}
}
