/*
 * On the observed event, closes each listed door and marks it broken; a null or empty list does
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogBlockDoors : MonoBehaviour, IEventListener
{
    public List<DoorBehaviour> doorsToClose;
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
        if (doorsToClose == null) return;
        if (doorsToClose.Count == 0) return;

        foreach (var door in doorsToClose)
        {
            // Close runs as a coroutine on this component, and ChangeStatus is applied right away
            // without waiting for that coroutine.
            StartCoroutine(door.Close());
            door.ChangeStatus(DoorStatus.broken);
        }
    }
}
