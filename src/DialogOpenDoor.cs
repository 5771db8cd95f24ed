/*
 * Sets each listed door's status to opened when the observed event fires, and skips the work for a
 * null or empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogOpenDoor : MonoBehaviour, IEventListener
{
    public List<DoorBehaviour> doorsToOpen;
    public GameObject Observable;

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

    public void OnEvent()
    {
        if (doorsToOpen == null) return;
        if (doorsToOpen.Count == 0) return;

        foreach(var door in doorsToOpen)
        {
            // No Close or Open coroutine is started here; only the status changes.
            door.ChangeStatus(DoorStatus.opened);
        }
    }
}
