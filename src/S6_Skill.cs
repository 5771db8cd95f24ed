/*
 * Passive skill named after its class whose use changes no stats.
 */
using UnityEngine;

public class S6_Skill : PassiveSkill
{
    public S6_Skill()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
    }
}
