/*
 * Adds 0.02 to the result damage multiplier on each use call.
 */
using UnityEngine;

public class S4_Weapon : PassiveSkill
{
    public S4_Weapon()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.damageMultiplier += 0.02f;
    }
}
