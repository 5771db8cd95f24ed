/*
 * Passes a quest's sub-quest once every named enemy has been killed. It uses the same
 * find-then-poll steps as the kill event but calls QuestManager directly instead of notifying
 * listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KillEnemyPassSubQuest : MonoBehaviour
{
    public int QuestId;
    public int SubQuestID;
    public List<string> EnemiesToKill;
    private List<GameObject> enemiesGO = new List<GameObject>();
    public bool Check = false;
    private bool init;

    private void Start()
    {
        init = false;
        StartCoroutine(SerachForTargets());
    }

    private IEnumerator SerachForTargets()
    {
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
            enemiesGO.Add(GameObject.Find(enemyName));
        }

        init = true;
    }

    public void Update()
    {
        if (!init)
            return;

        if (Check) return;

        // A zero id keeps this check off, though the enemies are still located.
        if (SubQuestID == 0 || QuestId == 0)
            return;

        foreach (var enemy in enemiesGO)
        {
            if (enemy == null)
                continue;

            // Any enemy above 0 HP stops the check until the next frame, and missing objects count
            // as killed; for example, two names with one destroyed and one at 0 HP pass.
            if (enemy.GetComponent<Player>().resultParams.HP > 0)
                return;
        }

        // Set before passing, so PassSubQuest is called only once.
        Check = true;
        QuestManager.instance.PassSubQuest(QuestId, SubQuestID);
    }
}
