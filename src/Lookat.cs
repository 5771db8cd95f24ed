using UnityEngine;

public class Lookat : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Runs each frame so the object keeps facing the camera as it moves; needs a camera tagged
		// as main.
		gameObject.transform.LookAt(Camera.main.gameObject.transform);
	}
}
