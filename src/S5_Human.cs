/*
 * Multiplies result MaxHP by 1.05 and truncates to int, so 90 becomes 94.
 */
using UnityEngine;

public class S5_Human : PassiveSkill
{
    public S5_Human()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.MaxHP = (int)(player.resultParams.MaxHP * 1.05f);
    }
}
