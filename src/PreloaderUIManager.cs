/*
 * Runs the loading screen. It schedules an async load of the level's comics prefab and hides the
 * customization objects. It waits until UIManager holds the comics prefab, even in PVE mode. Story
 * mode then shows the comics, and PVE loads the level scene in the background while driving the
 * slider.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine.UI;

public class PreloaderUIManager : MonoBehaviour {


    public Scrollbar slider;


    void OnEnable()
    {
        Invoke("LoadCommicsprefab", 0.1f);
        StartCoroutine(OnEnableCor());
    }
    IEnumerator OnEnableCor()
    {
        Castomization_UI_Bridge.instance.direction.SetActive(false);
        Castomization_UI_Bridge.instance.turnTable.SetActive(false);
        Castomization_UI_Bridge.instance.cameraCustomization.Active = false;
        UIManager.instance.StartScr(UIManager.instance.PreloadPanel, false);
        while(UIManager.instance.comicsPrefab == null)
        {
            yield return null;
        }
        switch (GlobalData.gameMode)
        {
            case GameMode.Story:
                UIManager.instance.ChangeScr(this.gameObject, UIManager.instance.Comics, false);
                // Moves the preload panel to last sibling so it draws on top of the comics screen.
                UIManager.instance.PreloadPanel.transform.SetAsLastSibling();
                break;
            case GameMode.PVE:
                StartCoroutine(PVELoad());
                break;
        }

        UIManager.instance.BaseScreen.SetActive(false);
        UIManager.instance.BorderScreen.SetActive(false);

        yield return null;
    }
    void LoadCommicsprefab()
    {
        UIManager.instance.LoadPrefabAsync(GlobalData.levelName + "Comics", slider);
    }

    public IEnumerator PVELoad()
    {
        AsyncOperation async;

        async = Application.LoadLevelAsync(GlobalData.levelName);
        async.allowSceneActivation = false;
        async.priority = 0;
        // With allowSceneActivation false, Unity holds progress near 0.9. The loop therefore exits
        // once progress passes 0.87, and activation is then allowed.
        while (async.progress <= 0.87f)
        {
            slider.value = async.progress;
            yield return null;
        }

        async.allowSceneActivation = true;
    }
}
