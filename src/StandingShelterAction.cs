/*
 * Moves a player into cover while standing, taking the shield side from ShieldInfo.StandingShield;
 * all movement comes from ShelterAction.
 */
using UnityEngine;

public class StandingShelterAction : ShelterAction
{
    public StandingShelterAction(Player player, ShieldInfo shieldInfo) : base(player, shieldInfo)
    {
    }

    protected override ShieldSide GetSide()
    {
        ShieldSide tempShieldSide = new ShieldSide();
        shieldInfo.StandingShield(out tempShieldSide);
        return tempShieldSide;
    }

    public override void EarlyCompletion()
    {
        Log.Write("StandingShelterAction EARLY COMPILATION!!!");
        earlyCompletion = true;
    }
}
