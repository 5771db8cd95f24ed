/*
 * Runs the start-up scene. It plays the intro movie when a restart asked for it or the
 * TutorialPlayGame preference is still 0, and otherwise goes straight to loading scene 1. Scene
 * loading runs asynchronously while a sprite animation found in the scene cycles as a loading
 * indicator. RestartGame tears down the running game's objects and reloads scene 0. LoadIntro does
 * the same but first sets a static flag so the next start shows the movie.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
public class intro : MonoBehaviour
{
    public GameObject loadingScreen;
    AsyncOperation async;
    /// <summary>
    /// Static, so it survives the scene reload that RestartGame triggers.
    /// </summary>
    static bool isGame = false;
    private UISpritesAnimation spriteAnimation;

    void Start()
    {
        spriteAnimation = FindObjectOfType<UISpritesAnimation>();
        if (isGame || (PlayerPrefs.GetInt("TutorialPlayGame", 0) == 0))
        {
            Log.Write("Video Start----------------------------------------------------------");
            StartCoroutine(PlayVideoCoroutine());
        }
        else
        {
            Log.Write("Video showed---------------------------------------------------------");
            Log.Write("Video Load Next Level");
            StartCoroutine(LoadScene(1));
        }
    }

    private IEnumerator PlayVideoCoroutine()
    {
        if (loadingScreen != null)
        {
            loadingScreen.SetActive(false);
        }
        Log.Write("Video play");
        FullScreenMovieControlMode playMode = FullScreenMovieControlMode.Hidden;
        playMode = FullScreenMovieControlMode.Minimal;
        // The movie plays with minimal controls on a black background; the loading screen is
        // hidden before it and shown again after it.
        Handheld.PlayFullScreenMovie("intro.mp4", Color.black, playMode);

        yield return new WaitForEndOfFrame();
        if (loadingScreen != null)
        {
            loadingScreen.SetActive(true);
        }

        yield return new WaitForEndOfFrame();
        LoadNext();
    }

    public void LoadNext()
    {
        Log.Write("Video end");
        // Records in preferences that the intro was shown, saved at once.
        PlayerPrefs.SetInt("TutorialIntro", 1);
        PlayerPrefs.Save();
        Log.Write("Video Load Next Level");
        StartCoroutine(LoadScene(1));
    }

    public static void LoadIntro()
    {
        isGame = true;
        RestartGame();
    }

    public static void RestartGame()
    {
        Log.Write("Restart Game");
        MainContextView.ClearInstance();

        // The first pass destroys objects, skipping those with the listed iCloud or iOS native
        // components or a marked name, and also those named with Root or CoroutineWorker.
        // Coroutine workers have their coroutines stopped first.
        GameObject[] objects = GameObject.FindObjectsOfType<GameObject>();
        foreach (GameObject go in objects)
        {
            if (go.GetComponent<iCloudUseExample>() == null && go.GetComponent<iCloudManager>() == null && go.GetComponent<IOSNotificationController>() == null && go.GetComponent<IOSNativeUtility>() == null && !go.name.Contains("prime[31]"))
            {
                if (go.GetComponent<CoroutineWorker>())
                {
                    go.GetComponent<CoroutineWorker>().StopCoroutines();
                }
                if (!go.name.Contains("Root") && !go.name.Contains("CoroutineWorker"))
                {
                    go.SetActive(false);
                    GameObject.Destroy(go);
                }
            }
        }
        GameObject mainRootAll = null;
        // The second pass then destroys the Root and CoroutineWorker objects spared above; the
        // cast skips matches that are not GameObjects, such as components.
        Object[] objectsUnity = GameObject.FindObjectsOfType<Object>();
        foreach (Object obj in objectsUnity)
        {
            if (obj.name.Contains("Root") || obj.name.Contains("CoroutineWorker"))
            {
                mainRootAll = obj as GameObject;

                if (mainRootAll != null)
                {
                    GameObject.Destroy(mainRootAll);
                }
            }
        }

        Log.Write("Restart Game - LoadLevel(0)");
        Application.LoadLevel(0);
    }

    private IEnumerator LoadScene(int indexScene)
    {
        async = SceneManager.LoadSceneAsync(indexScene);

        async.allowSceneActivation = false;
        async.priority = 4;
        // Activation is allowed again straight away, so the new scene activates as soon as it
        // finishes loading.
        async.allowSceneActivation = true;
        if (async != null)
        {
            while (!async.isDone)
            {
                // Shows each sprite for 1/frame seconds, e.g. 0.1 s at frame 10, while progress is
                // below 0.99.
                for (int i = 0; i < spriteAnimation.sprites.Length; i++)
                {
                    if (async.progress < 0.99f)
                    {
                        spriteAnimation.image.sprite = spriteAnimation.sprites[i];
                        yield return new WaitForSeconds(1f / spriteAnimation.frame);
                    }
                }
                yield return null;
            }
        }

    }


}
