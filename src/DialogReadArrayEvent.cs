/*
 * Acts as an event source that fires once every dialog in its list has been read by the player.
 * Awake starts a coroutine that first waits until no list entry is null, then polls the
 * PlayerReadThis flags. When all flags are set it notifies, either by opening a Dialog on the same
 * GameObject or by calling each registered listener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogReadArrayEvent : MonoBehaviour, IEventObservable
{
    List<IEventListener> listeners = new List<IEventListener>();

    public List<Dialog> dialogs = new List<Dialog>();

    private void Awake()
    {
        // With an empty list no coroutine starts, so this source never fires.
        if (dialogs.Count > 0)
            StartCoroutine(waitForDialogs());
    }

    IEnumerator waitForDialogs()
    {
        bool nullFound = true;
        while (nullFound)
        {
            // Checks once per frame, and any null entry keeps the whole wait going.
            yield return new WaitForEndOfFrame();

            nullFound = false;
            foreach (var dialog in dialogs)
            {
                if (dialog == null)
                {
                    nullFound = true;
                    break;
                }
            }
        }

        while (true)
        {
            bool allReaded = true;
            foreach (var dialog in dialogs)
            {
                if (!dialog.PlayerReadThis)
                {
                    allReaded = false;
                    break;
                }
            }

            if(allReaded)
            {
                NotifyObservers();
                break;
            }

            // Waits 0.2 s between read checks; after notifying, the loop breaks, so the source
            // fires only once.
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void AddObserver(IEventListener listener)
    {
        if ((!listeners.Contains(listener)))
        {
            listeners.Add(listener);
        }
    }

    public void RemoveObserver(IEventListener listener)
    {
        if (listeners.Contains(listener))
        {
            listeners.Remove(listener);
        }
    }

    public void NotifyObservers()
    {
        // A Dialog on this object takes priority: it is opened and the listeners are not called.
        if(GetComponent<Dialog>() != null)
        {
            GetComponent<Dialog>().OpenDialog();
            return;
        }

        foreach (IEventListener listener in listeners)
        {
            listener.OnEvent();
        }
    }
}
