/*
 * Runs an endless chain of enemy waves for the current scene. Init picks a weapon grade and base
 * HP from the last played character's level, filters shop weapons of that grade and loads the bot
 * prefabs, then starts Spawner. Each round, FormWave clears the old EnemyData components on the
 * container and builds new ones named by wave and index, with HP and damage growing each wave.
 * Spawner activates them, and WaitForWaveToDie holds the loop until all of them are dead. Killed
 * enemies' ratings are tallied for GetTotalRaiting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.AccessControl;
using System.Linq;
using UnityEngine.UI;


public class EnemyGenerator : MonoBehaviour
{
	public List<GameObject> enemyPrefabs;
    public List<Skills> enemySkills;
    public List<Vector2> spawnPoints;
	public GameObject EnemyContainer;

    /// <summary>
    /// Filled in Init in the same order as enemyPrefabs, so one random index picks both a prefab
    /// name and its loaded asset in FormWave.
    /// </summary>
    public List<GameObject> enemyPrefabsLoaded;
	private List<CharacterItemModel> enemyWeapons;
    private List<EnemyData> enemyWaveToSpawn;
	/// <summary>
	/// Raised once per FormWave. It goes into enemy names and the per-wave HP and damage scaling,
	/// so wave 1 is the first spawned.
	/// </summary>
	private int waveNum;
    private int WeaponGrade;
	
	/// <summary>
	/// Enemies per wave. FormWave creates this many and WaitForWaveToDie waits for this many names.
	/// </summary>
	public int enemiesInWave = 3;

    /// <summary>
    /// Initial HP value of enemies before modifier
    /// </summary>
    private int startHP;

	// weapons
	
	private SimpleJSON.JSONNode node;
	
	/// <summary>
	/// Spawn points must lie farther than this from the main player and closer than maxDistance.
	/// The bounds are compared squared in FormWave.
	/// </summary>
	public float minDistance = 10f;
    public float maxDistance = 30f;
	
	/// <summary>
	/// Must run before any wave forms: it sets WeaponGrade, enemyWeapons, the loaded prefabs and
	/// startHP that FormWave reads.
	/// </summary>
	public void Init() 
    {
        waveNum = 0;
        // Reads the level of the character stored under lastPlayedCharacterId. Every grade and HP
        // band below is chosen from this number.
        int lvl = SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].lvl;

        waitingForWaveToDie = false;

        node = SimpleJSON.JSONNode.Parse(Resources.Load<TextAsset>("XML/ShopItems").text);
        // Bands of seven levels: levels 1 to 7 give grade 1, 8 to 14 give grade 2, and so on, with
        // 50 and above giving grade 8. A level below 1 keeps the default of 1, so level 20 falls
        // in the 15 to 21 band and gives grade 3.
        WeaponGrade = 1;
        if (1 <= lvl && lvl < 8)
            WeaponGrade = 1;
        if (8 <= lvl && lvl < 15)
            WeaponGrade = 2;
        if (15 <= lvl && lvl < 22)
            WeaponGrade = 3;
        if (22 <= lvl && lvl < 29)
            WeaponGrade = 4;
        if (29 <= lvl && lvl < 36)
            WeaponGrade = 5;
        if (36 <= lvl && lvl < 43)
            WeaponGrade = 6;
        if (43 <= lvl && lvl < 50)
            WeaponGrade = 7;
        if (lvl >= 50)
            WeaponGrade = 8;

        enemyWeapons = new List<CharacterItemModel>();
        // Items are keyed "item0", "item1", and so on up to the node count. The loop index is also
        // passed to WeaponsManager.GetItem, so the JSON order must match that manager's item
        // order.
        for (int i = 0; i < node["items"].Count; i++)
        {
            // Keeps only weapons of the chosen grade and drops the three interf weapon classes.
            // int.Parse throws if a grade value is not an integer.
            if (    node["items"]["item" + i]["type"].Value == "weappons" 
                 && node["items"]["item" + i]["grade"] != null 
                 && int.Parse(node["items"]["item" + i]["grade"].Value) == WeaponGrade
                 && node["items"]["item" + i]["ClassWeaponType"].Value != "interf" && node["items"]["item" + i]["ClassWeaponType"].Value != "interf_medium" 
                 && node["items"]["item" + i]["ClassWeaponType"].Value != "interf_kinetic")
            {
                enemyWeapons.Add(WeaponsManager.instance.GetItem(i));
            }                                     
        }
        
        enemyPrefabsLoaded = new List<GameObject>();
		foreach(GameObject bot in enemyPrefabs)
		{
			enemyPrefabsLoaded.Add(Resources.Load("Prefabs/Bots/" + bot.name, typeof(GameObject)) as GameObject);
		}

        Log.Write("charLvl" + lvl);
        // HP bands are offset by one from the weapon bands: levels 1 to 6, 7 to 13, and so on,
        // with 49 and above as the top band. Each value comes from BalanceManager, with the
        // literal as a fallback. A level below 1 keeps 100.
        startHP = 100;
        if (1 <= lvl && lvl < 7)
            startHP = BalanceManager.Instance.GetI("Balance.botHP_onLvl_1", 120);
        if (7 <= lvl && lvl < 14)
            startHP = BalanceManager.Instance.GetI("Balance.botHP_onLvl_7", 180);
        if (14 <= lvl && lvl < 21)
            startHP = BalanceManager.Instance.GetI("Balance.botHP_onLvl_14", 240);
        if (21 <= lvl && lvl < 28)
            startHP = BalanceManager.Instance.GetI("Balance.botHP_onLvl_21", 320);
        if (28 <= lvl && lvl < 35)
            startHP = BalanceManager.Instance.GetI("Balance.botHP_onLvl_28", 420);
        if (35 <= lvl && lvl < 42)
            startHP = BalanceManager.Instance.GetI("Balance.botHP_onLvl_35", 500);
        if (42 <= lvl && lvl < 49)
            startHP = BalanceManager.Instance.GetI("Balance.botHP_onLvl_42", 630);
        if (lvl >= 49)
            startHP = BalanceManager.Instance.GetI("Balance.botHP_onLvl_49", 800);

        StartCoroutine(Spawner());
    }

    /// <summary>
    /// Set by WaitForWaveToDie at its start and cleared when the wave is dead. Spawner polls it to
    /// decide when to form the next wave.
    /// </summary>
    private bool waitingForWaveToDie = false;

    /// <summary>
    /// Number of passed waves
    /// </summary>
    public int curPassedWaves = 0;
    /// <summary>
    /// Number of all killed enemies total reward
    /// </summary>
    public int totalReward = 0;
    /// <summary>
    /// When true, spawned enemies target the current player and join TurnManager at once. Otherwise
    /// they are hidden inside the rooms that contain them.
    /// </summary>
    public bool agreBotsInStart;

    /// <summary>
    /// Waits two seconds before the first wave, then repeats: form, spawn, wait for death, pause.
    /// It never ends on its own.
    /// </summary>
    private IEnumerator Spawner()
    {
        yield return new WaitForSeconds(2);

        while (true)
        {
            // Steps FormWave by hand and re-yields each of its values, so its frame waits pause
            // this loop. Spawning starts only after the whole wave is built.
            IEnumerator upd = FormWave();
            while (upd.MoveNext())
                yield return upd.Current;
                
            // Picks up the EnemyData components FormWave just added to the container itself. Old
            // ones are already gone through DestroyImmediate.
            EnemyData[] allEnemies = EnemyContainer.GetComponentsInChildren<EnemyData>();
            foreach (EnemyData ed in allEnemies)
            {
                SpawnEnemy(ed);
                StartCoroutine(WaitForRewardAdding(ed.enemy.gameObject));
            }

            // StartCoroutine runs WaitForWaveToDie up to its first yield straight away, so
            // waitingForWaveToDie is already true when the loop below checks it.
            StartCoroutine(WaitForWaveToDie());
            yield return new WaitForSeconds(1f);
            while (waitingForWaveToDie)
            {
                yield return new WaitForSeconds(0.3f);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Waits for each enemy of the current wave by name, then polls every 0.3 seconds until none of
    /// them has HP above zero. Destroyed enemies count as dead.
    /// </summary>
    IEnumerator WaitForWaveToDie()
    {
        waitingForWaveToDie = true;
        // формируем список ожидаемых 
        List<string> EnemiesToKill = new List<string>();        
        // Names match those FormWave gives: with waveNum 2 and three enemies, it builds Enemy_2_0,
        // Enemy_2_1 and Enemy_2_2.
        int i = 0;
        while (i < enemiesInWave)
        {
            EnemiesToKill.Add("Enemy_" + waveNum + "_" + i);
            i++;
        }

        // ищем по имени пока не найдутся все враги, которых мы собираемся заспавнить а элементы списка не очистятся до объекта лучше получить сразу
        // так как могут возникнуть неопределенности и список перестанет совпадать с количеством врагов
        bool nullNotFound = false;
        // Repeats full passes over the names until one pass finds every object. Each missing name
        // adds a 0.3 second wait.
        while (!nullNotFound)
        {
            nullNotFound = true;
            foreach (string enemyName in EnemiesToKill)
            {
                if (GameObject.Find(enemyName) == null)
                {
                    nullNotFound = false;
                    yield return new WaitForSeconds(0.3f);
                }
            }
        }

        // создаем список враговрага
        List<Player> enemies = new List<Player>();
        foreach (string enemyName in EnemiesToKill)
        {
            enemies.Add(GameObject.Find(enemyName).GetComponent<Player>());
        }

        // Checks again every 0.3 seconds. A Player that has been destroyed compares equal to null
        // and is skipped as dead.
        bool some_alive = true;
        while(some_alive)
        {
            some_alive = false;
            foreach (Player pl in enemies)
            {
                if (pl != null && pl.resultParams.HP > 0)
                {
                    some_alive = true;
                    break;
                }
            }
            yield return new WaitForSeconds(0.3f);
        }

        waitingForWaveToDie = false;
    }

    /// <summary>
    /// Deactivates the enemy, then registers it as a hidden enemy with every GameRoom whose bounds
    /// contain its position. A point inside two rooms is added to both.
    /// </summary>
    private void AddEnemyToRoom(Player ai)
    {
        Log.Warning(ai.name + " is disabled!");
        ai.gameObject.SetActive(false);
        // вставляем объект во все комнаты границу которых пересек
        GameRoom[] allRooms = UnityEngine.Object.FindObjectsOfType<GameRoom>();
        for (int i = 0; i < allRooms.Length; i++)
        {
            if (allRooms[i] != null)
                if (GameRoom.IsPointInRoom(allRooms[i], ai.transform.position))
                {
                    allRooms[i].AddHidenEnemy(ai.GetComponent<AIPlayer>());
                }

        }
    }

    /// <summary>
    /// Activates a prepared enemy. Non-drones get the weapon named in their EnemyData, with the
    /// firearm reloaded when one is equipped. Drones keep their own weapon and are finished later
    /// by lateWeaponParamsUpdate.
    /// </summary>
    private void SpawnEnemy(EnemyData enemyData)
    {
        Player enemy = enemyData.enemy;
        enemy.gameObject.SetActive(true);
        if (!enemy.IsDrone)
        {
            Weapons w = WeaponsManager.instance.getWeaponPrefab(enemyData.weaponName).gameObject.GetComponent<Weapons>();
            enemy.playerInventory.Equip<Weapons>(w);
            if (enemy.playerInventory != null && enemy.playerInventory.currentWeapon != null &&
                enemy.playerInventory.currentWeapon.gameObject.GetComponent<FireArm>() != null)
            {
                enemy.playerInventory.currentWeapon.gameObject.GetComponent<FireArm>().Recharge();
            }
                
            // Registering with TurnManager here makes the enemy take part in turns at once. The
            // other branch first waits 0.2 seconds, then hides the enemy in a room.
            if (agreBotsInStart)
            {
                enemy.GetComponent<AIPlayer>().AddTarget(TurnManager.instance.GetCurrPlayer());
                TurnManager.instance.AddPlayer(enemy);
            }
            else
                StartCoroutine(WaitForAddingToRoom(enemy.GetComponent<Player>(), 0.2f));
        }
        else
        {
            StartCoroutine(lateWeaponParamsUpdate(enemy));
        }
    }

    IEnumerator WaitForAddingToRoom(Player _player, float _time) 
    {
        yield return new WaitForSeconds(_time);
        AddEnemyToRoom(_player);
    }

    /// <summary>
    /// Runs 0.1 seconds after activation, then sets the drone weapon's mastery bonus from the
    /// balance key for the current WeaponGrade at enchant 0, for example
    /// Weapon.MasteryBonus.Grade_3.Enchant_0. Stats are recalculated before the drone is either
    /// engaged or hidden, the same way as in SpawnEnemy.
    /// </summary>
    IEnumerator lateWeaponParamsUpdate(Player player)
    {
        yield return new WaitForSeconds(0.1f);
        player.playerInventory.currentWeapon.PossesionBonus = BalanceManager.Instance.GetI("Weapon.MasteryBonus.Grade_" + WeaponGrade + ".Enchant_0", 50);
        player.recalcStatsAndParams(true);

        if (agreBotsInStart)
        {
            player.GetComponent<AIPlayer>().AddTarget(TurnManager.instance.GetCurrPlayer());
            TurnManager.instance.AddPlayer(player);
        } 
        else
            AddEnemyToRoom(player);
    }

    /// <summary>
    /// Builds the next wave's EnemyData components one enemy at a time, pausing two frame ends
    /// after each enemy.
    /// </summary>
    private IEnumerator FormWave()
    {
        // Both counters rise here, at the start of the wave, so the wave in progress is already
        // counted in curPassedWaves.
        curPassedWaves++;
        waveNum++;
        List<EnemyData> old_ed = new List<EnemyData>(EnemyContainer.GetComponentsInChildren<EnemyData>());
        foreach (EnemyData ed in old_ed.ToArray())
        {
            // Immediate removal matters: Spawner lists the container's EnemyData right after this,
            // and a deferred Destroy would still return the previous wave's components.
            DestroyImmediate(ed);
        }

        enemyWaveToSpawn = new List<EnemyData>();
        for (int i = 0; i < enemiesInWave; i++)
        {
            // Added to the container itself, so a later GetComponentsInChildren call on the
            // container finds it.
            EnemyData tmp_ED = EnemyContainer.AddComponent<EnemyData>();
            tmp_ED.enemyName = @"Enemy_" + waveNum + "_" + i;

            int randomNum = Random.Range(0, enemyPrefabs.Count);

            tmp_ED.prefabName = enemyPrefabs[randomNum].name;
            tmp_ED.botPrefab = enemyPrefabsLoaded[randomNum];
            
			if (!tmp_ED.botPrefab.GetComponent<Player>().IsDrone)
			{
				randomNum = Random.Range(0, enemyWeapons.Count);
				// Rerolls until the weapon is none of the excluded kinds. It relies on
				// enemyWeapons holding at least one weapon that passes this check.
				while (((enemyWeapons[randomNum].grade != 1) && enemyWeapons[randomNum].itemPrefabName == "interf")
                        || enemyWeapons[randomNum].weaponType == FireArm.ClassWeaponType.interf_kinetic
                        || enemyWeapons[randomNum].weaponType == FireArm.ClassWeaponType.interf_medium
                        || enemyWeapons[randomNum].weaponType == FireArm.ClassWeaponType.auto_pistol33)
				{
					randomNum = Random.Range(0, enemyWeapons.Count);
				}                                                                                                                              
				tmp_ED.weaponName = enemyWeapons[randomNum].systemName;   
			}
            randomNum = Random.Range(0, enemySkills.Count);
            tmp_ED.skill1 = enemySkills[randomNum];
            randomNum = Random.Range(0, enemySkills.Count);
            tmp_ED.skill2 = enemySkills[randomNum];
            // Rerolls skill2 until it differs from skill1, but only while the list has at least
            // two distinct skills. With one distinct skill both slots share it.
            while (tmp_ED.skill2 == tmp_ED.skill1 && enemySkills.Distinct().Count() > 1)
            {
                randomNum = Random.Range(0, enemySkills.Count);
                tmp_ED.skill2 = enemySkills[randomNum];
            }

            randomNum = Random.Range(0, enemySkills.Count);
            tmp_ED.skill3 = enemySkills[randomNum];
            // Same rule for skill3 against the first two slots. It needs three distinct skills
            // before it will reroll.
            while ((tmp_ED.skill3 == tmp_ED.skill1 || tmp_ED.skill3 == tmp_ED.skill2) && enemySkills.Distinct().Count() > 2)
            {
                randomNum = Random.Range(0, enemySkills.Count);
                tmp_ED.skill3 = enemySkills[randomNum];
            }
                      
            List<Vector2> availableSpawnPoints = new List<Vector2>();
            for (int j = 0; j < spawnPoints.Count; j++)
            {   
                // The squared distance is compared with squared bounds to avoid a square root.
                // With the defaults, the squared distance must lie between 100 and 900.
                float _dist = Vector3.SqrMagnitude(TurnManager.instance.GetMainPlayer().transform.position - MapManager.instance.map[(int)spawnPoints[j].x][(int)spawnPoints[j].y].transform.position);
                if ( _dist > minDistance * minDistance && _dist < maxDistance * maxDistance)
                    availableSpawnPoints.Add(spawnPoints[j]);
            }
            if(availableSpawnPoints.Count != 0)
            {
                randomNum = Random.Range(0, availableSpawnPoints.Count);
                tmp_ED.indexPosition = availableSpawnPoints[randomNum];
            }
            else
            {
                // With no point in range, the enemy goes to the first listed point, so spawnPoints
                // must not be empty.
                tmp_ED.indexPosition = spawnPoints[0];
                Log.Warning("There is no points. swapwning it in zero point!");
            }
                

            tmp_ED.enTag = "Enemy";
            // Init is expected to create tmp_ED.enemy, which the lines below read.
            tmp_ED.Init();

            // With the fallbacks, HP is startHP times 0.8 times (1 + 0.1 × waveNum), truncated.
            // For startHP 120 in wave 1 that is 120 × 0.8 × 1.1 = 105.6, giving 105.
            int tmpHP = (int)(startHP * BalanceManager.Instance.GetF("Daily_1.botStartHPModifier", 0.8f) * (1f + BalanceManager.Instance.GetF("Daily_1.botHPGainPerWave", 0.1f) * waveNum));
            tmp_ED.enemy.baseParams.MaxHP = tmpHP;
            tmp_ED.enemy.baseParams.HP = tmpHP;
            tmp_ED.enemy.resultParams.MaxHP = tmpHP;
            tmp_ED.enemy.resultParams.HP = tmpHP;
            // Damage multiplier grows linearly with the wave: 0.3 + 0.15 × waveNum with the
            // fallbacks, so wave 2 gives 0.6. It is written to base and result params before the
            // recalculation below.
            tmp_ED.enemy.baseParams.damageMultiplier = BalanceManager.Instance.GetF("Daily_1.damageStartMultiplier", 0.3f) + BalanceManager.Instance.GetF("Daily_1.damageGainPerWave", 0.15f) * waveNum;
            tmp_ED.enemy.resultParams.damageMultiplier = BalanceManager.Instance.GetF("Daily_1.damageStartMultiplier", 0.3f) + BalanceManager.Instance.GetF("Daily_1.damageGainPerWave", 0.15f) * waveNum;
            tmp_ED.enemy.recalcStatsAndParams(true);

            // Гов но, я не знаю почему, но иначе баг на баге едет

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }
    }
    
    /// <summary>
    /// Runs 0.1 seconds after spawning and adds each spawned enemy's rating to totalReward, whether
    /// or not it is later killed. GetTotalRaiting subtracts the ones still present.
    /// </summary>
    IEnumerator WaitForRewardAdding(GameObject ai)
    {
        yield return new WaitForSeconds(0.1f);
        AIPlayer _player = ai.GetComponent<AIPlayer>();
        if (_player != null)
        {
            totalReward += _player.raiting;
        }
    }

    /// <summary>
    /// Subtracts one because curPassedWaves already counts the wave currently in progress.
    /// </summary>
    public int GetPassedWavesCount()
    {
        return curPassedWaves - 1;
    }

    /// <summary>
    /// Starts from the rating of every spawned enemy and subtracts the rating of each Enemy-tagged
    /// AIPlayer still in a loaded scene, so only removed enemies count. For example, three spawned
    /// at 10 with one left gives 30 − 10 = 20.
    /// </summary>
    public int GetTotalRaiting()
    {
        int rate = totalReward;
        // FindObjectsOfTypeAll also returns inactive objects and assets, and the scene.IsValid
        // filter drops the prefab assets. Hidden, deactivated enemies are still subtracted.
        foreach (GameObject go in Resources.FindObjectsOfTypeAll<AIPlayer>().Select(a => a.gameObject).Where(g => g.scene.IsValid() && g.CompareTag("Enemy")))
        {
            if (go != null)
            {
                AIPlayer aiplayer = go.GetComponent<AIPlayer>();
                if (aiplayer != null)
                {
                    rate -= aiplayer.raiting;
                }
            }
        }
        return rate;
    }
}
