/*
 * Records each Player's starting tile index on Start. The reset button destroys the main player
 * and every object tagged "Enemy" at once, then hides the UI object two levels above this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Reset : MonoBehaviour {
    Dictionary<Player, Vector2> playerPos = new Dictionary<Player, Vector2>();
    // Use this for initialization
    void Start () {
        foreach (Player player in Player.FindObjectsOfType<Player>())
        {
            playerPos.Add(player, player.onTile.indexList);
        }
    }

    public void ResetButton()
    {
        DestroyImmediate(TurnManager.instance.GetMainPlayer());
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            DestroyImmediate(enemy);
        }
        this.gameObject.transform.parent.parent.gameObject.SetActive(false);
    }

    
}
