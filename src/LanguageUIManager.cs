/*
 * Wires the English button to mark a first run, store English with language index 0, save the
 * quality and sound settings and open the login screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageUIManager : MonoBehaviour {

    public Button EngButton;

    void OnEnable()
    {
        EngButton.onClick.RemoveAllListeners();
        EngButton.onClick.AddListener(delegate()
        {
            GlobalData.firsttime = true;
			GlobalData.languageIndex = 0;
            GlobalData.language = "English";
            GlobalData.SaveQualityandSoundSetting();
            UIManager.instance.ChangeScr(gameObject, UIManager.instance.loginMenu);
        });
    }
}
