/*
 * Adds 0.02 to the player's result crit chance on each use.
 */
using UnityEngine;

public class S2_Weapon : PassiveSkill
{
    public S2_Weapon()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.critChance += 0.02f;
    }
}
