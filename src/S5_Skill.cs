/*
 * Passive skill named after its class whose use changes no stats.
 */
using UnityEngine;

public class S5_Skill : PassiveSkill
{
    public S5_Skill()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
    }
}
