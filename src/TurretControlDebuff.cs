/*
 * Debuff with an effect time of 9999 that sets isUnderControl on the player when applied and again
 * every turn.
 */
using UnityEngine;

public class TurretControlDebuff : DebuffSkill 
{
	public TurretControlDebuff()
	{
		skillName = "Tech_T2_3_Debuff";
		TimeOfEffect = 9999;
		TimePassed = 0;
	}
	public override void use (Player player)
	{
		player.isUnderControl = true;
	}
	public override void useEveryTurn(Player player)
	{
		player.isUnderControl = true;
	}
}
