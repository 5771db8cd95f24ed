/*
 * Places a mine on the tile under this object when its observable fires, and removes the pointer
 * that Daily2Mine placed on the same object.
 */
using UnityEngine;

public class Daily2MinePlanting : MonoBehaviour, IEventListener
{
    public GameObject minePrefab;
    public GameObject Observable;

    // Use this for initialization
    void Start()
    {
        // Uses the observable on the assigned Observable object first and falls back to one on
        // this object; if neither exists, the fallback call throws.
        if(Observable != null)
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
        Destroy(GetComponent<Daily2Mine>().circlePointerInstance);

        Tile tileToPutEffect = MapManager.instance.Vector3ToTile(transform.position);
        Instantiate(minePrefab, tileToPutEffect.transform.position, Quaternion.identity);
    }
}
