/*
 * Activates every object in GameObjects when an observable event fires. Start registers with the
 * IEventObservable on Observable when one is assigned and found, otherwise with the one on this
 * same object.
 */
using System.Collections.Generic;

using UnityEngine;

public class DialogActivateGameObject : MonoBehaviour, IEventListener
{
    public GameObject Observable;
    public List<GameObject> GameObjects;

    void Start()
    {
        if (Observable != null)
        {
            IEventObservable obj = Observable.GetComponent(typeof(IEventObservable)) as IEventObservable;

            if (obj != null)
            {
                obj.AddObserver(this);
                return;
            }
        }

        (GetComponent(typeof(IEventObservable)) as IEventObservable).AddObserver(this);
    }

    public void OnEvent()
    {
        foreach(GameObject go in GameObjects)
        {
            go.SetActive(true);
        }
    }
}
