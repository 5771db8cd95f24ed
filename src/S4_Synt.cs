/*
 * Passive skill named after its class whose use changes no stats.
 */
using UnityEngine;

public class S4_Synt : PassiveSkill
{
    public S4_Synt()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
    }
}
