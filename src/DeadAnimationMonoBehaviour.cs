/*
 * Passes the DeadeAnimation call from this child object on to the Player on its root.
 */
using UnityEngine;

public class DeadAnimationMonoBehaviour : MonoBehaviour {
	
	Player player;

	void Awake () {
		player = transform.root.GetComponent<Player>();
	}
	
	void DeadeAnimation ()
	{
		player.DeadeAnimation();
	}
}
