/*
 * Loads a level scene asynchronously from the LevelLoadModel in the event, then dispatches
 * E_InitLevel and spawns the characters. Offline, the scene's spawn points create the player and
 * helpers, and the command is released at once. Networked, a coroutine uploads this player's build
 * and waits out a server countdown. It then fetches every player's build and spawns each one on
 * its deathmatch point. Meanwhile ClearBoosters uses up the active boosters and saves.
 */
using System;
using UnityEngine;
using strange.extensions.command.impl;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Xml;
using System.Xml.Serialization;
using strange.extensions.dispatcher.api;
using System.Linq;

public class LoadLevelCommand : BaseCommand 
{
	private AsyncOperation async;
	private LevelLoadModel levelLoadModel;
	
	private XmlDocument xmlDoc;
	
	[Inject]public IExecutor coroutineExecutor { get; private set; }
	[Inject] public MapManager mapManager { get; private set; }
	[Inject] public CharacterBuildModel charBuildModel { get; private set; }
	[Inject] public ITurnManager turnManager { get; private set; }
	[Inject] public RatingModel ratingModel { get; private set; }
	/// <summary>
	/// Keeps the running network coroutine so it can be sent as the payload of the request for all
	/// players' builds.
	/// </summary>
	private IEnumerator NetworkPlayersInitCor;
	
	
	public override void Execute ()
	{
		Log.Write("LoadLevelCommand Start");
		Retain();
		// The payload must be a LevelLoadModel; any other type makes this cast throw.
		levelLoadModel = (LevelLoadModel)(eventData.data);
		coroutineExecutor.Execute (loadLevel ());
	}
	
	private IEnumerator loadLevel()
	{
		async = Application.LoadLevelAsync (levelLoadModel.ResultLevelName);	
		
		// Activation is switched off and straight back on, so it ends enabled. Unity holds
		// progress at 0.9 while activation is off, which would stop the loop below from ever
		// reaching 0.99.
		async.allowSceneActivation = false;
		async.priority = 4;
		async.allowSceneActivation = true;
		while (async.progress < 0.99f)
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		// E_InitLevel goes out before this command creates any character.
		dispatcher.Dispatch (EventGlobal.E_InitLevel);
        if (!networkCache.isNetworking)
        {
			LocalPlayersInit();
            Release();   
        }
        else
        {
			// The coroutine starts before ClearBoosters runs, and Release comes at the coroutine's
			// end, not here.
			NetworkPlayersInitCor = NetworkPlayersInit();
            coroutineExecutor.Execute(NetworkPlayersInitCor);
			ClearBoosters();
        }

		Log.Write("LoadLevelCommand End");
	}

	/// <summary>
	/// Uses up the boosters chosen for a networked match. Each active booster the current character
	/// still holds is removed once from inventory. Blank names, and boosters no longer in
	/// inventory, are just dropped from the active list. The list is then emptied, the two models
	/// are synced, and the character is written back and saved.
	/// </summary>
	void ClearBoosters()
	{
		CharacterBuildModel.instance.UpdateField(charBuildModel);
		
		if (MenuView.instance != null && CharacterBuildModel.instance != null)
		{
			MenuView.instance.AddBoostersToPanel(CharacterBuildModel.instance.activeBoosters);
		}
		
		Log.Write("Boosters checking start", "color=yellow");
		
		foreach(string booster in CharacterBuildModel.instance.activeBoosters.ToArray())
		{
			Log.Write("Booster name:" + booster,"color=yellow");
			
			if (booster == string.Empty || booster == " ")
			{
				if (CharacterBuildModel.instance.activeBoosters.Contains(booster))
					CharacterBuildModel.instance.activeBoosters.Remove(booster);
			} else
			if (SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem(booster) == null)
			{
				if (CharacterBuildModel.instance.activeBoosters.Contains(booster))
				{
					CharacterBuildModel.instance.activeBoosters.Remove(booster);
					Log.Write("Removing booster just from active boosters. dont know why...:" + booster,"color=yellow");
				}
			} else
			{
				SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].RemoveItem(SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem(booster));
				Log.Write("Removing booster from inventory! " + booster,"color=yellow");
			}
		}
		
