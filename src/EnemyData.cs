/*
 * Holds the spawn description of one enemy and turns it into a configured, inactive Player in the
 * map. Init loads the prefab from Resources when none is assigned, instantiates it on the tile at
 * indexPosition, moves it to the nearest passable tile if that one is blocked, offsets it for
 * even-sized colliders and records each tile its collider covers. It then applies name, tag,
 * patrol route, turret disabling, AI state, up to three skills and the rating contribution,
 * recalculates stats and deactivates the object. GetSkillByName turns a Skills value into a Skill
 * bound to a player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemyData : MonoBehaviour
{
    public ParamsStruct     enemyParams                 = new ParamsStruct();
    public Player           enemy                       = null;
    public string           enemyName;
    public string           prefabName;
    public Vector2          indexPosition;
    public Vector3          rotation;
    public string           weaponName;
    /// <summary>
    /// Tiles in map index coordinates appended to an AI_Humanoid's patrol route after the spawn
    /// tile; null adds none.
    /// </summary>
    public List<Vector2>    patrolingTiles              = null;
    /// <summary>
    /// Acts only on instances carrying one of the two turret components.
    /// </summary>
    public bool             disabled                    = false;
    /// <summary>
    /// Selects the Neutral AI state instead of AttackingEnemy.
    /// </summary>
    public bool             neutral                     = false;
    public string           enTag;

    public int              actionPointsMax_minRange;
    public int              actionPointsMax_maxRange;

    public float            criticalAttackChance_minRange;
    public float            criticalAttackChance_maxRange;

    public Skills skill1;
    public Skills skill2;
    public Skills skill3;

    /// <summary>
    /// When left null, Init loads Prefabs/Bots/ plus prefabName from Resources.
    /// </summary>
    public GameObject       botPrefab                   = null;

    private bool isInited = false;

    /// <summary>
    /// Returns a new Skill bound to player for each implemented value; the CyberEng and CyberTech
    /// entries log an error and return null, and any unlisted value, NONE included, also returns
    /// null.
    /// </summary>
    public static Skill GetSkillByName(Skills skill, Player player)
    {
        switch(skill)
        {
            case Skills.Sniper_T1:              return new Tech_T1_1(player);
            case Skills.Sniper_T2:              return new Tech_T2_1(player);
            case Skills.Sniper_T3:              return new Tech_T3_1(player);

            case Skills.CyberEng_T1:            { Log.Error("Not implemented skill"); return null; }
            case Skills.CyberEng_T2:            { Log.Error("Not implemented skill"); return null; }
            case Skills.CyberEng_T3:            { Log.Error("Not implemented skill"); return null; }

            case Skills.CyberTech_T1:           { Log.Error("Not implemented skill"); return null; }
            case Skills.CyberTech_T2:           { Log.Error("Not implemented skill"); return null; }
            case Skills.CyberTech_T3:           { Log.Error("Not implemented skill"); return null; }

            case Skills.Destructor_T1:          return new Warrior_T1_1(player);
            case Skills.Destructor_T2:          return new Warrior_T2_1(player);
            case Skills.Destructor_T3:          return new Warrior_T3_1(player);

            case Skills.Stormtrooper_T1:        return new Warrior_T1_2(player);
            case Skills.Stormtrooper_T2:        return new Warrior_T2_2(player);
            case Skills.Stormtrooper_T3:        return new Warrior_T3_2(player);

            case Skills.Agent_T1:               return new Warrior_T1_3(player);
            case Skills.Agent_T2:               return new Warrior_T2_3(player);
            case Skills.Agent_T3:               return new Warrior_T3_3(player);

            case Skills.WarKinekt_T1:           return new Kinekt_T1_1(player);
            case Skills.WarKinekt_T2:           return new Kinekt_T2_1(player);
            case Skills.WarKinekt_T3:           return new Kinekt_T3_1(player);

            case Skills.BattleKinekt_T1:        return new Kinekt_T1_2(player);
            case Skills.BattleKinekt_T2:        return new Kinekt_T2_2(player);
            case Skills.BattleKinekt_T3:        return new Kinekt_T3_2(player);

            case Skills.MasterKinekt_T1:        return new Kinekt_T1_3(player);
            case Skills.MasterKinekt_T2:        return new Kinekt_T2_3(player);
            case Skills.MasterKinekt_T3:        return new Kinekt_T3_3(player);

            case Skills.DestroyerPsyMedium_T1:  return new Psy_T1_1(player);
            case Skills.DestroyerPsyMedium_T2:  return new Psy_T2_1(player);
            case Skills.DestroyerPsyMedium_T3:  return new Psy_T3_1(player);

            case Skills.GuardPsyMedium_T1:      return new Psy_T1_2(player);
            case Skills.GuardPsyMedium_T2:      return new Psy_T2_2(player);
            case Skills.GuardPsyMedium_T3:      return new Psy_T3_2(player);

            case Skills.MasterPsyMedium_T1:     return new Psy_T1_3(player);
            case Skills.MasterPsyMedium_T2:     return new Psy_T2_3(player);
            case Skills.MasterPsyMedium_T3:     return new Psy_T3_3(player);

            default: return null;
        }

    }
    public bool GetIsInit() { return isInited; }
    public void Init()
    {
        // Set before any loading, so it stays true even when Init returns early on a missing
        // prefab or tile.
        isInited = true;
        // prefab loading
        if (botPrefab == null)
            botPrefab = Resources.Load("Prefabs/Bots/" + prefabName, typeof(GameObject)) as GameObject;

        // instantiating
        if (botPrefab != null)
        {
            // Indexes the map as [x][y] with each component cast to int, which truncates, e.g.
            // (3.7, 2) reads map[3][2].
            Tile t = MapManager.instance.map[(int)indexPosition.x][(int)indexPosition.y];
            if (t != null)
            {
                // If no prefab loads or the tile is null, enemy keeps its serialized value and the
                // null check below decides whether Init stops.
                enemy = (GameObject.Instantiate(botPrefab, t.transform.position, Quaternion.Euler(rotation)) as GameObject).GetComponent<Player>();
            }
            else
            {
                Log.Error("Tile map - ERROR! indexPosition: " + indexPosition.ToString());
            }

        }

        if (enemy == null)
        {
            Log.Error("enemy ERROR! gameobject: " + gameObject.name);
            return;
        }

        enTag = enemy.tag;
        enemy.tag = "Untagged";
        enemy.gameObject.SetActive(false);

        // An empty saved tag falls back to Enemy.
        if (enTag != string.Empty)
        {
            enemy.tag = enTag;
        }
        else
        {
            enemy.tag = "Enemy";
        }
        enemy.gameObject.SetActive(true);
        Tile spawnTile = MapManager.instance.map[(int)indexPosition.x][(int)indexPosition.y];
        if (spawnTile == null)
        {
            Log.Error("Tile map - ERROR! indexPosition: " + indexPosition.ToString() + " GO:" + gameObject.name);
            return;
        }

        // if tile is "impassable" we need look for close one
        if (spawnTile.impassible == true)
        {
            RaycastHit[] hits;
            // The sphere of radius 5 starts one unit below the blocked tile and sweeps 2 units up
            // on the Ground layer; only hits carrying a passable Tile become candidates.
            hits = Physics.SphereCastAll(spawnTile.transform.position - Vector3.up, 5.0f, Vector3.up, 2.0f, 1 << LayerMask.NameToLayer("Ground"));
            List<Tile> suitableTiles = new List<Tile>();
            foreach (var item in hits)
            {
                if(item.transform.GetComponent<Tile>() != null)
                {
                    if (item.transform.GetComponent<Tile>().impassible == false)
                        suitableTiles.Add(item.transform.GetComponent<Tile>());
                }

                
            }

            // Picks the candidate with the smallest squared distance, which orders the same as
            // distance; ties keep the first tile found, and with no candidates selectedTile stays
            // null.
            float minDist = Mathf.Infinity;
            Tile selectedTile = null;
            foreach (Tile item in suitableTiles)
            {
                float dist = (item.transform.position - spawnTile.transform.position).sqrMagnitude;
                if (dist < minDist)
                {
                    minDist = dist;
                    selectedTile = item;
                }
            }
            spawnTile = selectedTile;
        }

        enemy.transform.position = spawnTile.transform.position;
        enemy.onTile = spawnTile;

        float dx = 0f;
        float dz = 0f;
        if (enemy.GetComponent<Collider>() != null)
        {
            // A collider whose rounded width is even and non-zero is shifted half a unit, e.g.
            // width 2.1 rounds to 2 and gives dx 0.5, while 1.0, 3.2 or 0.4 give 0; depth is
            // handled the same way for dz.
            if (Mathf.Round(enemy.GetComponent<Collider>().bounds.size.x)%2 == 0)
            {
                if (Mathf.Round(enemy.GetComponent<Collider>().bounds.size.x) != 0) //TwoSize
                    dx = 0.5f;
            }
            if (Mathf.Round(enemy.GetComponent<Collider>().bounds.size.z)%2 == 0)
            {
                if (Mathf.Round(enemy.GetComponent<Collider>().bounds.size.z) != 0) //TwoSize
                    dz = 0.5f;
            }
        }
        else
        {
            dx = 0f;
            dz = 0f;
        }

        enemy.transform.position = new Vector3(enemy.transform.position.x + dx, enemy.transform.position.y, enemy.transform.position.z + dz);

        if (enemy.GetComponent<Collider>() != null)
        for (float cx = enemy.transform.position.x - enemy.GetComponent<Collider>().bounds.extents.x + 0.5f; cx < enemy.transform.position.x + enemy.GetComponent<Collider>().bounds.extents.x - 0.5f; cx += 0.3f)
        {
            for (float cz = enemy.transform.position.z - enemy.GetComponent<Collider>().bounds.extents.z + 0.5f; cz < enemy.transform.position.z + enemy.GetComponent<Collider>().bounds.extents.z - 0.5f; cz += 0.3f)
            {
                Tile tile = MapManager.instance.Vector3ToTile(new Vector3(cx, enemy.transform.position.y, cz), true);
                if (tile != null)
                {
                    if (!enemy.onTiles.Contains(tile))
                    {
                        enemy.onTiles.Add(tile);
                    }
                }

            }
        }
        // Called only once onTiles holds every covered tile.
        enemy.TakeOverTiles();


        enemy.gameObject.name = enemyName;
        // The tag ends as Enemy here whatever enTag held.
        enemy.tag = "Enemy";

        if (enemy.GetComponent<AI_Humanoid>() != null)
        {
            // The spawn tile is appended before the configured patrol tiles.
            enemy.GetComponent<AI_Humanoid>().patrolingTiles.Add(enemy.onTile);
            if (patrolingTiles != null)
            {
                foreach (Vector2 vec in patrolingTiles)
                {
                    enemy.GetComponent<AI_Humanoid>().patrolingTiles.Add(MapManager.instance.map[(int)vec.x][(int)vec.y]);
                }
            }
        }

        // Also sets the animator's Disabled flag when an animator exists, and hides the HP canvas.
        if (enemy.GetComponent<AIPlayer_Enemy_turret>() && disabled)
        {
            enemy.GetComponent<AIPlayer_Enemy_turret>().disabled = true;
            if (enemy.GetComponent<AIPlayer_Enemy_turret>().thisPlayer.animator != null)
            {
                enemy.GetComponent<AIPlayer_Enemy_turret>().thisPlayer.animator.SetBool("Disabled", true);
            }
            enemy.GetComponent<AIPlayer_Enemy_turret>().thisPlayer.HP_Canvas.SetActive(false);
        }

        if (enemy.GetComponent<AIPlayer_Enemy_turret_big>() && disabled)
        {
            enemy.GetComponent<AIPlayer_Enemy_turret_big>().disabled = true;
            if (enemy.GetComponent<AIPlayer_Enemy_turret_big>().thisPlayer.animator != null)
            {
                enemy.GetComponent<AIPlayer_Enemy_turret_big>().thisPlayer.animator.SetBool("Disabled", true);
            }
            enemy.GetComponent<AIPlayer_Enemy_turret_big>().thisPlayer.HP_Canvas.SetActive(false);
        }

        if (enemy.GetComponent<AIPlayer>() != null)
        {
            // if farm NPC than dont attack
            if (neutral == true)
            {
                enemy.GetComponent<AIPlayer>().currState = AIPlayer.States.Neutral;
            }
            else
            {
                enemy.GetComponent<AIPlayer>().currState = AIPlayer.States.AttackingEnemy;
            }
        }

        if (enemy.GetComponent<AI_Humanoid>() != null)
        {
            // Each slot 0 to 2 is replaced only when its Skills value is not NONE; otherwise the
            // prefab's entry stays.
            if (skill1 != Skills.NONE)
                enemy.playerSkills[0] = new PlayerSkill(GetSkillByName(skill1, enemy), 0);

            if (skill2 != Skills.NONE)
                enemy.playerSkills[1] = new PlayerSkill(GetSkillByName(skill2, enemy), 0);

            if (skill3 != Skills.NONE)
                enemy.playerSkills[2] = new PlayerSkill(GetSkillByName(skill3, enemy), 0);

        }

        #region Murder Rating

        if (enemy.GetComponent<AIPlayer>() != null)
        {
            if (RatingModel.instance != null && enemy.GetComponent<AIPlayer>() != null && CharacterBuildModel.instance != null && RatingModel.instance.enemyRaiting.ContainsKey(enemy.prefabName))
            {
                enemy.GetComponent<AIPlayer>().raiting = RatingModel.instance.enemyRaiting[enemy.prefabName];

                // The mission is flattened as (chapter - 1) * 7 + mission, e.g. chapter 2 mission
                // 3 gives 10, and OneMurderRating for it and the rating looked up by the Player's
                // prefabName is added to murdersIdealSum.
                RatingModel.instance.murdersIdealSum += RatingModel.instance.OneMurderRating((CharacterBuildModel.instance.chapterToLoad - 1) * 7 + CharacterBuildModel.instance.missionToLoad, enemy.GetComponent<AIPlayer>().raiting);
            }
        }

        #endregion Murder Rating

        // Stats are reset and recalculated after skills are assigned, and the enemy is left
        // inactive.
        enemy.DefaultStats();
        enemy.recalcStatsAndParams(true);
        enemy.gameObject.SetActive(false);
    }
}
