/*
 * Lowers an enemy's attack chance modifier by an amount set by its tile distance from the caster.
 * If the target already has this debuff, the existing one's timer resets to 0 and 3. The new
 * instance is then flagged, and its first use or useEveryTurn call removes it from the target's
 * debuffs.
 */
using UnityEngine;
using System.Collections;

public class Tech_T2_3_Debuff : DebuffSkill
{
    
	GameObject buff_effect;
	GameObject _player;
    int _distance;

    public Tech_T2_3_Debuff(GameObject player, int distance)
	{
		skillName = "Tech_T2_3_Debuff";
        _distance = distance;
        TimeOfEffect = 3;
        TimePassed = 0;
        DebuffSkill res = player.GetComponent<Player>().getDebuffSkillByName(skillName);
        if (res != null)
        {
            res.TimePassed = 0;
            res.TimeOfEffect = 3;
            onDeleteDebuf = true;
        }
        else
        {
            CoroutineExecutor.instance.Execute(WaitForBuffEnd());
        }
    }
    public override void use(Player player)
	{
        if (onDeleteDebuf == true)
        {
            player.debuffs.Remove(this);
            return;
        }
        // Subtracts 0.015 at distance 1, 0.01 at 2 and 0.005 at 3, and nothing otherwise.
        float _value = 0;
        switch (_distance)
        {
            case 1:
                _value = 0.015f;
                break;
            case 2:
                _value = 0.01f;
                break;
            case 3:
                _value = 0.005f;
                break;
        }
        player.resultParams.attackChanceModifier -= _value;
    }
    public IEnumerator WaitForBuffEnd()
    {
        while (TimePassed != TimeOfEffect)
        {
            yield return new WaitForEndOfFrame();
        }

        yield break;
    }
	public  override void useEveryTurn(Player player)
	{
		if(onDeleteDebuf == true)
		{
			player.debuffs.Remove (this);
			return;
		}
	}
}
