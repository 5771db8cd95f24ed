/*
 * Drives a networked PvP level on the client. The mediator calls LoadView to switch networking on
 * and InitLevel to send the character build and hide single-player panels. It calls StartFrom when
 * the scene-start event arrives, which begins a five-second countdown. Every frame Update re-tags
 * each unit as local or remote, keeps the turn text and user bar in step with TurnManager, polls
 * the server every half second and replays queued server events. It also declares a win after ten
 * seconds with at most one player left. RemoveView switches networking off.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Linq;
using SimpleJSON;
public class PVPLevelView : BaseView
{
    [Inject]
    public CharacterBuildModel characterBuildModel { get; private set; }

    [Inject]
    public ITurnManager turnManager { get; private set; }

    [Inject]
    public MapManager mapManager { get; private set; }

    /// <summary>
    /// Countdown clock for the match start; any value not above zero means not started. StartFrom
    /// sets it to 0.1 and Update adds frame time to it from then on.
    /// </summary>
    private float StartTimer = -1;
    /// <summary>
    /// Индикатор что идет загрузка уровня
    /// </summary>
    public GameObject bloack;

    /// <summary>
    /// Found by name in InitLevel; null until then, and null if the scene has no object with that
    /// name.
    /// </summary>
    private GameObject FlowerPanel;
    private GameObject PvPTurnText;
    /// <summary>
    /// True until the first InitLevel call. It guards the one-time send of the character build, and
    /// once false it lets Update replay queued server events.
    /// </summary>
    private bool isInitLetel = true;

    /// <summary>
    /// Seconds since the last E_WWWUpdateGame poll; starting at 1 puts it already past 0.5, so the
    /// first networked frame polls at once.
    /// </summary>
    private float timeOld = 1;
    public void LoadView()
    {
        // Marks the shared network cache as active; Update polls the server only while this flag
        // is set.
        if (networkCache != null) networkCache.isNetworking = true;
    }
    public void InitLevel()
    {
        // Only the first call sends the character build; later calls only hide panels again and
        // refresh the cached references.
        if (isInitLetel)
        {
            isInitLetel = false;
            // The serialized CharacterBuildModel is wrapped under a data key and sent as an
            // E_InitToScene event tagged with this client's player number.
            JSONClass node = new JSONClass();
            node.Add("data", JSONNode.SerializeObjectToJSONNode(characterBuildModel));
            networkCache.DispatchEventToServer(new NetworkingEventJsonModel(networkCache.PlayerNumber, EventJsonWWW.E_InitToScene, node));
        }

        // Each single-player panel is hidden if it exists in the scene, and skipped if it does
        // not.
        GameObject Objquest = GameObject.Find("QuestPanel");
        if (Objquest != null)
        {
            Objquest.SetActive(false);
        }
        GameObject HelperBarObj = GameObject.Find("HelperBar");
        if (HelperBarObj != null)
        {
            HelperBarObj.SetActive(false);
        }
        GameObject EnemyList = GameObject.Find("EnemyList");
        if (EnemyList != null)
        {
            EnemyList.SetActive(false);
        }
        GameObject Paralelworld = GameObject.Find("Paralelworld");
        if (Paralelworld != null)
        {
            Paralelworld.SetActive(false);
        }
        GameObject WeaponsPanel = GameObject.Find("WeaponsPanel");
        if (WeaponsPanel != null)
        {
            WeaponsPanel.SetActive(false);
            
        }

		FlowerPanel = GameObject.Find("FlowerPanel");
		MenuView.instance.PvP.SetActive(true);

        PvPTurnText = GameObject.Find("PvPTurnText");
        // Records this room as the active PvP room, which the search screen's info panel displays.
        networkCache.ActivePVProom = networkCache.RoomId;
    }
   
    public void RemoveView()
    {
        networkCache.isNetworking = false;
    }
    


    public void onAppBackButton()
    {
    }
    /// <summary>
    /// Seconds during which the turn list has held at most one player; any frame with more than one
    /// resets it to 0.
    /// </summary>
    private float winTimer;
    private bool uiUpdate;
    public void Update()
    {
        // Countdown phase: the displayed number is 5 minus the elapsed time, truncated to an int,
        // so StartTimer 2.3 shows 2. Returning early skips the rest of Update until the countdown
        // ends.
        if (StartTimer > 0)
        {
            StartTimer += Time.deltaTime;
            if (StartTimer < 5)
            {
                if (bloack != null)
                {
                    bloack.SetActive(true);
                    Text Timer = bloack.transform.GetComponentInChildren<Text>();
                    if(Timer!=null)
                    {
                        Timer.text = ((int)(5 - StartTimer)).ToString();
                    }
                }
                PvPTurnText.GetComponent<Text>().text = ((int)(5 - StartTimer)).ToString();
                return;
            }
            else
            {
                // When the countdown ends the block is hidden. If it was still showing and the
                // local player holds the current turn, that turn is passed on first. Because the
                // block is inactive afterwards, NextTurn runs only once.
                if (bloack != null)
                {
                    if (bloack.activeSelf && TurnManager.instance.GetCurrPlayer() != null && TurnManager.instance.GetMainPlayer() == TurnManager.instance.GetCurrPlayer().gameObject)
                    {
                        TurnManager.instance.NextTurn();
                    }
                    bloack.SetActive(false);
                }
            }
        }


        // Units are re-tagged each frame by comparing their NetworkingPlayerNumber with this
        // client's. A match becomes Player and TurnManager's main player; any other unit becomes
        // Enemy with a placeholder AI and HP-bar colours. Both tag lists are scanned because a
        // unit can carry either tag, and units at 0 HP or less are removed from the turn list.
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject player in players)
        {
            Player Unit = player.GetComponent<Player>();
            if (Unit != null)
            {
                if (Unit.NetworkingPlayerNumber == networkCache.PlayerNumber)
                {
                    Unit.gameObject.tag = "Player";
                    Unit.tag = "Player";
                    TurnManager.instance.SetMainPlayer(Unit.gameObject);
                    // Skill slots are replaced with a new empty three-slot array on every frame.
                    Unit.playerSkills = new PlayerSkill[3];
                    if (Unit.resultParams.HP <= 0)
                    {
                        TurnManager.instance.RemovePlayer(Unit);
                    }
                }
                else
                {
                    Unit.gameObject.tag = "Enemy";
                    Unit.tag = "Enemy";
                    Unit.playerSkills = new PlayerSkill[3];
                    // A fake AI is attached only when none is set, and is pointed back at its
                    // unit.
                    if (Unit.thisAI == null)
                    {
                        Unit.thisAI = new AIPlayerFake();
                        Unit.thisAI.thisPlayer = Unit;
                    }
                    Unit.setHPControllerColor(new Color(1.0f, 0.6f, 0.0f, 1.0f), new Color(0.0f, 1.0f, 0.0f, 1.0f), new Color(0.0f, 0.0f, 1.0f, 1.0f));
                    if (Unit.resultParams.HP <= 0)
                    {
                        TurnManager.instance.RemovePlayer(Unit);
                    }
                }
            }

        }
        foreach (GameObject enemy in enemies)
        {

            Player Unit = enemy.GetComponent<Player>();
            if (Unit != null)
            {
                if (Unit.NetworkingPlayerNumber == networkCache.PlayerNumber)
                {
                    Unit.gameObject.tag = "Player";
                    Unit.tag = "Player";
                    TurnManager.instance.SetMainPlayer(Unit.gameObject);
                    Unit.playerSkills = new PlayerSkill[3];
                    if (Unit.resultParams.HP <= 0)
                    {
                        TurnManager.instance.RemovePlayer(Unit);
                    }
                }
                else
                {
                    Unit.gameObject.tag = "Enemy";
                    Unit.tag = "Enemy";
                    Unit.playerSkills = new PlayerSkill[3];
                    if (Unit.thisAI == null)
                    {
                        Unit.thisAI = new AIPlayerFake();
                        Unit.thisAI.thisPlayer = Unit;
                    }
                    Unit.setHPControllerColor(new Color(1.0f, 0.6f, 0.0f, 1.0f), new Color(0.0f, 1.0f, 0.0f, 1.0f), new Color(0.0f, 0.0f, 1.0f, 1.0f));
                    if (Unit.resultParams.HP <= 0)
                    {
                        TurnManager.instance.RemovePlayer(Unit);
                    }
                }
            }

        }

        // The user bar and turn text follow whose turn it is. On another player's turn the text
        // ends with that player's network number, or 0 if no player is current.
        if (TurnManager.instance.GetCurrPlayer() != null && TurnManager.instance.GetMainPlayer() != null)
        {
            if (TurnManager.instance.GetCurrPlayer().gameObject == TurnManager.instance.GetMainPlayer())
            {
                MenuView.instance.ShowUserBar();
                MenuView.instance.PlayerActive = true;
                if(FlowerPanel != null)
                {
                }

               if (PvPTurnText != null && PvPTurnText.GetComponent<Text>() != null)
                {
                   PvPTurnText.GetComponent<Text>().text = texts.GetLocalizationText("ui.pvp.yourturn");
                }
                
            }
            else
            {
                MenuView.instance.HideUserBar();
                MenuView.instance.PlayerActive = false;
                if (FlowerPanel != null)
                {
                }

                if (PvPTurnText != null && PvPTurnText.GetComponent<Text>() != null)
                {
                    int CurrPlayer = 0;
                    if (TurnManager.instance != null && TurnManager.instance.GetCurrPlayer() != null)
                    {
                        CurrPlayer = TurnManager.instance.GetCurrPlayer().NetworkingPlayerNumber;
                    }
                    PvPTurnText.GetComponent<Text>().text = texts.GetLocalizationText("ui.pvp.otherturn")+ " " + CurrPlayer;
                }
            }
        }

        // The debug text is rebuilt every frame, starting from the last server error. The win
        // counter shows 10 minus the truncated winTimer, so 3.7 seconds shows 7.
        SkillsCheat.textLog = WWWResult.lastServerError + "\n";

        if (TurnManager.instance != null)
        {
            if (TurnManager.instance.GetCurrPlayer() != null)
                SkillsCheat.textLog += "current: " + TurnManager.instance.GetCurrPlayer().NetworkingPlayerNumber;
            
            SkillsCheat.textLog += " your: " + networkCache.PlayerNumber;
            SkillsCheat.textLog += "   room: " + networkCache.RoomId;
            SkillsCheat.textLog += " yourid: " + networkCache.PlayerId;
            SkillsCheat.textLog += " winTimer: " + (10-((int)winTimer));
        }


        // Throttle: E_WWWUpdateGame is dispatched at most once per half second, and only while
        // networking is on.
        timeOld += Time.deltaTime;
        if (timeOld > 0.5f && networkCache.isNetworking)
        {
            timeOld = 0;
            dispatcher.Dispatch(EventGlobal.E_WWWUpdateGame);
        }

        // обработка приходящих комманд с сервера
        if (!isInitLetel)
        {
            // Queued server events are re-dispatched under their own event ids, with the event
            // itself as payload, and the queue is then emptied.
            foreach (NetworkingEventJsonModel evt in networkCache.EventFromServer)
            {
                dispatcher.Dispatch(evt.eventId, evt);
            }

            Log.Write("Clearing events from server here!");
            networkCache.EventFromServer.Clear();
        }

        // Проверка на победу
        winTimer += Time.deltaTime;
        // winTimer was just advanced by the frame time. Any frame with more than one player in the
        // turn list resets it, so Win fires only after 10 unbroken seconds with at most one player
        // left, or with no TurnManager.
        if (TurnManager.instance !=null && TurnManager.instance.GetPlayersList().Count >1)
        {
            winTimer = 0;
        }
        if (winTimer > 10)
        {
            GameManager.instance.Win();
        }

    }

    /// <summary>
    /// Handles the server's game-state reply. States under data go to the network cache, a reply
    /// with data but no states is logged as an error, and a reply without data is ignored.
    /// </summary>
    public void UpdateGameResult(IEvent data)
    {
        WWWResult WWWResult = (data.data as WWWResult);
        if (WWWResult.jsonNode["data"] != null)
        {
            if (WWWResult.jsonNode["data"]["states"] != null)
            {
                networkCache.UpdateStates(WWWResult.jsonNode["data"]["states"]);

                
            }
            else
            {
                Log.Error("WWWConnectGame states - not found");
            }
        }
    }
    /// <summary>
    /// Setting the timer above zero arms the countdown in Update; starting at 0.1 leaves about 4.9
    /// seconds to run.
    /// </summary>
    public void StartFrom(IEvent data)
    {
        StartTimer = 0.1f;
    }
}
