/*
 * Fires an event once every named enemy has been killed. A coroutine keeps looking up the names
 * until all exist, caches their GameObjects and sets init. Update then checks HP each frame; when
 * none is above zero it sets Check and notifies, by opening a Dialog on this object when one is
 * present and otherwise by calling each listener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KillEnemyEvent : MonoBehaviour, IEventObservable
{
    List<IEventListener> listeners = new List<IEventListener>();

    public List<string> EnemiesToKill;
    private List<GameObject> enemiesGO = new List<GameObject>();
    public bool Check = false;
    private bool init;

    private void Start()
    {
        Check = false;
        init = false;
        StartCoroutine(SerachForTargets());
    }

    private IEnumerator SerachForTargets()
    {
        // Any missing name causes a 0.3 s wait, and the whole list is searched again on the next
        // pass.
        bool nullNotFound = false;
        while (!nullNotFound)
        {
            nullNotFound = true;
            foreach (var enemyName in EnemiesToKill)
            {
                if (GameObject.Find(enemyName) == null)
                {
                    nullNotFound = false;
                    yield return new WaitForSeconds(0.3f);
                    continue;
                }
            }
        }

        foreach (var enemyName in EnemiesToKill)
        {
            // Names are looked up again here, so an object gone since the check is stored as null
            // and later skipped.
            enemiesGO.Add(GameObject.Find(enemyName));
        }

        init = true;
    }

    public void Update()
    {
        if (!init)
            return;

        if (Check) return;

        foreach (var enemy in enemiesGO)
        {
            // Destroyed enemies count as dead, and each remaining one must carry a Player
            // component.
            if (enemy == null)
                continue;

            if (enemy.GetComponent<Player>().resultParams.HP > 0)
                return;
        }

        // Check stops further polling, so observers are notified once; with an empty name list
        // this happens on the first frame after init.
        Check = true;
        NotifyObservers();
    }

    public void AddObserver(IEventListener listener)
    {
        if ((!listeners.Contains(listener)))
        {
            listeners.Add(listener);
        }
    }

    public void RemoveObserver(IEventListener listener)
    {
        if (listeners.Contains(listener))
        {
            listeners.Remove(listener);
        }
    }

    public void NotifyObservers()
    {
        if (GetComponent<Dialog>() != null)
        {
            GetComponent<Dialog>().OpenDialog();
            return;
        }

        foreach (IEventListener listener in listeners)
        {
            listener.OnEvent();
        }
    }
}
