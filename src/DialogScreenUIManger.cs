/*
 * Enables the parent's GraphicRaycaster while this dialog is active and disables it on hide,
 * unless the loaded scene is StartScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogScreenUIManger : MonoBehaviour {

		private void OnEnable () {
				transform.parent.GetComponent<GraphicRaycaster> ().enabled = true;
		}

		private void OnDisable () {
				if (Application.loadedLevelName != "StartScene") {
						transform.parent.GetComponent<GraphicRaycaster> ().enabled = false;
				}
		}
}
