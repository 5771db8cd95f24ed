/*
 * Passive skill named after its class whose use changes no stats.
 */
using UnityEngine;

public class S3_Skill : PassiveSkill
{
    public S3_Skill()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
    }
}
