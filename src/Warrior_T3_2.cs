/*
 * Charge skill: the player stands up, turns to the target and dashes through the NavMeshAgent to
 * the nearest passable tile around the enemy. The player then strikes with a fall flag, applying a
 * debuff to the target and a buff to itself. Enter picks the destination tile, saves and overrides
 * the agent's movement settings, starts the standup and notes whether the door the player stands
 * on should close afterward. Update sequences standup, turn, base update and the dash, then moves
 * the player's tile assignment. Exit restores the agent, closes the door if marked, applies
 * effects and damage, and sets the cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Warrior_T3_2 : ActiveSkill
{
    public const string KEY_ACTION_POINTS = "Stormtrooper.Skill.T3.actionPoints";
    public const string KEY_COOLDOWN = "Stormtrooper.Skill.T3.cooldown";
    public const string KEY_DAMAGE_PERCENT = "Stormtrooper.Skill.T3.damagePercent";
    public const string KEY_ENEMY_DAMAGE_ACTION_POINTS_PERCENT = "Stormtrooper.Skill.T3.enemyDamageActionPointsPercent";
    public const string KEY_TURN_DAMAGE_ACTION_POINTS = "Stormtrooper.Skill.T3.turnDamageActionPoints";
    public const string KEY_PLAYER_NEXT_TURN_ACTION_POINTS = "Stormtrooper.Skill.T3.playerNextTurnActionPoints";
    public const string KEY_TIME_OF  = "Stormtrooper.Skill.T3.timeOfEffect";
    private Tile tileNearEnemy;
    private float LerpCoef;
    private bool hit;
    private bool fallStart;
    private bool fallEnd;
    private bool istrail;
    private Vector3 directionToTarget;
    private GameObject targetGO;
    private UnityEngine.NavMeshAgent agent;
    private float speed = 0.7f;
    private Standup standup;
    private bool toCloseDoor;
    private DoorBehaviour doorData;
    /// <summary>
    /// Agent settings are captured in Enter before the dash overrides them and are written back in
    /// Exit.
    /// </summary>
    private float oldMoveSpeed;
    private float oldRotateSpeed;
    private float oldAcceleration;
    private float oldStopDistance;

    private ShieldInfo shieldInfo;

    public Warrior_T3_2(Player player) : base(player)
    {
        skillName = "Warrior_T3_2";
        skillForTile.Add(TileHold.Enemy);

        descriptionLocalizationKey = "skill.Stormtrooper.T3";
    }

    public override void Init()
    {
        actionPoints = BalanceManager.Instance.GetI(KEY_ACTION_POINTS, 10);
        cooldown = BalanceManager.Instance.GetI(KEY_COOLDOWN, 10);
    }

    public override void EarlyCompletion()
    {
        
    }

    public override void Enter()
    {
        base.Enter();
        // This early return happens before the agent is changed, leaving targetGO, tileNearEnemy
        // and the saved agent values from any previous use untouched.
        if (_targetTile == null || MapManager.instance == null || MapManager.instance.TileToIngameObject(_targetTile) == null)
        {
            return;
        }
        targetGO = MapManager.instance.TileToIngameObject(_targetTile).gameObject;

        LerpCoef = 0f;
        hit = false;
        fallStart = false;
        fallEnd = false;

        player.animator.SetBool("Jerk", true);

        SFXManager.PlaySFX("ActiveSkill_" + skillName, player.transform);

        agent = player.GetComponent<UnityEngine.NavMeshAgent>();

        oldMoveSpeed = agent.speed;
        oldRotateSpeed = agent.angularSpeed;
        oldAcceleration = agent.acceleration;
        oldStopDistance = agent.stoppingDistance;

        // High speed, acceleration and turn rate with a 0.001 stopping distance make the agent
        // cover the dash quickly and stop almost exactly on the tile.
        agent.speed = 30.0f;
        agent.acceleration = 1000f;
        agent.angularSpeed = 5000f;
        agent.stoppingDistance = 0.001f;


        List<Tile> possiblePositions = new List<Tile> { };

        // Scans the 3×3 block centred on the target's grid position, including the target's own
        // tile, and keeps tiles that exist and are not impassible. For example, a target at (5,5)
        // checks x and y from 4 to 6.
        for (int x_shift = -1; x_shift < 2; x_shift++)
        {
            for (int y_shift = -1; y_shift < 2; y_shift++)
            {
                Tile tmpTile = MapManager.instance.GetTileByGridPos(
                    (int)_targetTile.gridPosition.x + x_shift,
                    (int)_targetTile.gridPosition.y + y_shift);

                if (tmpTile != null && !tmpTile.impassible)
                {
                    possiblePositions.Add(tmpTile);
                }
            }
        }

        // Picks the nearest candidate by squared distance to the player. Ties keep the earlier
        // tile in scan order (x outer, y inner), because only a strictly smaller distance replaces
        // it. At least one candidate is required.
        tileNearEnemy = possiblePositions[0];
        float minDistance = (player.transform.position - tileNearEnemy.transform.position).sqrMagnitude;

        foreach (Tile i in possiblePositions)
        {
            float tmpDistance = (player.transform.position - i.transform.position).sqrMagnitude;
            if (tmpDistance < minDistance)
            {
                minDistance = tmpDistance;
                tileNearEnemy = i;
            }
        }


        if (player.playerInventory.currentWeapon == null)
        {
            turn = new Turninng(player, _targetTile.transform.position);
        }
        else
        {
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine, false);
        }
        // The standup starts immediately, while the turn built above is only started in Update
        // once the standup finishes.
        standup = new Standup(player, player.playerInventory.currentWeapon.AnimationSubMachine);
        CoroutineExecutor.instance.Execute(standup.perform());


        directionToTarget = (tileNearEnemy.transform.position - player.transform.position).normalized;

        toCloseDoor = false;

        // When the player stands on a door tile and none of the door's tiles holds an object other
        // than the player, the door is marked to be closed in Exit, after the dash has left it.
        if (player.onTile.door != null)
        {
            DoorBehaviour d = player.onTile.door.GetComponent<DoorBehaviour>();
            if (d != null)
            {
                Tile[] ts = d.OnTiles;
                bool isClose = false;
                IngameObject tmp = null;

                foreach (Tile t in ts)
                {
                    tmp = MapManager.instance.TileToIngameObject(t);

                    if (tmp != null &&
                        tmp != player)
                    {
                        isClose = true;
                        break;
                    }
                }

                if (!isClose)
                {
                    toCloseDoor = true;
                    doorData = d;
                }
            }
        }
    }

    public override IEnumerator Update()
    {
        // The order matters: standup, then turn, then the destination is set and base.Update runs,
        // so the dash starts facing the target.
        while (!standup.finished)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if(player == null || targetGO == null)
        {
            yield break;
        }
        CoroutineExecutor.instance.Execute(turn.perform());

        while (!turn.finished)
        {
            yield return new WaitForSeconds(0.1f);
        }

        player.GetComponent<UnityEngine.NavMeshAgent>().SetDestination(tileNearEnemy.transform.position);
        upd = base.Update();
        while (upd.MoveNext())
        {
            yield return upd.Current;
        }
        // This effect rides along with the player 1.1 units up and is destroyed on arrival.
        var flyingFx = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().UppercutSphere, 
            player.transform.position + new Vector3(0, 1.1f, 0), player.transform.rotation) as GameObject;

        flyingFx.transform.parent = player.transform;

        // Waits first for the path to be computed, because remainingDistance is not reliable while
        // pathPending is true, then until the player is within 0.1 units.
        while (player != null && player.GetComponent<UnityEngine.NavMeshAgent>().pathPending)
        {
            yield return new WaitForEndOfFrame();
        }
        while (player != null && player.GetComponent<UnityEngine.NavMeshAgent>().remainingDistance > 0.1f)
        {
            yield return new WaitForEndOfFrame();
        }
        if (targetGO != null)
        {
            var hitFx = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().UppercutHit, 
                targetGO.transform.position + new Vector3(0, 1.4f, 0), 
                Quaternion.identity) as GameObject;

            UnityEngine.Object.Destroy(hitFx, 3.0f);
        }
        UnityEngine.Object.Destroy(flyingFx);

        if (player != null)
        {

            // The old tiles are freed here and onTile is moved to the destination; Exit calls
            // TakeOverTiles to claim the new tile.
            player.FreeTiles();
            player.onTile = tileNearEnemy;

            shieldInfo = Shield.GetInfo(player.onTile.transform);

            // On a tile whose shield info reports defense, the Jerk animation ends here with a 0.5
            // s pause; otherwise it ends in Exit.
            if (shieldInfo.defense)
            {
                player.animator.SetBool("Jerk", false);
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    public override void Exit()
    {
        if (toCloseDoor)
        {
            // The flag is cleared before the door coroutine starts, so the same door is closed at
            // most once per use.
            toCloseDoor = false;
            if (doorData != null)
                CoroutineExecutor.instance.Execute(doorData.Close());
        }

        if (player != null && MapManager.instance != null && targetGO != null)
        {
            player.buffs.Add(new Warrior_T3_2_Buff(player.gameObject));
            player.animator.SetBool("Jerk", false);
            istrail = false;
            player.TakeOverTiles();

            agent.speed = oldMoveSpeed;
            agent.acceleration = oldAcceleration;
            agent.stoppingDistance = oldStopDistance;
            agent.angularSpeed = oldRotateSpeed;
            
            MapManager.instance.removeTileHighlights();
            // Movement highlights are rebuilt from the new tile using the player's movement range.
            MapManager.instance.highlightTilesAt(player.onTile.indexList, player.resultParams.MovementRange);

            Player targetPlayer = targetGO.GetComponent<Player>();
            if (targetPlayer != null)
                targetPlayer.debuffs.Add(new Warrior_T3_2_Debuff(targetGO));

            AttackInfo info = new AttackInfo();
            info.hitEnum = AttackInfo.HitEnum.One_Shot;
            // The one-shot roll is scaled by the damage percent and truncated, for example 40 ×
            // 1.5 = 60, and flagged with fall before being dealt.
            player.playerInventory.currentWeapon.ResultDamage(ref info, player, targetGO.GetComponent<IngameObject>());
            info.damage = (int)((float)info.damage * BalanceManager.Instance.GetF(KEY_DAMAGE_PERCENT, 1.5f));
            info.fall = true;
            DamageTarget(targetGO.GetComponent<IngameObject>(), info);

            player.playerSkills[player.getSkillSlot(this)].cooldown = cooldown;

            // Target stats are recalculated after the debuff has been added and the damage dealt.
            if (targetPlayer != null)
                targetPlayer.recalcStatsAndParams(true);
        }
    }
}
