/*
 * Adds 0.02 to the attack chance modifier on each use call.
 */
using UnityEngine;

public class S3_Weapon : PassiveSkill
{
    public S3_Weapon()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.attackChanceModifier += 0.02f;
    }
}
