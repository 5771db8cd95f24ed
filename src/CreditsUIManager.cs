/*
 * Returns from the credits screen to options when back is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsUIManager : MonoBehaviour {

		public Button back;

		private void OnEnable () {
				back.onClick.RemoveAllListeners ();

				back.onClick.AddListener (() => {
						UIManager.instance.ChangeScr (this.gameObject, UIManager.instance.options);
				});
		}
}
