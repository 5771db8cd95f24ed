/*
 * Adds 0.02 to the physical damage modifier on each use call.
 */
using UnityEngine;

public class S3_Human : PassiveSkill
{
    public S3_Human()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.physical_damage_modifier += 0.02f;
    }
}
