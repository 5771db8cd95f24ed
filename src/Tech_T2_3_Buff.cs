/*
 * Raises a unit's evasion by an amount set by its tile distance from the cloud's caster, with a
 * TimeOfEffect of 3.
 */
using UnityEngine;
using System.Collections;

public class Tech_T2_3_Buff : BuffSkill
{
    int _distance;

    public Tech_T2_3_Buff(GameObject player, int distance, Player dronePlayer)
    {
        skillName = "Tech_T2_3_Buff";
        _distance = distance; 
        TimeOfEffect = 3;
        TimePassed = 0;
        CoroutineExecutor.instance.Execute(WaitForBuffEnd());
        Log.Write("Player-Name = " + player.name);
    }
    public override void use(Player player)
    {
        // Adds 0.015 at distance 1, 0.01 at 2 and 0.005 at 3. Any other distance adds 0. The value
        // is added to the current evasion rather than replacing it.
        float _value = 0;
        switch(_distance)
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
        player.resultParams.evasion += _value;
    }
	public override void useEveryTurn(Player player)
	{
		
	}
    /// <summary>
    /// Only waits, frame by frame, until TimePassed equals TimeOfEffect.
    /// </summary>
    public IEnumerator WaitForBuffEnd()
    {
        while (TimePassed != TimeOfEffect)
        {
            yield return new WaitForEndOfFrame();
        }
		
        yield break;
    }
}
