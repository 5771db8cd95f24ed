/*
 * Runs the shared UIManager's Start setup when this object starts.
 */
using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;
using Facebook;

public class UIStarter: MonoBehaviour {
	void Start() {
		UIManager.instance.Start ();
	}
}
