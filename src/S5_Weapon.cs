/*
 * Adds one to flat armor penetration on each use call.
 */
using UnityEngine;

public class S5_Weapon : PassiveSkill
{
    public S5_Weapon()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.armorPenetrationFlat++;
    }
}
