/*
 * Adds 0.1 to the player's melee damage modifier on each use.
 */
using UnityEngine;

public class S3_Synt : PassiveSkill
{
    public S3_Synt()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.melee_damage_modifier += 0.1f;
    }
}
