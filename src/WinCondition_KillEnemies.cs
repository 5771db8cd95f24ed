/*
 * Wins the level once every enemy listed by name is gone: names are resolved to objects at start,
 * and each frame checks whether any is still present.
 */
using UnityEngine;
using System.Collections.Generic;

public class WinCondition_KillEnemies : MonoBehaviour {
    
    public List<string> Enemies;

    public List<GameObject> enemiesGO = new List<GameObject>();

	// Use this for initialization
	void Start () {
        foreach(var e in Enemies)
        {
            enemiesGO.Add(GameObject.Find(e)); 
        }
	}
	
	// Update is called once per frame
	void Update () {
        foreach (var e in enemiesGO)
        {
            if (e!= null)
                return; 
        }

        GameManager.instance.Win();
        // Disabling stops Update, so Win is called once.
        enabled = false;
	}
}
