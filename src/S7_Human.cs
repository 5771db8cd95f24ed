/*
 * Multiplies the player's result vision range by 1.05 on each use.
 */
using UnityEngine;

public class S7_Human : PassiveSkill
{
    public S7_Human()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.visionRange *= 1.05f;
    }
}
