/*
 * When the observed event fires, calls AllEarlyCompletion(false) on the actionsManager of
 * TurnManager's current player.
 */
using UnityEngine;

public class DialogStopMovement : MonoBehaviour, IEventListener
{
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

    /// <summary>
    /// Acts on whoever is current at notification time, not on a player chosen at Start.
    /// </summary>
    public void OnEvent()
    {
        TurnManager.instance.GetCurrPlayer().actionsManager.AllEarlyCompletion(false);
    }
}
