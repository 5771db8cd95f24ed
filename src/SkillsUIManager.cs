/*
 * Each time the skills screen is enabled, its listeners are replaced. Back returns to the screen
 * named by UIManager._skillsParent, either HeadQuarters or GameMenu. Every skill button opens the
 * same SkillPopup, and CloseButton hides it.
 */
using UnityEngine;

public class SkillsUIManager : MonoBehaviour
{
	public UnityEngine.UI.Button back;
	public UnityEngine.UI.Button[] skillButtons;
	public UnityEngine.GameObject SkillPopup;
	public UnityEngine.UI.Button CloseButton;

	void OnEnable ()
	{
		back.onClick.RemoveAllListeners();
		
		back.onClick.AddListener(() =>
		{
			switch (UIManager._skillsParent) {
				case UIManager.SkillsParent.HeadQuarters:
					UIManager.instance.ChangeScr(gameObject, UIManager.instance.HeadQuarters, false);
					break;
				case UIManager.SkillsParent.GameMenu:
					UIManager.instance.ChangeScr(gameObject, UIManager.instance.GameMenu, false);
					break;
			}
		});
		
		CloseButton.onClick.RemoveAllListeners();
		foreach (UnityEngine.UI.Button b in skillButtons) 
		{
			b.onClick.RemoveAllListeners();
		}
		foreach (UnityEngine.UI.Button b in skillButtons) 
		{
			// All skill buttons share this one handler, so the popup cannot tell which skill was
			// clicked.
			b.onClick.AddListener(()=>
			{
				SkillPopup.SetActive(true);
			});
		}
		CloseButton.onClick.AddListener(()=>
		{
			SkillPopup.SetActive(false);
		});
	}
}
