/*
 * Adds 0.02 to the player's result evasion on each use call.
 */
using UnityEngine;

public class S2_Human : PassiveSkill
{
    public S2_Human()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.evasion += 0.02f;
    }
}
