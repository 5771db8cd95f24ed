/*
 * Turns several blocking flags into GameManager.blockControl every frame; other code sets the
 * flags and this single instance works out the result.
 */
using UnityEngine;

public class ControlBlocker : MonoBehaviour {
    public static ControlBlocker instance;

    public bool tutorialBlock, flowerAnimation, enemyTurn, action, rearm, pvpEnemyTurn, dialogOpen;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Removes only this extra component and keeps the first instance.
            Destroy(this);
        }

    }
	
	// Update is called once per frame
	void Update () 
    {
        if (NetworkingDataCacheModel.instance != null &&
            NetworkingDataCacheModel.instance.isNetworking == true)
        {
            enemyTurn = false;
        }

        // flowerAnimation and pvpEnemyTurn are not read here; a lost or won game also blocks
        // control, and in networked play enemyTurn never does.
        if (tutorialBlock ||
           enemyTurn ||
           action ||
           rearm ||
           dialogOpen ||
           (GameManager.instance != null && (GameManager.instance.loose || GameManager.instance.wined)))
        {

            GameManager.blockControl = true;
        }
        else
        {
            GameManager.blockControl = false;
        }
	}
}
