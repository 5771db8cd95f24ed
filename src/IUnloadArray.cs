/*
 * After each level load, calls Unload on every serialized array entry that implements
 * IUnloadMemory, skipping the rest.
 */
using UnityEngine;

public class IUnloadArray : MonoBehaviour
{
    [SerializeField]
    private MonoBehaviour[] array;

    private void OnLevelWasLoaded(int level)
    {
        IUnloadMemory comp = null;
        for (int i = 0; i < array.Length; i++)
        {
            comp = (array[i] as IUnloadMemory);
            if (comp != null)
                comp.Unload();
        }
    }
}
