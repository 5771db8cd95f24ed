/*
 * Adds 0.05 to the grenade damage modifier on each use.
 */
using UnityEngine;

public class S8_Synt : PassiveSkill
{
    public S8_Synt()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.granade_damage_modifier += 0.05f;
    }
}
