/*
 * Marks quest targets and shows the way to them. NewQuestMarks compares targets with its last
 * snapshot, destroying marks of dropped targets and adding circle marks to new ones. DrawPath
 * sends one NavMesh-agent particle from the current turn's player toward each reachable target,
 * then refreshes the marks. Update destroys a particle that comes near its target, and
 * ClearQuestMarks destroys the particles still left.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestMark : MonoBehaviour
{
    public GameObject particle;
	public GameObject CircleQuestMark;
    GameObject[] instances;
    GameObject mainPlayer;
    public List<GameObject> targets = new List<GameObject>();
    /// <summary>
    /// Target to its circle mark, so a mark can be found and destroyed once its target leaves the
    /// list.
    /// </summary>
    Dictionary<GameObject, GameObject> questMarks = new Dictionary<GameObject, GameObject>();
    /// <summary>
    /// Snapshot of targets from the last NewQuestMarks call; the difference from it decides which
    /// marks are added or removed.
    /// </summary>
    List<GameObject> oldTargets = new List<GameObject>();

    public void NewQuestMarks()
    {
        foreach (GameObject item in oldTargets)
        {
            if (item == null)
                continue;
            if (!targets.Contains(item) && questMarks.ContainsKey(item))
            {
                GameObject pl = questMarks[item];
                if (pl != null)
                    Destroy(pl);
                questMarks.Remove(item);
            }
        }
        foreach (GameObject item in targets)
        {
            if (item != null && !oldTargets.Contains(item)
                && CircleQuestMark != null)
            {
                GameObject go = Instantiate(CircleQuestMark) as GameObject;
                if (go != null)
                {
                    if(item.GetComponent<Collider>() != null) {
                        // Puts the mark 80% of the way down from the collider centre to its
                        // bottom: a collider 2 tall centred at y=1 gives y=0.2.
                        go.transform.position = item.GetComponent<Collider>().bounds.center - new Vector3(0, item.GetComponent<Collider>().bounds.size.y/2 * 0.8f, 0);
                        if(go.GetComponent<ParticleSystem>() != null) {
                            // Size is 0.8 times the footprint's width plus depth, e.g. 1 by 1
                            // gives 1.6.
                            go.GetComponent<ParticleSystem>().startSize = 
                                (item.GetComponent<Collider>().bounds.size.z + item.GetComponent<Collider>().bounds.size.x) * 0.8f;
                        }
                    }

                    go.transform.SetParent(item.transform, true);
                    HPController hp = item.GetComponentInChildren<HPController>();
                    if (hp != null)
                    {
                        // With an HPController in the target's children, the mark goes under that
                        // controller's parent instead of the target.
                        go.transform.parent = hp.transform.parent;
                    }
                    if (!questMarks.ContainsKey(item))
                    {
                        questMarks.Add(item, go);
                    }
                }
            }
        }
        // A copy, so later edits to targets show up as differences on the next call.
        oldTargets = new List<GameObject>(targets);
    }

    public void DrawPath()
    {
        instances = new GameObject[targets.Count];
        int i = 0;
        foreach (GameObject go in targets)
        {
            mainPlayer = TurnManager.instance.GetCurrPlayer().gameObject;
            // A null target or player ends the whole method, so later targets get no particle and
            // NewQuestMarks is not called.
            if (mainPlayer == null || go == null)
                return;
            NavMeshPath path = new NavMeshPath();
            NavMeshHit nmh, nmh2;
            // Both ends are snapped to the NavMesh within 3 units; if either fails, no particle is
            // made and i does not advance.
            if (NavMesh.SamplePosition(go.transform.position, out nmh, 3f, NavMesh.AllAreas)
                && NavMesh.SamplePosition(mainPlayer.transform.position, out nmh2, 3f, NavMesh.AllAreas))
            {
                NavMesh.CalculatePath(nmh2.position, nmh.position, NavMesh.AllAreas, path);
                GameObject instance = Instantiate(particle, 
                                                  mainPlayer.transform.position + new Vector3(0,0.6f,0),
                                                  Quaternion.identity) as GameObject;
                instance.GetComponent<NavMeshAgent>().SetPath(path);
                instances[i] = instance;
                ++i;
            }
        }
        NewQuestMarks();
    }
	void Update ()
	{
	    int count = 0;
        if (instances != null)
            foreach (GameObject item in targets)
            {
                if (instances.Length >= count + 1 && item != null && instances[count] != null
                    && instances[count].GetComponent<NavMeshAgent>().hasPath
                    && Vector3.SqrMagnitude(instances[count].transform.position - item.transform.position) < 4)
                {
                    Destroy(instances[count]);
                }
                ++count;
            }
	}
    public void ClearQuestMarks()
    {
        if (instances != null)
            for (int i = 0; i < instances.Length; i++)
            {
                if (instances[i] != null)
                    Destroy(instances[i]);
            }
    }
}
