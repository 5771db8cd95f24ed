/*
 * Frees unused assets and forces a garbage collection, then loads the scene named in
 * GlobalData.levelName asynchronously, logging total allocated memory before and after cleanup and
 * once loading nears completion.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour {

    AsyncOperation async;
    void Start()
    {
		// Started on GlobalData.instance, so the coroutine is tied to that object's lifetime
		// rather than this component's.
		GlobalData.instance.StartCoroutine (loader ());
	}

    IEnumerator loader()
    {
		Log.Write(Profiler.GetTotalAllocatedMemory().ToString()); 
		yield return new WaitForSeconds(1.0f);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();	
		yield return new WaitForSeconds(2.0f);
		Log.Write(Profiler.GetTotalAllocatedMemory().ToString()); 

        async = Application.LoadLevelAsync(GlobalData.levelName);
        async.allowSceneActivation = false;
        
        async.priority = 4;
        async.allowSceneActivation = true;

        while (async.progress < 0.99f)
        {
            yield return new WaitForSeconds(0.2f);
        }
        Log.Write(Profiler.GetTotalAllocatedMemory().ToString()); 

    }
}
