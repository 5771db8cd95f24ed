/*
 * Runs the PvP matchmaking screen. Choosing a server resets the cached login and room fields and
 * starts a search. While a server is chosen, Update sends E_SearchPlayers whenever no request is
 * pending and over 0.2 seconds have passed, for up to 60 seconds, then shows a can't-find popup.
 * SearchPlayersResult stores the room, player number and player id from each reply. When all three
 * are positive it spends a PvP point, records HP, saves and loads the PvP level; otherwise it
 * clears the pending flag so the next request can go out.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System;
using System.Linq;
using SimpleJSON;


public class UISearchPlayersView : BaseView
{

    /// <summary>
    /// Localization keys for the popup shown after 60 seconds without a match.
    /// </summary>
    private const string CANT_FIND_PLAYERS_TITLE = "ui.pvp.cantfind.title";
    private const string CANT_FIND_PLAYERS_DESCRIPTION = "ui.pvp.cantfind.description";

    /// <summary>
    /// Server address used by the test button; the click writes it into WWWCommand.url.
    /// </summary>
    public string testURL = "http://203.0.113.10/";
    /// <summary>
    /// Seconds since the last search result; starting at 1 lets the first request go out on the
    /// first frame after a server is chosen.
    /// </summary>
    private float timeOld = 1;

    public Text backText;
    public Text LogText;
    public Text InfoLogs;
    public Text GoldText;
    public Button TestServer;
    public Button GoldServer;
    public Button DeleteSave;
    public Button back;
    public GameObject search;

    public GameObject TestPanel;

    public enum Servers
    {
        none,
        ServerGold,
        ServerTest,
        end
    }



    /// <summary>
    /// Stays none until a server button is pressed, and Update does no searching while it is none.
    /// </summary>
    public UIInventoryView.Servers currentServer = UIInventoryView.Servers.none;
    /// <summary>
    /// True while an E_SearchPlayers request awaits its result; SearchPlayersResult clears it on
    /// every path except a successful match.
    /// </summary>
    private bool wait;
    public string goldURL="http://203.0.113.20/";
    /// <summary>
    /// Total seconds spent searching; at 60 the requests stop and the can't-find popup appears.
    /// </summary>
    private float timetowaitPlayer;
    /// <summary>
    /// Keeps the can't-find popup from being shown again each frame until it is dismissed with OK.
    /// </summary>
    private bool showPopup;

    [Inject]
    public CharacterBuildModel charBuildModel { get; private set; }

    public void LoadView()
    {
        Log.Write("LoadView UISearchPlayersView");
        backText.text = texts.GetLocalizationText("ui.back");
        GoldText.text = texts.GetLocalizationText("ui.battle");
        // Old listeners are removed first because ResetNetworkData calls LoadView again; without
        // this, each click would run its handler once per call.
        TestServer.onClick.RemoveAllListeners();
        GoldServer.onClick.RemoveAllListeners();
        DeleteSave.onClick.RemoveAllListeners();
        back.onClick.RemoveAllListeners();
        GoldServer.onClick.AddListener(delegate
        {
            // With no network a warning popup is shown instead, and the server choice is left
            // unchanged.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                PopUpModel NoInternetModel = new PopUpModel(PopUpModel.PopUpType.PopUpWarning, texts.GetLocalizationText("ui.nointernet.title"), texts.GetLocalizationText("ui.pvp.noinetnet.description"), (PopUpReturnModel Result) =>
                {
                    dispatcher.Dispatch(EventGlobal.E_UIPopUpHide);
                });
                dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, NoInternetModel);
            }
            else
            {
                currentServer = UIInventoryView.Servers.ServerGold;
                WWWCommand.url = goldURL;
                ChengeServer();

                // The battle button is disabled and the search indicator shown, so a second click
                // cannot start another search.
                GoldServer.interactable = false;
                search.SetActive(true);
            }
        });
        TestServer.onClick.AddListener(delegate
        {
            // The test server responds only for a PvP character build; otherwise the click does
            // nothing. Any UIInventoryView on this object is destroyed before switching.
            if (!charBuildModel.isPVP)
            {
                return;
            }
            UIInventoryView tmp = gameObject.GetComponent<UIInventoryView>();
            if (tmp != null )
            {
                Destroy(gameObject.GetComponent<UIInventoryView>());
            }
            currentServer = UIInventoryView.Servers.ServerTest;

            WWWCommand.url = testURL;
            ChengeServer();

            GoldServer.interactable = false;
            search.SetActive(true);
        });
        DeleteSave.onClick.AddListener(delegate
        {
            onDeleteSave();
        });
        back.onClick.AddListener(delegate
        {
            onAppBackButton();
        });
        // Idle state: battle button enabled and search indicator hidden.
        GoldServer.interactable = true;
        search.SetActive(false);
    }
    public void RemoveView()
    {
    }

    /// <summary>
    /// Clears the cached session before a new search. Moving to a server other than the cached one
    /// also drops the active room, user id and last error. The room, player, login and shard fields
    /// are cleared in every case.
    /// </summary>
    void ChengeServer()
    {
        UIInventoryView.Servers tmp = networkCache.PVPcurrentServer;

        if (currentServer != tmp)
        {
            networkCache.PVPcurrentServer = currentServer;
            networkCache.ActivePVProom = -1;
            networkCache.user_id = -1;
            WWWResult.lastServerError = string.Empty;
        }

        networkCache.RoomId = -1;
        networkCache.PlayerNumber = -1;
        networkCache.PlayerId = -1;
        networkCache.PlayerServerID = -1;
        networkCache.isLoginToServer = false;
        networkCache.RoomName = string.Empty;
        WWWCommand.authorization_key = string.Empty;
        WWWCommand.shard_url = string.Empty;
    }

    public void onDeleteSave()
    {
        SFXManager.PlaySFX("UIpressNeutral");
        PopUpModel DataDeleteModel = new PopUpModel(PopUpModel.PopUpType.PopUpYesNo, "Delete data", "Remove cached user data from serrver. Run - if you are having problems with a connection.", (PopUpReturnModel Result) =>
        {
            // Only a Yes answer wipes the cached network data; any other answer leaves it
            // untouched.
            if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressYes)
            {
                ResetNetworkData();
            }
        });
        dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, DataDeleteModel);
    }

    public void onAppBackButton()
    {
        SFXManager.PlaySFX("UIpressNeutral");
        // Shows the city screen and destroys this object, which also ends its search loop.
        dispatcher.Dispatch(EventGlobal.E_UICityScreenShow);
        GameObject.Destroy(gameObject);


    }

    
    public void Update()
    {

        // The last server error is copied into the log text only while it is non-empty.
        if (LogText != null && WWWResult.lastServerError.Length >0)
        {
            LogText.text = WWWResult.lastServerError;
        }
        UIInventoryView.Servers tmp = networkCache.PVPcurrentServer;

        // The info panel is rebuilt every frame from the cache. It shows the user id, the server
        // name with the Server prefix stripped (ServerGold shows Gold), a fixed line per server,
        // the active room when positive, and both battle ratings.
        if (InfoLogs !=null)
        {
            int tmpUser = networkCache.user_id;
            {

                InfoLogs.text = string.Empty;
                InfoLogs.text += "User Server ID: " + tmpUser;
                InfoLogs.text += "\nCurrent Server: " + tmp.ToString().Replace("Server",string.Empty);
                if (tmp == UIInventoryView.Servers.ServerTest)
                    InfoLogs.text += "\nip:192.168.1.155";
                else if (tmp == UIInventoryView.Servers.ServerGold)
                {
                    InfoLogs.text += "\nip:203.0.113.30";
                }

                if (networkCache.ActivePVProom > 0)
                    InfoLogs.text += "\nActive PVP room: " + networkCache.ActivePVProom;

                InfoLogs.text += "\nBattle Rating" + charBuildModel.battleRating;
                InfoLogs.text += "\nBasic Battle Rating" + charBuildModel.GetBasicBattleRating();


            }

        }

        // empty do nothing if none
        if (currentServer == UIInventoryView.Servers.none) {
            return;
        }

        // Under 60 seconds a request is sent only if none is pending and timeOld is over 0.2.
        // Because only SearchPlayersResult resets timeOld, each request waits for the previous
        // result plus at least 0.2 seconds.
        timetowaitPlayer += Time.deltaTime;

        if (timetowaitPlayer < 60)
        { 
            timeOld += Time.deltaTime;
            if (!wait && timeOld > 0.2f)
            {
                wait = true;
                dispatcher.Dispatch(EventGlobal.E_SearchPlayers);
            }
        }
        else
        {
            // After 60 seconds the popup is shown once. Pressing OK restarts the 60-second clock,
            // hides this screen and returns to the city screen.
            if (!showPopup)
            {
                showPopup = true;
                PopUpModel NoInternetModel = new PopUpModel(PopUpModel.PopUpType.PopUpOk,
                                                            LocalizationManager.instance.GetLocalizationText(CANT_FIND_PLAYERS_TITLE),
                                                            LocalizationManager.instance.GetLocalizationText(CANT_FIND_PLAYERS_DESCRIPTION), 
                                                            (PopUpReturnModel Result) =>
                                                {
                                                    if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
                                                    {
                                                        timetowaitPlayer = 0;
                                                        showPopup = false;
                                                        dispatcher.Dispatch(EventGlobal.E_UISearchPlayersHide);
                                                        dispatcher.Dispatch(EventGlobal.E_UICityScreenShow);
                                                    }
                                                });
                dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, NoInternetModel);
            }
        }

    }
    /// <summary>
    /// Parses the matchmaking reply, and an errors entry is only logged. Otherwise each of room_id,
    /// player_number and player_id that is present and parses as an int replaces the cached value.
    /// A value that fails to parse keeps the old value, which ChengeServer set to -1.
    /// </summary>
    public void SearchPlayersResult( IEvent data)
    {
        WWWResult WWWResult = (data.data as WWWResult);

        if (WWWResult.jsonNode["errors"] != null)
        {
            Log.Write("Server ERROR:" + WWWResult.jsonNode["errors"].ToString());
        }
        else
        {

            if (WWWResult.jsonNode["data"] != null)
            {
                

                if (WWWResult.jsonNode["data"]["room_id"] != null)
                {
                    try
                    {
                        networkCache.RoomId = int.Parse(WWWResult.jsonNode["data"]["room_id"].Value);
                    }
                    catch
                    {

                    }
                }
                if (WWWResult.jsonNode["data"]["player_number"] != null)
                    try
                    {
                        networkCache.PlayerNumber = int.Parse(WWWResult.jsonNode["data"]["player_number"].Value);
                    }
                    catch
                    {

                    }

                if (WWWResult.jsonNode["data"]["player_id"] != null)
                    try
                    {
                        networkCache.PlayerId = int.Parse(WWWResult.jsonNode["data"]["player_id"].Value);
                    }
                    catch
                    {

                    }
                    
            }
                
            Log.Write("roomis =" + networkCache.RoomId);
            Log.Write("player_number =" + networkCache.PlayerNumber);
            Log.Write("player_id =" + networkCache.PlayerId);

            

            // The debug text shows the session fields and the formatted server reply; an empty
            // room name shows as NONE.
            if (LogText != null)
            {
                LogText.text = "Room " + networkCache.RoomId + "   User Id "+networkCache.user_id+ "   Player Number" + networkCache.PlayerNumber + "   Player Id" + networkCache.PlayerId +"\n"
                               +" Player Server ID" + networkCache.PlayerServerID + "   RoomName"+ (networkCache.RoomName.Length >0 ? networkCache.RoomName:" NONE") +"\n"
                               +" Response from Server: " + JSONNode.FormatJson(WWWResult.jsonNode.ToString(), "\t");
            }
            
           
            // A match needs all three ids positive, so the -1 reset values or any missing field
            // keep the search going.
            if (networkCache.RoomId > 0 && networkCache.PlayerNumber > 0 && networkCache.PlayerId > 0)
            {
                LevelLoadModel levelModel = new LevelLoadModel("Pvp4Level1", true);

                Log.Write("REDUCING PVP POINT SECOND!", "color=blue", "size=20");

                // One PvP point is spent per match; when exactly 2 points remain, the current
                // local time is stored as the last charge time.
                charBuildModel.pvpPoints--;
                if (charBuildModel.pvpPoints == 2) charBuildModel.lastPvpChargeTime = DateTime.Now.ToString();
                CharacterBuildModel.instance.UpdateField(charBuildModel);

                dispatcher.Dispatch(EventGlobal.E_GetHPCoef); // Берем коэффициент регенерации HP
                float recoverCoef = charBuildModel.HPRecoverCoef;

                // HP regained since the last save is elapsed seconds times the recovery
                // coefficient: 120 s at 0.5 gives 60 HP. It is kept in AddedHP and, added to the
                // current HP, in the hpBeforePVP preference.
                TimeSpan difference = DateTime.UtcNow - SaveLoadDelete.LastSavedDate;
                float currenstHP = (float)difference.TotalSeconds * recoverCoef;
                SaveLoadDelete.AddedHP = currenstHP; // Сохраняем количество HP, которые получили

                PlayerPrefs.SetFloat("hpBeforePVP", CharacterBuildModel.instance.HP + SaveLoadDelete.AddedHP);
                PlayerPrefs.Save();

                // The updated build is copied into the last played character before saving. The
                // PvP level load is then requested and this object destroyed, and the return skips
                // the pending-flag reset below.
                SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
                dispatcher.Dispatch(EventGlobal.E_SaveProgress);

                dispatcher.Dispatch(EventGlobal.E_LoadWWWGameStart, levelModel);



                Destroy(gameObject);
                return;
            }
            else
            {
                Log.Write("networkCache.RoomId <= 0 "+ "networkCache.PlayerNumber <= 0" + "networkCache.PlayerId <= 0");
                
                Debug.Log(WWWResult.jsonNode.ToString());
            }
        }

        // Reached after an error or an incomplete reply; clearing wait and timeOld lets Update
        // send the next request after 0.2 seconds.
        wait = false;
        timeOld = 0;
       

    }


    /// <summary>
    /// Full reset used by the delete-data popup. Unlike ChengeServer, it also clears the cached
    /// server choice, and it reruns LoadView to restore the idle buttons.
    /// </summary>
    private void ResetNetworkData()
    {
        networkCache.PVPcurrentServer = UIInventoryView.Servers.none;
        networkCache.ActivePVProom = -1;
        networkCache.user_id = -1;
        networkCache.RoomId = -1;
        networkCache.PlayerNumber = -1;
        networkCache.PlayerId = -1;
        networkCache.PlayerServerID = -1;
        networkCache.isLoginToServer = false;
        networkCache.RoomName = string.Empty;
        WWWResult.lastServerError = string.Empty;
        WWWCommand.authorization_key = string.Empty;
        WWWCommand.shard_url = string.Empty;
        LoadView();
    }
}
