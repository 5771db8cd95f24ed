/*
 * Adds 0.02 to the energy damage modifier on each use call.
 */
using UnityEngine;

public class S5_Synt : PassiveSkill
{
    public S5_Synt()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.energy_damage_modifier += 0.02f;
    }
}
