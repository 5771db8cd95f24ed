/*
 * Adds 2 to the player's result HP regeneration on each use.
 */
using UnityEngine;

public class S4_Human : PassiveSkill
{
    public S4_Human()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.HP_regen += 2;
    }
}
