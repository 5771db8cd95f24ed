/*
 * Deactivates every GameObject in GameObjects when the observed IEventObservable notifies, using
 * the same Observable-then-self lookup as the other dialog listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogDeActivateGameObject : MonoBehaviour, IEventListener
{
    public GameObject Observable;
    public List<GameObject> GameObjects;

    private void Start()
    {
        if (Observable != null)
        {
            IEventObservable observable = Observable.GetComponent(typeof(IEventObservable)) as IEventObservable;
            if (observable != null)
            {
                observable.AddObserver(this);
                return;
            }
        }
        (GetComponent(typeof(IEventObservable)) as IEventObservable).AddObserver(this);
    }

    /// <summary>
    /// Runs on every notification, so repeated events only deactivate the same objects again.
    /// </summary>
    public void OnEvent()
    {
        foreach (var go in GameObjects)
        {
            go.SetActive(false);
        }
    }
}
