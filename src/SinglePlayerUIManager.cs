/*
 * Each time the single-player screen is enabled, its listeners are replaced: back returns to the
 * main menu and the first slot button opens the preloader screen.
 */
using UnityEngine;

public class SinglePlayerUIManager : MonoBehaviour
{
	public UnityEngine.UI.Button back;
	public UnityEngine.UI.Button slotOne;

	void OnEnable ()
	{
		back.onClick.RemoveAllListeners();
		slotOne.onClick.RemoveAllListeners();
		
		back.onClick.AddListener(() =>
			{
				UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.mainMenu, false);
			});

		slotOne.onClick.AddListener(() =>
			{
				UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.preloader, false);
			});
	}
}
