/*
 * Manages one room's fog of war and who is inside it. Every room registers in a shared static
 * array that maps world points to rooms through the bounds of each room's child "FoW" renderer. A
 * coroutine re-checks the occupants every 0.7 s, hands players that left to the room they are now
 * in, and decides whether the fog should show. Changing showFoW restarts a fade coroutine that
 * toggles renderers, enables enemies queued as hidden and, on the first reveal, notifies the
 * room's listeners. The main player's entry and exit are reported as analytics progression events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class GameRoom : MonoBehaviour, IEventObservable
{
    [SerializeField]
    private string roomName;

    /// <summary>
    /// Shared by all rooms; each Awake overwrites it with every GameRoom found, and any room's
    /// OnDestroy sets it to null, after which GetRoomForPoint returns null.
    /// </summary>
    private static GameRoom[] GameRooms;

    public GameObject FOW_go; // Fog of war GameObject

    /// <summary>
    /// Built from the scene name set in Awake; for example, level "Level1" and room "Hall" give
    /// "Level1 / Hall".
    /// </summary>
    public string GetGlobalRoomName { get { return levelName + " / " + roomName; } }

    public string GetRoomName
    {
        get
        {
            return roomName;
        }
    }

    /// <summary>
    /// Unscaled time at which the main player last entered this room; it is -1 until the first
    /// entry.
    /// </summary>
    public float timeStartProgressionEvent { get; private set; }

    [SerializeField]
    private string levelName;

    /// <summary>
    /// Set on the first reveal so NotifyObservers runs only once for this room.
    /// </summary>
    private bool firstEnter;
    [SerializeField]
    private bool _showFoW;
    public bool EnadleGameRoomFOW = true;
    /// <summary>
    /// Only a real change restarts the fade; StopCoroutine by string name stops the previous
    /// UpdateFoG run started by name, so two fades never write to the material at once.
    /// </summary>
    public bool showFoW
    {
        get { return _showFoW; }
        set {
                if (_showFoW != value)
                {
                    _showFoW = value;
                    if (EnadleGameRoomFOW)
                    {
                        this.StopCoroutine("UpdateFoG");
                        this.StartCoroutine("UpdateFoG");
                    }
                }
            }
    }

    List<IEventListener> listeners = new List<IEventListener>();

    /// <summary>
    /// Enemies held back until the fog clears; UpdateFoG then activates them and empties the list.
    /// </summary>
    private List<AIPlayer> disablesEnemies = new List<AIPlayer>();
    /// <summary>
    /// Prop renderers collected in Awake for props whose position lies inside this room's FoW
    /// bounds.
    /// </summary>
    private List<MeshRenderer> propsRenderers = new List<MeshRenderer>();
    [SerializeField]
    private List<GameObject> activeObjectsInRoom = new List<GameObject>();
    /// <summary>
    /// Holds the Player components of activeObjectsInRoom; both lists change together in AddToList
    /// and RemoveFromList.
    /// </summary>
    public List<Player> activePlayersInRoom = new List<Player>();

    /// <summary>
    /// Does nothing when fog handling is off or the object is already listed, so repeated calls are
    /// harmless.
    /// </summary>
    public void AddToList(GameObject go)
    {
        if (go == null)
            return;

        if (EnadleGameRoomFOW)
        {
            if (!activeObjectsInRoom.Contains(go))
            {
                Player player = go.GetComponent<Player>();
                activeObjectsInRoom.Add(go);
                if (player != null)
                {
                    activePlayersInRoom.Add(player);

                    // The enemy panel is told only outside networked play.
                    if (player.tag == "Enemy" && NetworkingDataCacheModel.instance != null && !NetworkingDataCacheModel.instance.isNetworking)
                    {
                        MainContextView.DispatchStrangeEvent(EventGlobal.E_AddEnemyToList_EnemyPanel, player);
                    }

                    //log Analitycs ProgressionEvent start
                    if (player.gameObject == TurnManager.instance.GetMainPlayer())
                    {
                        // The main player is removed from its previous room first, so that room
                        // reports its end event before this one starts.
                        if (player.room != null && player.room != this)
                        {
                            player.room.RemoveFromList(player.gameObject);
                        }

                        timeStartProgressionEvent = Time.unscaledTime;

                        Dictionary<string, string> eventValues = new Dictionary<string, string>();
                        eventValues.Add("LocationName", this.GetGlobalRoomName);
                        AnalyticManager.ReportEvent("StartProgressionEvent", eventValues);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors AddToList; TimeSpent is unscaled seconds since the matching start, so entering at
    /// 12.0 and leaving at 40.5 gives "28.5".
    /// </summary>
    public void RemoveFromList(GameObject go)
    {
        if (go == null)
            return;

        if (EnadleGameRoomFOW)
        {
            if (activeObjectsInRoom.Contains(go))
            {
                Player player = go.GetComponent<Player>();
                if (player != null)
                {

                    if (player.tag == "Enemy" && NetworkingDataCacheModel.instance != null && !NetworkingDataCacheModel.instance.isNetworking)
                    {
                        MainContextView.DispatchStrangeEvent(EventGlobal.E_RemoveEnemyToList_EnemyPanel, player);
                    }

                    //log Analitycs ProgressionEvent end
                    if (player.gameObject == TurnManager.instance.GetMainPlayer())
                    {
                        Dictionary<string, string> eventValues = new Dictionary<string, string>();
                        eventValues.Add("LocationName", this.GetGlobalRoomName);
                        eventValues.Add("SuccessfulCompletion", "True");
                        eventValues.Add("TimeSpent", (Time.unscaledTime - this.timeStartProgressionEvent).ToString());
                        AnalyticManager.ReportEvent("EndProgressionEvent", eventValues);
                    }

                    activePlayersInRoom.Remove(player);
                }
                activeObjectsInRoom.Remove(go);
            }
        }
    }

    /// <summary>
    /// First returns the first room, in array order, whose FoW renderer bounds contain the point;
    /// otherwise falls back to the room whose transform is nearest, comparing squared distances.
    /// For example, a point outside all bounds with rooms at squared distances 9 and 4 returns the
    /// second room.
    /// </summary>
    public static GameRoom GetRoomForPoint(Vector3 point)
    {
        if (GameRooms == null)
            return null;

        GameObject tempFow = null;
        Renderer temprend = null;

        foreach (GameRoom room in GameRooms)
        {
            if (room != null)
            {
                tempFow = room.FOW_go;
                if (tempFow != null)
                {
                    temprend = tempFow.GetComponent<Renderer>();
                    if (temprend != null)
                    {
                        if (temprend.bounds.Contains(point))
                        {
                            return room;
                        }
                    }
                }
            }
        }

        float minDist = float.PositiveInfinity;
        GameRoom returnValue = null;
        float currDist = 0;
        for (int i = 0; i < GameRooms.Length; i++)
        {
            if (GameRooms[i] != null)
            {
                currDist = (GameRooms[i].transform.position - point).sqrMagnitude;
                if (currDist < minDist)
                {
                    returnValue = GameRooms[i];
                    minDist = currDist;
                }
            }
        }

        return returnValue;

    }

    /// <summary>
    /// Uses the axis-aligned world bounds of the FoW renderer, so a room is tested by its enclosing
    /// box; room and its FOW_go must be non-null.
    /// </summary>
    public static bool IsPointInRoom(GameRoom room, Vector3 point)
    {
        return room.FOW_go.GetComponent<Renderer>().bounds.Contains(point);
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

    /// <summary>
    /// HideFoW calls this on the room's first reveal, and listeners run in registration order.
    /// </summary>
    public void NotifyObservers()
    {
        for (int i = 0; i < listeners.Count; i++)
        {
            listeners[i].OnEvent();
        }
    }

    /// <summary>
    /// The loop stops if EnadleGameRoomFOW becomes false between ticks.
    /// </summary>
    private IEnumerator FoWUpdate()
    {
        while (EnadleGameRoomFOW)
        {
            yield return new WaitForSeconds(0.7f);

            // Fog stays on unless some occupant below clears it; both loops walk copies because
            // RemoveFromList and the null cleanup change the lists while iterating.
            bool _showFow = true;
            // *** Update Player List ***
            foreach (Player pl in activePlayersInRoom.ToArray())
            {
                if (pl == null)
                {
                    activePlayersInRoom.Remove(pl);
                    continue;
                }
                if (!IsPointInRoom(this, pl.gameObject.transform.position))  /* *** check if player moved out of room *** */
                {
                    GameRoom _room = GameRoom.GetRoomForPoint(pl.gameObject.transform.position);
                    // A player outside this room's bounds is moved only when another room is found
                    // for its position; otherwise it stays listed here.
                    if (_room != null && _room != this) // if player not in room
                    {
                        _room.AddToList(pl.gameObject);
                        RemoveFromList(pl.gameObject); 
                    }
                }
            }

            // *** check if show or not FoW ***
            foreach (GameObject go in activeObjectsInRoom.ToArray()) 
            {
                if (go == null)
                {
                    activeObjectsInRoom.Remove(go);
                    continue;
                }

                // Any door among the room's objects keeps the fog off.
                DoorBehaviour door = go.GetComponent<DoorBehaviour>();
                if (door != null)
                {
                    _showFow = false; // Show FoW
                    break;
                }

                // The player, or a UserPlayer tagged as an enemy, reveals the room unless it has
                // an AI with no target; any other occupant reveals it only while its AI has a
                // target.
                Player plInRoom = go.GetComponent<Player>();
                if (plInRoom != null)
                {
                    // if player or AI
                    if (plInRoom.tag == "Player" || (plInRoom is UserPlayer && plInRoom.tag == "Enemy"))
                    {
                        // check if we have target
                        if (plInRoom.thisAI != null && plInRoom.thisAI.target == null)
                        {
                            continue;
                        }
                        _showFow = false; // Show FoW
                        break;
                    }
                    else // AI is attacking
                    {
                        if (plInRoom.thisAI != null && plInRoom.thisAI.target != null)
                        {
                            _showFow = false; // Show FoW
                            break;
                        }
                    }
                }
            }

            // Assigning through the property restarts the fade only when the value changed.
            this.showFoW = _showFow;
        }
    }

    void Awake()
    {
        timeStartProgressionEvent = -1f; // starts AFTER 1st trigger
        levelName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        if (EnadleGameRoomFOW)
        {
            // Every room's Awake repeats this scene-wide search and overwrites the shared array.
            GameRooms = UnityEngine.Object.FindObjectsOfType<GameRoom>() as GameRoom[];
            // Requires a direct child named "FoW"; its renderer defines the room's bounds and
            // carries the fog material.
            FOW_go = transform.FindChild("FoW").gameObject;

            // Props are assigned to the room only here, by their position at Awake.
            GameObject[] props = GameObject.FindGameObjectsWithTag("Props");
            foreach (var go in props)
            {
                if (IsPointInRoom(this, go.transform.position))
                {
                    propsRenderers.AddRange(go.GetComponentsInChildren<MeshRenderer>());
                }
            }

            this.StartCoroutine(FoWUpdate());
        }
    }

    void OnDestroy()
    {
        GameRooms = null;
    }

    /// <summary>
    /// Queues an AI to appear when the fog clears and deactivates it now if it is active;
    /// duplicates are not checked.
    /// </summary>
    public void AddHidenEnemy(AIPlayer _ai)
    {
        if (_ai == null)
            return;

        disablesEnemies.Add(_ai);

        if (_ai.gameObject.activeSelf)
            _ai.gameObject.SetActive(false);
    }

    /// <summary>
    /// A room counts as active when its fog is not shown.
    /// </summary>
    public bool GetIsActive()
    {
        return !showFoW;
    }

    /// <summary>
    /// Reveals the room's contents: prop renderers and, for listed objects whose position resolves
    /// to this room, their child renderers and player HP canvases.
    /// </summary>
    void HideFoW()
    {
        if (!EnadleGameRoomFOW) return;

        foreach (var renderer in propsRenderers)
        {
            renderer.enabled = true;
        }

        foreach (var go in activeObjectsInRoom)
        {
            if (go == null)
                continue;

            if (GameRoom.GetRoomForPoint(go.transform.position) == this)
            {
                Renderer[] rendererList = go.GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer in rendererList)
                {
                    renderer.enabled = true;

                }
                if (go.GetComponent<Player>() != null)
                {
                    // Disabled turrets keep their HP canvas hidden.
                    if (go.GetComponent<AIPlayer_Enemy_turret>() != null
                    && go.GetComponent<AIPlayer_Enemy_turret>().disabled)
                        continue;

                    go.GetComponent<Player>().HP_Canvas.SetActive(true);
                }
            }
        }

        if (!firstEnter)
        {
            firstEnter = true;
            this.NotifyObservers();
        }
    }

    /// <summary>
    /// Reverse of HideFoW: turns the fog object on and hides renderers and HP canvases of objects
    /// that resolve to this room.
    /// </summary>
    void ShowFoW()
    {
        if (!EnadleGameRoomFOW) return;

        FOW_go.SetActive(true);
        foreach (var renderer in propsRenderers.ToArray())
        {
            renderer.enabled = false;
        }
        foreach (var go in activeObjectsInRoom.ToArray())  
        {
            if (go == null)
                continue;

            if (GameRoom.GetRoomForPoint(go.transform.position) == this)
            {
                Renderer[] rendererList = go.GetComponentsInChildren<Renderer>();
                foreach (Renderer renderer in rendererList)
                {
                    renderer.enabled = false;
                }
                if (go.GetComponent<Player>() != null)
                {
                    go.GetComponent<Player>().HP_Canvas.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Out-of-range indexes are ignored, and a null entry is removed without activating anything.
    /// </summary>
    void EnableDisabledEnemy(int _index)
    {
        if (disablesEnemies.Count > _index)
        {
            if (disablesEnemies[_index] == null)
            {
                disablesEnemies.RemoveAt(_index);
                return;
            }

           
            disablesEnemies[_index].gameObject.SetActive(true);
            // The enemy is aimed at the current player and added to the turn order before its
            // animation factors are refreshed.
            disablesEnemies[_index].GetComponent<AIPlayer>().AddTarget(TurnManager.instance.GetCurrPlayer());
            TurnManager.instance.AddPlayer( disablesEnemies[_index].GetComponent<Player>() );
            disablesEnemies[_index].GetComponent<Player>().UpdateAnimationFactors();
            
        }
    }

    // Update FoG
    IEnumerator UpdateFoG()
    {
        if (!EnadleGameRoomFOW) yield break;

        FOW_go.SetActive(true);

        // Fog alpha is 127 of 255 when shown and 0 when hidden.
        Color32 targetAlpha = new Color32(0, 0, 0, 0);
        if (showFoW)
            targetAlpha.a = 127;
        else
            targetAlpha.a = 0;

        Material mat = FOW_go.GetComponent<Renderer>().material;
        Color32 startAlpha = (Color32)mat.GetColor("_Color");

        // Already at the target alpha, so no fade and no renderer change happen.
        if (startAlpha.a == targetAlpha.a)
            yield break;

        // Contents are revealed before the fade-out starts, so they show through the fading fog.
        if (targetAlpha.a == 0)
            HideFoW();

        float t = 0;
        // t grows by twice the frame time, so the fade lasts about half a second, roughly 30
        // frames at 60 fps.
        while (t <= 1)
        {
            Color32 currAlpha = Color32.Lerp(startAlpha, targetAlpha, t);

            mat.SetColor("_Color", new Color32(7, 7, 7, currAlpha.a));
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime * 2;
        }

        // Writes the exact target, since the last loop step can stop short of t equal to 1.
        mat.SetColor("_Color", new Color32(7, 7, 7, targetAlpha.a));

        if (targetAlpha.a != 0)
        {
            FOW_go.SetActive(true);
            ShowFoW();
        }
        else
        {
            // Fully cleared fog turns the fog object off and releases the queued hidden enemies.
            FOW_go.SetActive(false);
            if (disablesEnemies != null)
            {
                // Reveal entries are cleared once activated, so a later clear does not activate
                // and register them again.
                for (int i = 0; i < disablesEnemies.Count; i++)
                {
                    EnableDisabledEnemy(i);
                }
                disablesEnemies.Clear();
            }
        }
    }

    /// <summary>
    /// Searches every turret in the scene, not only this room, and enables the disabled ones that
    /// lack disabledWasCalled.
    /// </summary>
    public void CheckForDisabledTurrets() 
    {
        var turrets = GameObject.FindObjectsOfType<AIPlayer_Enemy_turret>();
        foreach (var turret in turrets)
        {
            if (turret.disabledWasCalled)
                continue;
            if (turret.disabled)
                turret.Enable();
        }
    }
}
