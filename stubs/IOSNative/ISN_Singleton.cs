// Stand-in for Stan's Assets iOS Native ISN_Singleton<T>: the one component of type T, found in the scene or made on a new object.
using UnityEngine;

public abstract class ISN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<T>();
            if (instance == null)
            {
                var go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                instance = (T)go.AddComponent(typeof(T));
            }
            return instance;
        }
    }
}
