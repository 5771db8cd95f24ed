/*
 * Passes one sub-quest through QuestManager when the observed event fires.
 */
using UnityEngine;

public class DialogPassSubQuest : MonoBehaviour, IEventListener {
    public int QuestId;
    public int SubQuestID;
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
        // A zero in either id is treated as not set, so nothing happens; for example, QuestId 3
        // with SubQuestID 0 never passes.
        if (SubQuestID == 0 || QuestId == 0)
            return;

        QuestManager.instance.PassSubQuest(QuestId, SubQuestID);
    }
}
