/*
 * Fires a one-shot area event when players reach this trigger volume, under one of three modes.
 * OnTriggerEnter handles the single-player modes directly, while BothPlayers only collects tagged
 * players there and leaves the check to OnTriggerStay. Once a mode's condition holds,
 * NotifyObservers runs and the entered flag stops both trigger paths from notifying again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColliderAreaEvent : MonoBehaviour, IEventObservable
{
    public enum Mode { MainPlayer, AnyPlayer, BothPlayers }

    public Mode mode = Mode.MainPlayer;

    private List<IEventListener> listeners = new List<IEventListener>();
    /// <summary>
    /// Set after the first notification from a trigger and never cleared afterwards, so the
    /// triggers notify at most once.
    /// </summary>
    private bool entered;

    private List<GameObject> playersList = new List<GameObject>();

    private void Awake()
    {
        entered = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (entered)
            return;

        // The HUD event is dispatched on every entry before the mode check, even when the entering
        // collider does not satisfy the mode.
        Log.Write("=========================================SHOW HUD=========================");
        MainContextView.DispatchStrangeEvent(EventGlobal.E_UIShowHud);

        switch(mode)
        {
            case Mode.MainPlayer:
                {
                    if (col.gameObject == TurnManager.instance.GetMainPlayer())
                    {
                        NotifyObservers();
                        entered = true;
                    }
                    break;
                }
            case Mode.AnyPlayer:
                {
                    if (col.gameObject.GetComponent<UserPlayer>() != null)
                    {
                        NotifyObservers();
                        entered = true;
                    }
                    break;
                }
            case Mode.BothPlayers:
                {
                    // Snapshot of every object tagged Player at entry time; OnTriggerStay checks
                    // positions against this list, not against the collider that entered.
                    playersList = new List<GameObject>(GameObject.FindGameObjectsWithTag("Player"));
                    break;
                }
            default:
                break;
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (this.mode != Mode.BothPlayers)
            return;

        if (entered)
            return;

        if (playersList.Count == 0)
            return;

        bool keep = false;
        bool other = false;

        playersList.RemoveAll(o => o == null);
        
        foreach(GameObject player in playersList)
        {
            if(player == null)
            {
                other = true;
                continue;
            }

            Bounds b = GetComponent<Collider>().bounds;
            // The test point takes the player's x and z but this object's own y, so a player's
            // height plays no part in containment.
            if (b.Contains(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z)))
            {
                if (player.GetComponent<UserPlayer>() != null)
                {
                    if (player == TurnManager.instance.GetMainPlayer() )
                        keep = true;
                    else
                        other = true;
                }
            }
        }

        if (keep)
        {
            // Notifies when the main player is inside and either another user player is also
            // inside or the snapshot holds exactly one object, such as a lone main player.
            if (other || playersList.Count == 1)
            {
                NotifyObservers();
                entered = true;
            }
        }
    }

    #region IEventObservable
    public void AddObserver(IEventListener listener) 
    {
        if (!listeners.Contains(listener))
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
        // A Dialog on the same object takes precedence: it is opened and the registered listeners
        // are not called at all.
        if (GetComponent<Dialog>() != null)
        {
            GetComponent<Dialog>().OpenDialog();
            return;
        }

        foreach (IEventListener listener in listeners)
        {
            listener.OnEvent();
        }
    }
    #endregion
}