		// Replacing the list also clears the boosters taken from inventory, which the loop left in
		// place.
		CharacterBuildModel.instance.activeBoosters = new List<string>();
		charBuildModel.UpdateField(CharacterBuildModel.instance);
		
		// LastSavedDate is set in UTC before the character record is updated and E_SaveProgress is
		// dispatched.
		SaveLoadDelete.LastSavedDate = DateTime.UtcNow;
		SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId].UpdateField(CharacterBuildModel.instance);
		
		dispatcher.Dispatch(EventGlobal.E_SaveProgress);
	}

	/// <summary>
	/// Spawns characters at each active object tagged info_player_point, by its PlayerPosition
	/// kind. The start point creates the main character unless dontLoadPlayer is set. Rebel points
	/// create helpers unless dontLoadHelper is set, and network-enemy points always create a
	/// helper. A helper takes the point's HelperData model, or a new default model when the point
	/// has none.
	/// </summary>
	void LocalPlayersInit()
	{
		GameObject[] player_points = GameObject.FindGameObjectsWithTag("info_player_point");
		// Resets the boosterIrridium preference to 0 and saves it before any character is created.
		PlayerPrefs.SetInt("boosterIrridium", 0);
		PlayerPrefs.Save ();
		
		foreach (GameObject point in player_points) 
		{
			PlayerPosition pp = (PlayerPosition)point.GetComponent<PlayerPosition>();
			
			if (pp != null) 
			{
				if (pp.InfoPlayer == PlayerPosition.info_player.info_player_start) 
				{
					if (levelLoadModel.dontLoadPlayer == false) 
					{
						charBuildModel.characterPosition = point.gameObject.transform.position;
			            charBuildModel.rotation = point.gameObject.transform.rotation.eulerAngles;
			            dispatcher.Dispatch(EventGlobal.E_CreateCharacterInScene, charBuildModel);
					}
		        }
		        
		        
				if (pp.InfoPlayer == PlayerPosition.info_player.info_player_rebel) 
				{
					if (levelLoadModel.dontLoadHelper == false) 
					{
						CharacterBuildModel helperModel = new CharacterBuildModel();
						HelperData helper = (HelperData)pp.gameObject.GetComponent<HelperData>();
						if (helper != null)
						{
							helperModel = helper.helperBuildModel;
							helperModel.CharacterAditionalParams = helper.HelperParams	;
						}	
						
						helperModel.characterPosition = point.gameObject.transform.position;
						helperModel.rotation = point.gameObject.transform.rotation.eulerAngles;
						dispatcher.Dispatch(EventGlobal.E_CreateHelperInScene, helperModel);
					}
				}
		        
				if (pp.InfoPlayer == PlayerPosition.info_player.info_player_network_enemy) 
				{
					CharacterBuildModel helperModel = new CharacterBuildModel();
					HelperData helper = (HelperData)pp.gameObject.GetComponent<HelperData>();
					if (helper != null)
					{
						helperModel = helper.helperBuildModel;
						helperModel.CharacterAditionalParams = helper.HelperParams	;
					}	
					
					helperModel.characterPosition = point.gameObject.transform.position;
					helperModel.rotation = point.gameObject.transform.rotation.eulerAngles;
					dispatcher.Dispatch(EventGlobal.E_CreateHelperInScene, helperModel);
				}
			}
		}
	}

    /// <summary>
    /// Sends this player's build, then polls every frame until networkCache.wait_time is no longer
    /// negative. It then starts the PvP countdown and waits that many seconds. EventFromServer is
    /// cleared before the build request, so the next wait only ends on fresh data.
    /// </summary>
    IEnumerator NetworkPlayersInit()
    {
        dispatcher.Dispatch(EventGlobal.E_WWWSetCharBuildModelToServer);

        while (networkCache.wait_time < 0)
            yield return null;

		dispatcher.Dispatch (EventGlobal.E_CountDownPvpTimer, networkCache.wait_time);
		
		Log.Write ("Time = " + networkCache.wait_time, "color=pink");
		yield return new WaitForSeconds((float)networkCache.wait_time);

		Log.Write ("Clearing netwromk events here", "color=red");
		networkCache.EventFromServer.Clear();
		
		dispatcher.Dispatch(EventGlobal.E_WWWGetAllCharBuildModelFromServer, NetworkPlayersInitCor);
		while (networkCache.EventFromServer.Count == 0)
			yield return null;

		// Each event is checked against every spawn point. A deathmatch point 1 to 4 spawns the
		// event whose PlayerNumber matches its slot, in that slot's colour. The character is local
		// when networkCache.PlayerNumber equals the slot. The used point is then deactivated, and
		// since FindGameObjectsWithTag returns only active objects, it drops out of later
		// searches.
		foreach (NetworkingEventJsonModel nejm in networkCache.EventFromServer)
        {
			if (nejm == null)
				Log.Error ("eventData.data as NetworkingEventJsonModel == null");

			Log.Write("-----------------------------------" + nejm.data.ToString());

			GameObject[] info_player_points = GameObject.FindGameObjectsWithTag("info_player_point");
            foreach (GameObject player_point in info_player_points)
            {
                PlayerPosition pp = player_point.GetComponent<PlayerPosition>();

                if (pp != null)
                {
                	if (pp.InfoPlayer == PlayerPosition.info_player.info_player_deathmatch_1)
                	{
                		if (nejm.PlayerNumber == 1)
                		{
                			// The build is read from the event's nested data field; a null build
                			// makes createCharacter return without spawning.
                			CharacterBuildModel helperModel = JSONNode.DeserializeObjectFromJSONNode(nejm.data["data"], typeof(CharacterBuildModel)) as CharacterBuildModel;
							helperModel.colorPvp = new Color32(0, 128, 255, 255);
							createCharacter(networkCache.PlayerNumber == 1, nejm.PlayerNumber, nejm.Player_id, helperModel, player_point.gameObject.transform.position, player_point.gameObject.transform.rotation.eulerAngles);
                			player_point.SetActive(false);
                		}
                	}
                	else
                	if (pp.InfoPlayer == PlayerPosition.info_player.info_player_deathmatch_2)
                	{
                		if (nejm.PlayerNumber == 2)
                		{
                			CharacterBuildModel helperModel = JSONNode.DeserializeObjectFromJSONNode(nejm.data["data"], typeof(CharacterBuildModel)) as CharacterBuildModel;
							helperModel.colorPvp = new Color32(255, 195, 0, 255);
							createCharacter(networkCache.PlayerNumber == 2, nejm.PlayerNumber, nejm.Player_id, helperModel, player_point.gameObject.transform.position, player_point.gameObject.transform.rotation.eulerAngles);
                			player_point.SetActive(false);
                		}
                	}
                	else
                	if (pp.InfoPlayer == PlayerPosition.info_player.info_player_deathmatch_3)
                	{
                		if (nejm.PlayerNumber == 3)
                		{
                			CharacterBuildModel helperModel = JSONNode.DeserializeObjectFromJSONNode(nejm.data["data"], typeof(CharacterBuildModel)) as CharacterBuildModel;
							helperModel.colorPvp = new Color32(198, 36, 255, 255);
							createCharacter(networkCache.PlayerNumber == 3, nejm.PlayerNumber, nejm.Player_id, helperModel, player_point.gameObject.transform.position, player_point.gameObject.transform.rotation.eulerAngles);
                			player_point.SetActive(false);
                		}
                	}
                	else
                	if (pp.InfoPlayer == PlayerPosition.info_player.info_player_deathmatch_4)
                	{
                		if (nejm.PlayerNumber == 4)
                		{
                			CharacterBuildModel helperModel = JSONNode.DeserializeObjectFromJSONNode(nejm.data["data"], typeof(CharacterBuildModel)) as CharacterBuildModel;
							helperModel.colorPvp = new Color32(255, 69, 0, 255);
							
							createCharacter(networkCache.PlayerNumber == 4, nejm.PlayerNumber, nejm.Player_id, helperModel, player_point.gameObject.transform.position, player_point.gameObject.transform.rotation.eulerAngles);
                			player_point.SetActive(false);
                		}
                	}
                }
            }
        }
        
        Release();

		// With at most one player listed, a disconnect pop-up is shown after a delay.
		if (turnManager.GetPlayersList().Count <= 1)
		{
			Log.Write("PLAYERS COUNT <=1. Do something with it!","color=red", "size=20");
			CoroutineExecutor.instance.Execute(ShowDisconnectWindow());
		}
		// Calls NextTurn(false, false) until the current player has NetworkingPlayerNumber 1, then
		// calls NextTurn(true, false) once and stops. This makes at most one call per listed
		// player. Example: if player 1 already holds the turn, the first pass makes the true call
		// and ends.
		foreach(Player p in turnManager.GetPlayersList())
		{
			Log.Write(p.name);
			if (turnManager.GetCurrPlayer().NetworkingPlayerNumber == 1)
			{
				turnManager.NextTurn(true, false);
				break;
			}
			else
				turnManager.NextTurn(false, false);
		}
		
		if (GameManager.instance != null) 
		{
			GameManager.instance.StartGameUpdatePvp ();
		}
	}

	/// <summary>
	/// Waits a second, then offers a return to the city screen. The pop-up's one button, Ok,
	/// leaves the level.
	/// </summary>
	IEnumerator ShowDisconnectWindow()
	{
		Log.Write("start waiting for window", "color=green");
		yield return new WaitForSeconds(1f);
		PopUpModel PopUpdata = new PopUpModel(
			PopUpModel.PopUpType.PopUpOk,
			LocalizationManager.instance.GetLocalizationText ("pvp.error.attention"),
			LocalizationManager.instance.GetLocalizationText ("pvp.error.disconnect"),
			(PopUpReturnModel Result) =>
			{
				// Only the Ok press leaves; other statuses do nothing. The city-screen event is
				// the payload, the kind LoadUISceneFromGameCommand re-dispatches after loading its
				// scene.
				if (Result.status == PopUpReturnModel.PopUpReturn.PopUpPressOk)
				{
					dispatcher.Dispatch(EventGlobal.E_UIStartScrenHideCommand);
					dispatcher.Dispatch(EventGlobal.E_LoadUISceneFromGame, EventGlobal.E_UICityScreenShow);
				}
			},
			null,
			default(Color),
			true
			);
		
		dispatcher.Dispatch(EventGlobal.E_UIPopUpShow, PopUpdata);
	}

	/// <summary>
	/// Places the model and dispatches the player or helper creation event for it. currentGO is
	/// read straight after the dispatch, so the handler is expected to set it during that call; if
	/// it does not, an error is logged and null is returned. The object is renamed PVP_Player_N and
	/// tagged Player or Enemy. Enemies join the enemy panel, and become bots when
	/// networkCache.isBot is set.
	/// </summary>
	GameObject createCharacter(bool isPlayer, int PlayerNumber, int PlayerID, CharacterBuildModel helperModel, Vector3 position, Vector3 rotation)
	{
		if (helperModel == null)
			return null;
		helperModel.characterPosition = position;
		helperModel.rotation = rotation;
		helperModel.mainPlayer = isPlayer;
			
		if (isPlayer)
		{
			dispatcher.Dispatch(EventGlobal.E_CreateCharacterInScene, helperModel);
		}
		else
			dispatcher.Dispatch(EventGlobal.E_CreateHelperInScene, helperModel);
		
		if (helperModel.currentGO != null)
		{
			helperModel.currentGO.name = "PVP_Player_" + PlayerNumber.ToString();
			
			Player currentPlayer = helperModel.currentGO.GetComponent<Player>();
			currentPlayer.characterBuildModel = helperModel;
			
			if (isPlayer)
			{
				helperModel.currentGO.tag = "Player";
			}
			else
			{
				helperModel.currentGO.tag = "Enemy";
				
				if (networkCache.isBot)
					dispatcher.Dispatch(EventGlobal.E_MakePVPPlayerBot, helperModel.currentGO);
				dispatcher.Dispatch(EventGlobal.E_AddEnemyToList_EnemyPanel, currentPlayer);
			}
			
			// The network number and id are only assigned when the object carries a Player
			// component.
			if (currentPlayer != null)
			{
				currentPlayer.NetworkingPlayerNumber = PlayerNumber;	
				currentPlayer.NetworkingPlayer_id = PlayerID;	
			}

			return helperModel.currentGO;
		}
		else
		{
			Log.Error ("helperModel.currentGO == NULL");
			return null;
		}
	}
}
