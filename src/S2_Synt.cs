/*
 * Adds 5 to the player's result MaxHP on each use call.
 */
using UnityEngine;

public class S2_Synt : PassiveSkill
{
    public S2_Synt()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.MaxHP += 5;
    }
}
