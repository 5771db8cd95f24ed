/*
 * Passive skill whose attack chance bonus grows with the number of turns since the player last
 * moved. The first use call starts s8_buff on the player. Every 0.5 s it checks the last action
 * name and records the move turn. It also triggers one stat recalculation per run of move actions,
 * so use can reapply the smaller bonus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S8_Weapon : PassiveSkill
{
    bool courutine_started;
    bool stats_recalculated;
    int last_move_turn;

    public S8_Weapon()
    {
        skillName = GetType().Name;
    }

    public override void use(Player player)
    {
        if (courutine_started == false)
        {
            player.StartCoroutine(s8_buff(player));
            courutine_started = true;
        }

        // Bonus by turns since the last move: 1 gives 0.05, 2 gives 0.1, 3 gives 0.15, 4 gives
        // 0.2, and 5 or more gives 0.25; 0 gives nothing.
        if (TurnManager.instance.GetTurnNumber() - last_move_turn >= 5)
        {
            player.resultParams.attackChanceModifier += 0.25f;
        }
        else if (TurnManager.instance.GetTurnNumber() - last_move_turn >= 4)
        {
            player.resultParams.attackChanceModifier += 0.2f;
        }
        else if (TurnManager.instance.GetTurnNumber() - last_move_turn >= 3)
        {
            player.resultParams.attackChanceModifier += 0.15f;
        }
        else if (TurnManager.instance.GetTurnNumber() - last_move_turn >= 2)
        {
            player.resultParams.attackChanceModifier += 0.1f;
        }
        else if (TurnManager.instance.GetTurnNumber() - last_move_turn >= 1)
        {
            player.resultParams.attackChanceModifier += 0.05f;
        }
    }

    IEnumerator s8_buff(Player player)
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (player.actionsManager.lastActionName == "Move action")
            {
                last_move_turn = TurnManager.instance.GetTurnNumber();
                // stats_recalculated keeps stats from being recalculated every half second while
                // the last action stays a move.
                if (stats_recalculated == false)
                {
                    player.recalcStatsAndParams(true);
                    stats_recalculated = true;
                }
            }
            else stats_recalculated = false;
        }
    }
}
