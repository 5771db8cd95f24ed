/*
 * Passive skill named after its class whose use changes no stats.
 */
using UnityEngine;

public class S4_Skill : PassiveSkill
{
    public S4_Skill()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
    }
}
