/*
 * Raises shield max HP by 5 on every use call, but raises current shield HP by 5 only on this
 * instance's first call, tracked by firstUse.
 */
using UnityEngine;

public class S6_Synt : PassiveSkill
{
    bool firstUse = true;
    public S6_Synt()
    {
        firstUse = true;
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        player.resultParams.shieldMaxHP += 5;
        Log.Write("S6_Synt. firstUse = " + firstUse);
        if (firstUse)
        { 
            player.resultParams.shieldHP += 5;
            firstUse = false;
        }
    }
}
