/*
 * Wins the level when a watched object raises an event. On start it registers as observer of the
 * IEventObservable on Observable, or on its own object when Observable is unset or has none.
 */
using UnityEngine;

public class WinCondition_Dialog : MonoBehaviour, IEventListener{
    public GameObject Observable;

	// Use this for initialization
	void Start () {
		if (Observable != null)
        {
            IEventObservable observableComponent = Observable.GetComponent(typeof(IEventObservable)) as IEventObservable;

            if (observableComponent != null)
            {
                // Returning here keeps it from also registering on its own object.
                observableComponent.AddObserver(this);
                return;
            }
        }
        Component c = GetComponent(typeof(IEventObservable));

        if(c != null)
        {
            IEventObservable observableComponent = c as IEventObservable;

            if (observableComponent != null)
            {
                observableComponent.AddObserver(this);
            }

        }
	}
	
    public void OnEvent()
    {
        GameManager.instance.Win();
    }

}
