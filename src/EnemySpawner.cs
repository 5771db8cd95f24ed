/*
 * Prepares a single group of enemies and releases it only when an observed event fires. Start
 * registers this component as an observer. Init sets weapon grade, base HP and the loaded prefabs
 * from the last played character's level, then starts Spawner, which only builds EnemyData
 * components through FormWave. OnEvent then activates every prepared enemy and puts it into the
 * turn order at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class EnemySpawner : MonoBehaviour, IEventListener
{
	public List<GameObject> enemyPrefabs;
    public List<Skills> enemySkills;
    public List<Vector2> spawnPoints;
	public GameObject EnemyContainer;
    /// <summary>
    /// An object expected to carry an IEventObservable component. When it is unset or lacks one,
    /// Start falls back to this object's own component.
    /// </summary>
    public GameObject Observable;

    public List<GameObject> enemyPrefabsLoaded;
	private List<CharacterItemModel> enemyWeapons;
    private List<EnemyData> enemyWaveToSpawn;
    private int WeaponGrade;

	/// <summary>
	/// Number of EnemyData components FormWave creates, named Enemy_0 up to Enemy_{n-1}.
	/// </summary>
	public int enemiesToSpawn = 3;

    /// <summary>
    /// Initial HP value of enemies before modifier
    /// </summary>
    private int startHP;

	// weapons
	
	private SimpleJSON.JSONNode node;

    /// <summary>
    /// Subscribes to the first observable found, checking the Observable object before this one.
    /// The fallback call assumes this object has one.
    /// </summary>
    void Start()
    {
        IEventObservable observable;
        if (Observable != null)
        {
            observable = Observable.GetComponent(typeof(IEventObservable)) as IEventObservable;
            if (observable != null)
            {
                observable.AddObserver(this);
                return;
            }
        }
        observable = GetComponent(typeof(IEventObservable)) as IEventObservable;
        observable.AddObserver(this);
    }
	
	/// <summary>
	/// Same level banding as the wave-based generator: weapon grade in steps of seven from level 8,
	/// and HP bands starting at levels 1, 7, 14 and up to 49. The weapon filter here excludes only
	/// the interf class.
	/// </summary>
	public void Init() 
    {
        int lvl = SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].lvl;

        waitingForWaveToDie = false;

        node = SimpleJSON.JSONNode.Parse(Resources.Load<TextAsset>("XML/ShopItems").text);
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
        for (int i = 0; i < node["items"].Count; i++)
        {
            if (    node["items"]["item" + i]["type"].Value == "weappons" 
                 && node["items"]["item" + i]["grade"] != null 
                 && int.Parse(node["items"]["item" + i]["grade"].Value) == WeaponGrade
                 && node["items"]["item" + i]["ClassWeaponType"].Value != "interf")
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

        // Starts the delayed wave build. Nothing is spawned until OnEvent runs.
        StartCoroutine(Spawner());
    }

    private bool waitingForWaveToDie = false;

    /// <summary>
    /// Builds the wave once, two seconds after Init, and yields FormWave's frame waits in turn. If
    /// OnEvent fires before this finishes, only the enemies built so far are spawned.
    /// </summary>
    private IEnumerator Spawner()
    {
        yield return new WaitForSeconds(2);
        IEnumerator upd = FormWave();
        while (upd.MoveNext())
            yield return upd.Current;
    }

    /// <summary>
    /// Non-drones are equipped, reloaded, given the current player as a target and added to
    /// TurnManager immediately. Drones go through a 0.2 second delayed setup instead.
    /// </summary>
    private void SpawnEnemy(EnemyData enemyData)
    {
        Player enemy = enemyData.enemy;
        enemy.gameObject.SetActive(true);
        if (!enemy.IsDrone)
        {
            enemy.playerInventory.Equip<Weapons>(WeaponsManager.instance.getWeaponPrefab(enemyData.weaponName).gameObject.GetComponent<Weapons>());
            enemy.playerInventory.currentWeapon.gameObject.GetComponent<FireArm>().Recharge();
            enemy.GetComponent<AIPlayer>().AddTarget(TurnManager.instance.GetCurrPlayer());
            TurnManager.instance.AddPlayer(enemy);
        }
        else
        {
            StartCoroutine(lateWeaponParamsUpdate(enemy));
        }
    }
    
    /// <summary>
    /// Sets the drone weapon's grade-based mastery bonus, recalculates stats, then engages the
    /// drone the same way as other enemies.
    /// </summary>
    IEnumerator lateWeaponParamsUpdate(Player player) 
    {
        yield return new WaitForSeconds(0.2f);
        player.playerInventory.currentWeapon.PossesionBonus = BalanceManager.Instance.GetI("Weapon.MasteryBonus.Grade_" + WeaponGrade + ".Enchant_0", 50);
        player.recalcStatsAndParams(true);

        player.GetComponent<AIPlayer>().AddTarget(TurnManager.instance.GetCurrPlayer());
        TurnManager.instance.AddPlayer(player);
    }

    private IEnumerator FormWave()
    {
        List<EnemyData> old_ed = new List<EnemyData>(EnemyContainer.GetComponentsInChildren<EnemyData>());
        foreach (EnemyData ed in old_ed.ToArray())
        {
            // Immediate destruction keeps old components from being counted by a later
            // GetComponentsInChildren call on the container.
            DestroyImmediate(ed);
        }

        enemyWaveToSpawn = new List<EnemyData>();
        for (int i = 0; i < enemiesToSpawn; i++)
        {
            EnemyData tmp_ED = EnemyContainer.AddComponent<EnemyData>();
            tmp_ED.enemyName = @"Enemy_" + i;

            int randomNum = Random.Range(0, enemyPrefabs.Count);
            tmp_ED.prefabName = enemyPrefabs[randomNum].name;
            tmp_ED.botPrefab = enemyPrefabsLoaded[randomNum];
            
			if (!tmp_ED.botPrefab.GetComponent<Player>().IsDrone)
			{
				randomNum = Random.Range(0, enemyWeapons.Count);
				tmp_ED.weaponName = enemyWeapons[randomNum].systemName;
			}

            randomNum = Random.Range(0, enemySkills.Count);
            tmp_ED.skill1 = enemySkills[randomNum];
            randomNum = Random.Range(0, enemySkills.Count);
            tmp_ED.skill2 = enemySkills[randomNum];
            while (tmp_ED.skill2 == tmp_ED.skill1 && enemySkills.Distinct().Count() > 1)
            {
                randomNum = Random.Range(0, enemySkills.Count);
                tmp_ED.skill2 = enemySkills[randomNum];
            }

            randomNum = Random.Range(0, enemySkills.Count);
            tmp_ED.skill3 = enemySkills[randomNum];
            while ((tmp_ED.skill3 == tmp_ED.skill1 || tmp_ED.skill3 == tmp_ED.skill2) && enemySkills.Distinct().Count() > 2)
            {
                randomNum = Random.Range(0, enemySkills.Count);
                tmp_ED.skill3 = enemySkills[randomNum];
            }
                      
            List<Vector2> availableSpawnPoints = new List<Vector2>();
            // Every configured point is accepted, with no distance check against the player.
            for (int j = 0; j < spawnPoints.Count; j++)
            {
                    availableSpawnPoints.Add(spawnPoints[j]);
            }
            if(availableSpawnPoints.Count != 0)
            {
                randomNum = Random.Range(0, availableSpawnPoints.Count);
                tmp_ED.indexPosition = availableSpawnPoints[randomNum];
            }
            else
                tmp_ED.indexPosition = spawnPoints[0];

            tmp_ED.enTag = "Enemy";
            tmp_ED.Init();
            // HP is the level band's startHP with no per-wave growth. Damage comes from
            // Daily_2.damageModifier, with a fallback of 1.
            int tmpHP = startHP;
            tmp_ED.enemy.baseParams.MaxHP = tmpHP;
            tmp_ED.enemy.baseParams.HP = tmpHP;
            tmp_ED.enemy.resultParams.MaxHP = tmpHP;
            tmp_ED.enemy.resultParams.HP = tmpHP;
            tmp_ED.enemy.baseParams.damageMultiplier = BalanceManager.Instance.GetF("Daily_2.damageModifier", 1f);
            tmp_ED.enemy.resultParams.damageMultiplier = BalanceManager.Instance.GetF("Daily_2.damageModifier", 1f);
            tmp_ED.enemy.recalcStatsAndParams(true);

            // Гов но, я не знаю почему, но иначе баг на баге едет

            yield return new WaitForEndOfFrame();
            // Each enemy gets two frame ends before the next one is formed.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Activates every EnemyData currently on the container. A second event activates the same
    /// enemies again.
    /// </summary>
    public void OnEvent()
    {
        foreach (EnemyData ed in EnemyContainer.GetComponentsInChildren<EnemyData>())
        {
            SpawnEnemy(ed);
        }
    }

}
