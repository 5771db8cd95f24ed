/*
 * Passive skill named after its class whose use changes no stats.
 */
using UnityEngine;

public class S6_Human : PassiveSkill
{
    public S6_Human()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
    }
}
