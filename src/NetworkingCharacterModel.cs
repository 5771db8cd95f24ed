/*
 * Networking data for online matches. NetworkingEventJsonModel wraps one event as JSON that always
 * carries PlayerNumber and eventId keys. NetworkingDataCacheModel is the shared cache: events to
 * send are appended to EventToServer, and UpdateStates parses a server array into EventFromServer;
 * nothing here removes entries from either list. The cache also persists the chosen PVP server and
 * the active room in PlayerPrefs, and it routes user_id to the character models and the save
 * record. Each new cache becomes the static instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using SimpleJSON;
using UnityEngine;

public enum EventCustomRPC
{
    E_None = 0,
    E_StartGameplay,
    E_PrepareToStartGame,
    E_HitMatrix,
    E_EndRoundRpc
};

public class NetworkingEventJsonModel
{
    public EventJsonWWW eventId = EventJsonWWW.E_None;
    public int PlayerNumber = 0;
    public int Player_id = 0;
    public JSONNode data = new JSONNode();
    public NetworkingEventJsonModel(int _PlayerNumber, EventJsonWWW _eventId = EventJsonWWW.E_None, JSONNode _data = null, int playerID = 0)
    {
        eventId = _eventId;
        // The passed node is used as is and gets any missing keys added to it; when no node is
        // passed, an empty JSON object is made.
        if (_data != null)
            data = _data;
        else
            data = new JSONClass();
        // Keys are added only when absent, so values already in the data win over the constructor
        // arguments.
        if (data["PlayerNumber"] == null)
            data.Add("PlayerNumber", new JSONData(_PlayerNumber));
        if (data["eventId"] == null)
            data.Add("eventId", new JSONData((int)_eventId));

        PlayerNumber = _PlayerNumber;
        Player_id = playerID;
    }
}
public class NetworkingDataCacheModel
{
    public static NetworkingDataCacheModel instance = null;
    public int RoomId = -1;
    public int PlayerNumber = -1;
    public int PlayerId = -1;
	public int PlayerServerID = -1;
	public string RoomName = string.Empty;
	public int wait_time = -1;
    public int leage = -1;
    public bool isBot = false;
    public bool isLoginToServer = false;
    public float disconnect_timer = 0;
    public List<NetworkingEventJsonModel> EventToServer = new List<NetworkingEventJsonModel>();
    public List<NetworkingEventJsonModel> EventFromServer = new List<NetworkingEventJsonModel>();

    [Inject]
    public CharacterBuildModel charModel { get; set; }
    
    private bool isNetworkingGame = false;

    public UIInventoryView.Servers PVPcurrentServer
    {
        get {
            UIInventoryView.Servers value = UIInventoryView.Servers.none;
            // Stored as an int; with no saved value, the read gives 0 cast to the Servers enum.
            value = (UIInventoryView.Servers)PlayerPrefs.GetInt("PVPcurrentServer", 0);
            return value;
        }
        set{
            // Saved at once, so the choice persists without waiting for another save.
            PlayerPrefs.SetInt("PVPcurrentServer",(int)value);
            PlayerPrefs.Save();
        }
    }

    public int ActivePVProom
    {
        get
        {
            // Returns -1 when no room has been stored.
            int value = PlayerPrefs.GetInt("ActivePVProom", -1);
            return value;
        }
        set
        {
            PlayerPrefs.SetInt("ActivePVProom", value);
            PlayerPrefs.Save();
        }
    }
    public int user_id
    {
        get
        {
            // Prefers the injected model and falls back to the static CharacterBuildModel.instance
            // without injection.
            if (charModel != null) 
                return charModel.playerID;
            else
                return CharacterBuildModel.instance.playerID;

        }
        set
        {
            // The setter writes the injected model when present, then the static instance and the
            // last played character in the save data, so all three agree.
            if(charModel != null) 
                charModel.playerID = value;
            CharacterBuildModel.instance.playerID = value;
            SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].playerID = value;
            Log.Write("_____________ID SET:" + value, "color=green", "size=20");
        }
    }

    public bool isNetworking
    {
        get { return isNetworkingGame; }
        set{ isNetworkingGame = value ; }
    }

    public NetworkingDataCacheModel()
    {
        // The newest cache replaces any earlier one as the shared instance.
        instance = this;
    }

    ~NetworkingDataCacheModel()
    {
        // A finalized model from an earlier context must not clear the one in use.
        if (instance == this)
        {
            instance = null;
        }
    }

    public void DispatchEventToServer(NetworkingEventJsonModel eventdata)
    {
        EventToServer.Add(eventdata);
    }

    /// <summary>
    /// Each array element should hold player_id and created_at as numeric strings and json as a
    /// string containing an event object. Bad ids are logged but do not stop the element. For
    /// example, player_id "42", created_at "100" and json text holding PlayerNumber 1 and eventId 3
    /// queue an event with Player_id 42, PlayerNumber 1 and eventId 3.
    /// </summary>
    public void UpdateStates(JSONNode jsonArray)
    {
        if (jsonArray == null)
        {
            Log.Error("NetworkingDataCacheModel parse ERROR jsonArray==NULL");
            return;
        }
        foreach (JSONNode node in jsonArray.AsArray)
        {
            int player_id = -1;
            int created_at = -1;
            Log.Write("node: " + node.ToString());
            if (node["player_id"] != null)
            {
                try
                {
                    // A value that fails to parse is swallowed and leaves -1, which the checks
                    // below log.
                    player_id = int.Parse(node["player_id"].Value);
                }
                catch
                {

                }
            }
            if (node["created_at"] != null)
            {
                try
                {
                    created_at = int.Parse(node["created_at"].Value);
                }
                catch
                {

                }
            }
            if (player_id <= 0)
                Log.Error("NetworkingDataCacheModel  ERROR player_id:" + player_id.ToString());
            if (created_at <= 0)
                Log.Error("NetworkingDataCacheModel  ERROR created_at:" + created_at.ToString());

            // Only a missing json field or the literal text "null" skips the element; otherwise
            // the field's string is parsed as JSON below.
            if (node["json"] != null && node["json"].Value != "null")
            {
                Log.Write(node["json"].Value);
                int _PlayerNumber = -1;
                int _eventId = -1;
                string valueJson = (string)node["json"];
                JSONNode json = JSONNode.Parse(valueJson);
                try
                {
                    // A missing key leaves -1.
                    if (json["PlayerNumber"] != null)
                        _PlayerNumber = json["PlayerNumber"].AsInt;
                    else Log.Error("NetworkingDataCacheModel json[\"PlayerNumber\"] == NULL");
                    if (json["eventId"] != null)
                        _eventId = json["eventId"].AsInt;
                    else Log.Error("NetworkingDataCacheModel json[\"eventId\"] == NULL");
                }
                catch (Exception e)
                {
                    Log.Error(e.ToString());
                }
                EventJsonWWW eventType = (EventJsonWWW)_eventId;
                // An out-of-range id is logged, but the event is still queued with that cast
                // value.
                if (eventType < EventJsonWWW.E_None || eventType >= EventJsonWWW.E_end)
                {
                    Log.Error("NetworkingDataCacheModel EventJsonWWW:eventId ERROR:" + eventType.ToString() + " Server data:" + _eventId.ToString());
                }
                // Passing the parsed json keeps its existing PlayerNumber and eventId keys as they
                // were read.
                NetworkingEventJsonModel updateModel = new NetworkingEventJsonModel(_PlayerNumber, eventType, json, player_id);
                if (updateModel != null)
                {
                    EventFromServer.Add(updateModel);
                    Log.Write("NetworkingDataCacheModel NetworkingCharacterModel parse Successfully, player_id:" + player_id.ToString());
                }
                else
                    Log.Error("NetworkingDataCacheModel NetworkingCharacterModel parse ERROR json:" + json.ToString());
            }
            else
                Log.Error("NetworkingDataCacheModel parse ERROR player_id:" + player_id.ToString() + " created_at:" + created_at.ToString());
        }
    }

}
