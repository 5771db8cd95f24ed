/*
 * Copies the current user's progress to cloud storage. Execute runs SetBytesAndroid as a coroutine
 * through the injected executor, and it writes two Google Play saved games in order. The first
 * holds the save date from PlayerPrefs under "<name>SaveDate"; the second holds the user's data
 * under the user's name. Each open is delegated by dispatching E_OpenGoogleSaveGameCommand, then
 * polled through the shared Autorization_LoadModel, whose savedGameClient and _game are used for
 * the commit. SetBytesIOS pushes the same two values to iCloud synchronously. Both run only if the
 * local file User_<name>.gd exists.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using GooglePlayGames;
using strange.extensions.mediation.api;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.promise.api;
using System.IO;
using System;

using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;
using System.Text;

public class SaveGlobalProgressCommand : BaseCommand
{	

	[Inject]
	public Autorization_LoadModel model { get; private set; }

	[Inject]
	public IExecutor coroutineExecutor{ get; private set;}

	public override void Execute ()
	{		
		coroutineExecutor.Execute (SetBytesAndroid (SaveLoadDelete._user.name));
	}

	public void SetBytesIOS(string key){
		// For a user named p1 this is GetPatch() + "/User_p1.gd"; the file is only checked for
		// existence, and the data itself comes from _user.getData().
		string path = SaveLoadDelete.GetPatch() + "/User_" + key + ".gd";

		if (File.Exists(path)){
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] data = encoding.GetBytes(SaveLoadDelete._user.getData());
			ISN_Singleton<iCloudManager>.Instance.setData(key, data);
			// Stores the locally recorded save date alongside the data, under the key
			// "<name>SaveDate".
			ISN_Singleton<iCloudManager>.Instance.setString(SaveLoadDelete._user.name + "SaveDate", PlayerPrefs.GetString(SaveLoadDelete._user.name + "SaveDate"));
		}else{
			Log.Write("Cant read the file");
		}
	}

	public IEnumerator SetBytesAndroid(string key){	
		Log.Write("START SAVE");
		string path = SaveLoadDelete.GetPatch() + "/User_" + key + ".gd";

		if (File.Exists(path)){
			Log.Write("file exist");
			// Clearing the model before dispatching keeps the wait loop below from reading a state
			// or game left over from an earlier open.
			model.savedGameClient = null;
			model._game = null;

			model.OnSavedGameOpened = Autorization_LoadModel.OnSavedGameOpenedStates.NONE;
			Log.Write("открываем файл С датой сохранения");	
			dispatcher.Dispatch(EventGlobal.E_OpenGoogleSaveGameCommand, SaveLoadDelete._user.name + "SaveDate");
			// Yields once per frame until the handler of the dispatched event sets
			// OnSavedGameOpened to something other than NONE.
			while(model.OnSavedGameOpened == Autorization_LoadModel.OnSavedGameOpenedStates.NONE){
				yield return new WaitForEndOfFrame();
			}
			Log.Write("/если нашелся файл с датой сохранения");
			if(model.OnSavedGameOpened == Autorization_LoadModel.OnSavedGameOpenedStates.TRUE){
				UTF8Encoding date_encoding = new UTF8Encoding();
				Log.Write("SAVE------дата сохранения");				
				string dataSave = PlayerPrefs.GetString(SaveLoadDelete._user.name + "SaveDate");
				Log.Write(dataSave);
				byte[] date_data = date_encoding.GetBytes(dataSave);	
				// The played time recorded in the metadata is always 100 seconds, whatever the
				// actual play time.
				SaveGame(model._game, date_data, TimeSpan.FromSeconds(100));
			}
				
			UTF8Encoding encoding = new UTF8Encoding();
			Log.Write(SaveLoadDelete._user.getData());
			byte[] data = encoding.GetBytes(SaveLoadDelete._user.getData());

			model.savedGameClient = null;
			model._game = null;

			// Reset again, because the date file's open left the state at TRUE or another non-NONE
			// value, which would end the next wait at once.
			model.OnSavedGameOpened = Autorization_LoadModel.OnSavedGameOpenedStates.NONE;
			Log.Write("открываем файл С сохраненками");	
			dispatcher.Dispatch(EventGlobal.E_OpenGoogleSaveGameCommand, key);
			while(model.OnSavedGameOpened == Autorization_LoadModel.OnSavedGameOpenedStates.NONE){
				yield return new WaitForEndOfFrame();
			}

			Log.Write("/если нашелся файл с сохраненками");
			if(model.OnSavedGameOpened == Autorization_LoadModel.OnSavedGameOpenedStates.TRUE){
				Log.Write("SAVE------***************************************************");				
				SaveGame(model._game, data, TimeSpan.FromSeconds(100));
			}
		}else{
			Log.Write("Cant read the file");
		}	
	}

	private void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
	{	
		Log.Write("SAVE------+++++++++++++++++++++++++++++++++++++++++");
		// These checks only log; the commit below still runs with the values passed in.
		if(game == null){
			Log.Write("model._game == null");
		}
		if(savedData == null){
			Log.Write("data == null");
		}
		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
		builder = builder.WithUpdatedPlayedTime(totalPlaytime)
			.WithUpdatedDescription("Saved game at " + DateTime.Now);

		SavedGameMetadataUpdate updatedMetadata = builder.Build();

		// CommitUpdate reports its result asynchronously to OnSavedGameWritten; this method
		// returns before the write finishes.
		model.savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
	} 

	public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
	{	
	    if (status == SavedGameRequestStatus.Success)
	    {
			Debug.Log("File --- " + game.Filename + " --- WAS SAVED");
	    }
	    else
	    {
			Debug.Log("DONT SAVED");
	    }
	}
}
