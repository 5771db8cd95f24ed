/*
 * Defines an active skill and its buff. When the skill completes, its Exit puts a
 * Warrior_T1_3_Buff on the player, recalculates stats and starts the slot's cooldown. The buff's
 * use makes the player invisible and scales the maximum action points. Its useEveryTurn makes the
 * player visible again on the turn TimePassed equals TimeOfEffect.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Класс скила невидимости. Игрок становится невидимым на несколько ходов,
/// а его максимум очков действия умножается на заданный коэффициент.
/// </summary>
public class Warrior_T1_3 : ActiveSkill
{
    #region keys
    public const string KEY_ACTION_POINTS   = "Agent.Skill.T1.actionPoints";
    public const string KEY_COOLDOWN        = "Agent.Skill.T1.cooldown";
    public const string KEY_TIME_OF         = "Agent.Skill.T1.timeOfEffect";

    public const string KEY_FACTOR_ACTION_POINTS    = "Agent.Skill.T1.factorActionPoints";
    public const string KEY_VISIBLE_DISTANCE        = "Agent.Skill.T1.visibleDistance";
    public const string KEY_MIN_DISTANCE            = "Agent.Skill.T1.minDistance";
    #endregion keys

    public Warrior_T1_3(Player player) : base(player) 
    {
        skillName = "Warrior_T1_3";

        skillForTile.Add(TileHold.Player);

        descriptionLocalizationKey = "skill.Agent.T1";
    }

    public override void EarlyCompletion()
    {
    }

    public override void Init()
    {
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 5);
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override IEnumerator Update()
    {
        upd = base.Update();
        // Drives the base coroutine step by step and passes each yielded value on, so the caller
        // waits exactly as it would on base.Update.
        while (upd.MoveNext())
        {
            yield return upd.Current;
        }
    }

    public override void Exit()
    {
        Warrior_T1_3_Buff buff = new Warrior_T1_3_Buff(this.player.gameObject);
        player.buffs.Add(buff);
        player.recalcStatsAndParams(true);

        // The cooldown is written after the buff is added and stats are recalculated; it defaults
        // to 4 when the key is absent.
        player.playerSkills[player.getSkillSlot(this)].cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 4);

    }
}

/// <summary>
/// Класс баффа невидимости
/// </summary>
public class Warrior_T1_3_Buff : BuffSkill
{
    private GameObject _player;

    public Warrior_T1_3_Buff(GameObject player)
    {
        _player = player;
        skillName = "Warrior_T1_3_Buff";
        TimeOfEffect = BalanceManager.Instance.GetI("Agent.Skill.T1.timeOfEffect", 2);
        TimePassed = 0;
    }

    public override void use(Player player)
    {
        if (player == null) return;

        player.SetInvis();
        // The factor defaults to 0.5 and the int cast truncates the product: a maximum of 11
        // becomes 5.
        player.resultParams.actionPointsMax = (int)(player.resultParams.actionPointsMax
                    * BalanceManager.Instance.GetF("Agent.Skill.T1.factorActionPoints", 0.5f));
    }

    public override void useEveryTurn(Player player)
    {
        if (TimePassed == TimeOfEffect)
        {
            // The Player is looked up from the GameObject given to the constructor, not from the
            // player argument.
            var playerClass = _player.GetComponent<Player>();
            if (playerClass != null)
            {
                playerClass.SetVis();
            }
        }
    }
}
