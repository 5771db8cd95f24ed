/*
 * Brings enemies into play when a watched event fires. On notification, each EnemyData component
 * on this GameObject is passed to SpawnEnemy. SpawnEnemy initialises the data lazily, activates
 * the enemy, equips and reloads its named weapon, makes it target the current player unless it is
 * neutral or disabled, and registers it with TurnManager. Failures are reported through Log
 * instead of being thrown.
 */
using UnityEngine;

public class DialogSpawnEnemies : MonoBehaviour, IEventListener
{
    public GameObject Observable;

    /// <summary>
    /// Unlike the other dialog listeners, subscription is skipped quietly when neither Observable
    /// nor this GameObject has an IEventObservable.
    /// </summary>
    private void Start()
    {
        IEventObservable observable = null;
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
        if (observable != null)
        {
            observable.AddObserver(this);
        }
    }

    public void OnEvent()
    {
        foreach (EnemyData enemy in GetComponents<EnemyData>())
        {
            SpawnEnemy(enemy);
        }
    }

    private void SpawnEnemy(EnemyData enemyData)
    {
        if (enemyData == null)
        {
            Log.Error("SpawnEnemy: " + gameObject.name + " enemyData == null");
            return;
        }


        if (enemyData.enemy == null)
        {
            // Data not yet initialised gets Init and one recursive retry; data already initialised
            // but with no enemy only logs, using the data's object name when that object is
            // available.
            if(!enemyData.GetIsInit())
            {
                enemyData.Init();
                SpawnEnemy(enemyData);
            }
            else if (enemyData.gameObject != null)
            {
                Log.Error("SpawnEnemy: " + enemyData.gameObject.name + " EnemyData.enemy = Not FOUND! GD TO FIX");
            }
            else
            {
                Log.Error("SpawnEnemy: " + gameObject.name + " EnemyData.enemy = Not FOUND! GD TO FIX");
            }
            return;
        }

        Player enemy = enemyData.enemy;
        // All of these must be present or nothing is spawned; the current player is required
        // because it becomes the enemy's target.
        if (enemy != null && enemy.gameObject != null && enemy.playerInventory != null
            && WeaponsManager.instance != null && TurnManager.instance != null && TurnManager.instance.GetCurrPlayer() != null)
        {
            enemy.gameObject.SetActive(true);

            // An empty weaponName only logs a warning, and the enemy still spawns with whatever it
            // already holds.
            if (enemyData.weaponName != string.Empty)
            {
                GameObject weaponPrefabgameObject = WeaponsManager.instance.getWeaponPrefab(enemyData.weaponName);
                Weapons wepObj = null;
                if (weaponPrefabgameObject != null)
                    wepObj = weaponPrefabgameObject.gameObject.GetComponent<Weapons>();
                else
                    Log.Error("SpawnEnemy: " + enemy.gameObject.name + " getWeaponPrefab( " + enemyData.weaponName + " ) == NOT FOUND");

                if (wepObj != null)
                {
                    enemy.playerInventory.Equip<Weapons>(wepObj);
                }
                else
                    Log.Error("SpawnEnemy: " + enemy.gameObject.name + "  wepObj.gameObject.GetComponent<Weapons>() == NULL");

                // Recharge applies to whatever weapon is current, even when equipping failed
                // above.
                if (enemy.playerInventory.currentWeapon != null)
                {
                    FireArm firearm = enemy.playerInventory.currentWeapon.GetComponent<FireArm>();
                    if (firearm != null) firearm.Recharge();
                    else Log.Error("SpawnEnemy: " + enemy.gameObject.name + " enemy.playerInventory.currentWeapon.GetComponent<FireArm>() == NULL");
                }
            }
            else
                Log.Warning("SpawnEnemy: " + enemy.gameObject.name + " Weapon Name = Not specified");


            // Neutral or disabled enemies get no target but are still added to TurnManager.
            if (!enemyData.neutral && !enemyData.disabled)
            {
                AIPlayer playerAI = enemy.GetComponent<AIPlayer>();
                if (playerAI != null)
                    playerAI.AddTarget(TurnManager.instance.GetCurrPlayer());
                else
                    Log.Error("SpawnEnemy: " + enemy.gameObject.name + " GetComponent<AIPlayer> == NULL OR TurnManager Error");
            }

            TurnManager.instance.AddPlayer(enemy);
        }
        else
            Log.Error("SpawnEnemy enemy != null && enemy.gameObject != null && enemy.playerInventory != null && WeaponsManager.instance != null");
    }
}
