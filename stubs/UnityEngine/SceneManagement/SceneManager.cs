// Stand-in for Unity's UnityEngine.SceneManagement (the engine is not available here): scenes are built by what the host registered.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;
        readonly int index;

        internal Scene(string name, int buildIndex) { sceneName = name; index = buildIndex; }

        public string name { get { return sceneName ?? ""; } }
        public int buildIndex { get { return index; } }
        public bool IsValid() { return sceneName != null; }

        /// <summary>
        /// Returns every live root not marked as kept across loads, whatever scene this value
        /// names, while Unity returns only this scene's roots.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var g in Engine.roots) if (!g.destroyed && !g.dontDestroy) l.Add(g);
            return l.ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.active; }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.QueueLoad(sceneName, -1, mode == LoadSceneMode.Additive, false); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Engine.QueueLoad(null, sceneBuildIndex, mode == LoadSceneMode.Additive, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.QueueLoad(sceneName, -1, mode == LoadSceneMode.Additive, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.QueueLoad(null, sceneBuildIndex, mode == LoadSceneMode.Additive, true); }
    }
}
