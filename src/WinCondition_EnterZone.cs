/*
 * Trigger zone that wins the level the first time the main player's object enters it.
 */
using UnityEngine;

public class WinCondition_EnterZone : MonoBehaviour {
    private bool entered;

	// Use this for initialization
	void Awake () {
        entered = false;
	}
	
	void OnTriggerEnter(Collider col) {
        // The flag keeps Win from being called twice.
        if (entered) return;

        if (col.gameObject == TurnManager.instance.GetMainPlayer())
        {
            GameManager.instance.Win();
            entered = true;
        }
	}
}
