/*
 * Holds the object's world rotation at its Start value by writing it back every frame.
 */
using UnityEngine;

public class FreezeRotation : MonoBehaviour {
	private Quaternion startRotation;

	void Start () {
		startRotation = new Quaternion(this.transform.rotation.x, this.transform.rotation.y, this.transform.rotation.z, this.transform.rotation.w);
	}

	void Update () {
		this.transform.rotation = startRotation;
	}
}
