/*
 * Passive skill named after its class whose use changes no stats.
 */
using UnityEngine;

public class S8_Human : PassiveSkill
{
    public S8_Human()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
    }
}
