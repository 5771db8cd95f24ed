/*
 * Adds one to shield regeneration on each use call.
 */
using UnityEngine;

public class S7_Synt : PassiveSkill
{
    public S7_Synt()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.Shield_regen++;
    }
}
