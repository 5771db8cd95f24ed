/*
 * Adds 0.05 to the synt damage modifier on each use.
 */
using UnityEngine;

public class S6_Weapon : PassiveSkill
{
    public S6_Weapon()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.synt_damage_modifier += 0.05f;
    }
}
