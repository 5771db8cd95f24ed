/*
 * Runs the daily-mission screen. Enabling it sets the game mode to PVE. Back returns to the game
 * menu, and either accept button opens Headquarters and records DaylyMission as its parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class DaylyMissionUIManager : MonoBehaviour {

		public Button back;
		public Button accept1, accept2;

		private void OnEnable () {
				// Handlers are cleared before being added so repeated enables don't stack
				// duplicates.
				back.onClick.RemoveAllListeners ();
				accept1.onClick.RemoveAllListeners ();
				accept2.onClick.RemoveAllListeners ();

				GlobalData.gameMode = GameMode.PVE;

				back.onClick.AddListener (() => {
						UIManager.instance.ChangeScr (this.gameObject, UIManager.instance.GameMenu);
				});

				accept1.onClick.AddListener (() => {
						UIManager.instance.ChangeScr (this.gameObject, UIManager.instance.HeadQuarters);
						UIManager._headQuartersParent = UIManager.HeadQuartersParent.DaylyMission;
				});

				accept2.onClick.AddListener (() => {
						UIManager.instance.ChangeScr (this.gameObject, UIManager.instance.HeadQuarters);
						UIManager._headQuartersParent = UIManager.HeadQuartersParent.DaylyMission;
				});
		}
}
