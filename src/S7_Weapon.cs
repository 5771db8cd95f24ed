/*
 * Adds 0.1 to the player's crit damage on each use call.
 */
using UnityEngine;

public class S7_Weapon : PassiveSkill
{
    public S7_Weapon()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.critDamage += 0.1f;
    }
}
