/*
 * Lets the player kick an enemy, walking up to it first when it is not adjacent. Init chooses the
 * tile to approach, first by navmesh path around the target. If the camera's hovered tile holds a
 * Player, Init instead uses the tile MapManager finds next to that player and sets the
 * action-point cost from that path. Use queues either Move, Turninng and Kick actions or Kick
 * alone, and the Kick callback runs Hit. Hit rolls against evasion, computes damage and the
 * knockdown chance, and drains the player's action points. closestTile and rand carry state from
 * Init and from outside into Use and Hit.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class KickActiveItem : ActiveItem
{
    /// <summary>
    /// Tile the player walks to before kicking; stays null when no open, reachable tile is found.
    /// </summary>
    private Tile closestTile;
    /// <summary>
    /// Roll passed into the Kick action and compared in Hit against the target's hit chance;
    /// nothing in this class sets it.
    /// </summary>
    public float rand;
    /// <summary>
    /// Minimum action points the approach plus the kick cost; -1 when no path was found.
    /// </summary>
    public int needMinAP = -1;

    public KickActiveItem()
    {
        itemName = "Kick";
        descriptionLocalizationKey = "ui.activeitems.tip.boot";
    }

    public override void Init(Player player, Tile targetTile)
    {
        itemForTile.Clear();
        base.Init(player, targetTile);
        needMinAP = -1;
        closestTile = null;
        itemActionPoints = 0;
        useDistance = 15f;
        itemForTile.Add(TileHold.Enemy);
        cooldownMax = 1;

        List<GameObject> openTiles = new List<GameObject>();
        RaycastHit[] colliders;

        int Tile_Mask = 1024;
        // A sphere cast of radius 1 around the target tile collects nearby tile colliders on the
        // masked layer.
        colliders = Physics.SphereCastAll(targetTile.transform.position, 1, Vector3.one, 0.1f, Tile_Mask);

        if (colliders.Length > 0)
        {
            float closestWeight = float.PositiveInfinity;
            foreach (var t in colliders)
            {
                if (!t.transform.GetComponent<Tile>().impassible)
                {
                    openTiles.Add(t.transform.gameObject);
                }
            }
    
            // Picks the open tile with the smallest GetComplexDistance weight among those with a
            // complete navmesh path from the player. A tile is skipped when either end can't be
            // sampled onto the navmesh.
            foreach (var t in openTiles)
            {
                NavMeshPath path = new NavMeshPath();
                NavMeshHit originHit = new NavMeshHit();
                NavMeshHit destHit = new NavMeshHit();
                if (NavMesh.SamplePosition(player.transform.position, out originHit, MapManager.instance.navMeshAproximateDistance, NavMesh.AllAreas) &&
                    NavMesh.SamplePosition(t.transform.position, out destHit, MapManager.instance.navMeshAproximateDistance, NavMesh.AllAreas))
                {
                    NavMesh.CalculatePath(originHit.position, destHit.position, NavMesh.AllAreas, path);
                    float weight = MapManager.instance.GetComplexDistance(path.corners);
                    if (weight < closestWeight)
                    {
                        if (path.status == NavMeshPathStatus.PathComplete)
                        {
                            closestWeight = weight;
                            closestTile = t.GetComponent<Tile>();
                        }
                    }
                }
            }
        }

        
        NavMeshPath navMeshPath = new NavMeshPath();
        if (CameraController.instance != null && CameraController.instance.tileNew != null)
        {
            // When the hovered tile holds a Player, the result of the navmesh search is replaced
            // by the tile from FindClosestTileTowardsTarget.
            if ((MapManager.instance.TileToIngameObject(CameraController.instance.tileNew) as Player) != null)
            {
                closestTile = MapManager.instance.FindClosestTileTowardsTarget(MapManager.instance.TileToIngameObject(CameraController.instance.tileNew) as Player, 1);
                if (closestTile != null)
                {
                    List<Tile> tilePath = MapManager.instance.getPath(TurnManager.instance.GetCurrPlayer(), closestTile);
                    if (tilePath != null)
                    {
                        // Cost is path length plus 3, then raised to all of the player's points,
                        // while needMinAP keeps the minimum. E.g. a 4-tile path gives 7: a player
                        // with 10 AP gets itemActionPoints 10 and needMinAP 7, and a player with 5
                        // AP keeps 7.
                        itemActionPoints = tilePath.Count + 3;
                        needMinAP = itemActionPoints;
                        if (itemActionPoints < player.actionPoints)
                        {
                            itemActionPoints = player.actionPoints;
                        }
                    }
                    else
                        needMinAP = -1;
                }
                else
                    needMinAP = -1;
            }
            else
                itemActionPoints = -1;
        }
        navMeshPath = new NavMeshPath();
        NavMeshAgent agent_draw = player.GetComponent<NavMeshAgent>();
        if (agent_draw != null && agent_draw.isActiveAndEnabled && closestTile != null)
        {
            agent_draw.CalculatePath(closestTile.transform.position, navMeshPath);
            List<Tile> tilePath = MapManager.instance.NavMeshPathToTilePath(navMeshPath);
        }
    }


    public override void Use(Player player, Tile targetTile)
    {
        cooldown = cooldownMax;
        // 2.25 is 1.5 squared, so the player walks first only when farther than 1.5 units from the
        // target.
        if (Vector3.SqrMagnitude(player.transform.position - targetTile.transform.position) > 2.25f)
        {
            player.actionsManager.AddAction(
                    new Move(player, closestTile,
                        () =>
                        {
                            // The turn and the kick are queued from the Move callback, so they
                            // start only after the walk ends.
                            player.actionsManager.AddAction(
                                new Turninng(player, targetTile.transform.position),
                                true);
                            player.actionsManager.AddAction(
                                new Kick(player, targetTile, rand,
                                    () =>
                                    {
                                        Log.Write("Player: " + MapManager.instance.TileToIngameObject(targetTile).name.ToString() + "HP= " + MapManager.instance.TileToIngameObject(targetTile).resultParams.HP, "size=20");
                                        Hit(player, targetTile);
                                    }),
                                true);
                        },
                    true,
                    true),
                true);
            
        }
        else
        {
            player.actionsManager.AddAction(
                new Kick(player, targetTile, rand,
                    () =>
                    {
                        Hit(player, targetTile);
                    }),
                true);
        }

    }

    /// <summary>
    /// Resolves the kick; on a miss the target plays its evade and the player still loses all
    /// action points.
    /// </summary>
    public void Hit(Player player, Tile targetTile)
    {
        IngameObject target = MapManager.instance.TileToIngameObject(targetTile);
        // Chance to hit: evasion 0.25 gives 0.75, so a rand below 0.75 hits.
        float target_evasion = 1 - target.resultParams.evasion;

        if (rand < target_evasion)
        {
            AttackInfo info = new AttackInfo();
            float fallChance = BalanceManager.Instance.GetF("CharacterAction.Kick.fallChanceBase", 0.3f);
            if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
            {
                Log.Write("Attacking player level:" + player.lvl);
                // Networked games use the player's own level, and offline games use the build
                // level plus one; e.g. base 10 at offline level 2 gives 10 + 5 × 3 = 25.
                info.damage = BalanceManager.Instance.GetI("CharacterAction.Kick.baseDamage", 10) + 5 * player.lvl;
            }
            else
                info.damage = BalanceManager.Instance.GetI("CharacterAction.Kick.baseDamage", 10) + 5 * (CharacterBuildModel.instance.lvl + 1);
            // Each action point above 3 adds to the fall chance and adds 10% damage; e.g. 25
            // damage at 5 AP becomes 25 × 1.2 = 30, with fall chance 0.3 + 2 × 0.1 = 0.5.
            if (player.actionPoints > 3)
            {
                fallChance += BalanceManager.Instance.GetF("CharacterAction.Kick.fallChanceIterate", 0.1f) * ((float)player.actionPoints - 3);
                info.damage = (int)(info.damage * (1 + 0.1 * (player.actionPoints - 3)));
            }
            // Each listed debuff multiplies the damage again, so with both present the default
            // coefficients give four times the damage.
            if (target.getDebuffSkillByName("Kinekt_T1_3_MeleeDebuff") != null)
            {
                info.damage = (int)(info.damage * BalanceManager.Instance.GetF("MasterKinekt.Skill.T1.amplifyDamageCoef", 2f));
            }
            if (target.getDebuffSkillByName("Psy_T1_3_Debuff") != null)
            {
                info.damage = (int)(info.damage * BalanceManager.Instance.GetF("PsyMediumMaster.Skill.T1.amplifyDamageCoef", 2f));
            }
            float tryFall = UnityEngine.Random.Range(0f, 1f);
            // Networked games force the roll to 1, so the target falls only when fallChance
            // exceeds 1; e.g. 11 AP gives 0.3 + 8 × 0.1 = 1.1.
            if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
                tryFall = 1f;
            if (tryFall < fallChance)
            {
                info.fall = true;
                target.gameObject.GetComponent<IngameObject>().debuffs.Add(new Kick_Debuff(target.gameObject, player));
            }
            info.enemy = player;
            info.hitEnum = AttackInfo.HitEnum.One_Shot;
            // Action points are zeroed before the damage is applied.
            player.actionPoints = 0;
            target.HitDamage(info);
            SFXManager.PlaySFX("Kick_Hit", player.transform);
        }
        else
        {
            target.Evade(true);
            player.actionPoints = 0;
        }
    }

}
