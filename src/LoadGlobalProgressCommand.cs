/*
 * Copies the user's cloud save into local storage. The Android coroutine opens the Google Play
 * saved game named after the user through E_OpenGoogleSaveGameCommand and waits for the model's
 * open flag. It then reads the bytes and, on success, hands them to SaveLoadDelete.SaveBytes; on
 * any failure nothing is written. The command stays retained until the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.command.impl;
using GooglePlayGames.BasicApi.SavedGame;
using System.Text;
using strange.extensions.command.api;

public class LoadGlobalProgressCommand : BaseCommand
{

    [Inject]
    public CharacterBuildModel charModelSingleton { get; private set; }
    [Inject]
    public Autorization_LoadModel model { get; private set; }

	[Inject]
	public IExecutor coroutineExecutor { get; private set; }

	private iCloudUseExample iCloudUseExample;
	private byte[] _data;

	private enum OnSavedGameDataReadStates
	{
		NONE,TRUE,FALSE
	}

	private OnSavedGameDataReadStates onSavedGameDataRead;

	public override void Execute ()
	{
		Retain ();
		coroutineExecutor.Execute (CheckGlobalSavesAndroid ());


	}

	IEnumerator CheckGlobalSavesIOS ()
	{
		this.iCloudUseExample._iCloudData = null;
		this.iCloudUseExample.GetBytes (SaveLoadDelete._user.name);
		while (this.iCloudUseExample._iCloudData == null) {
			Log.Write ("CorCheckGlobalSave");
			yield return new WaitForEndOfFrame ();
		}	
		SaveLoadDelete.SaveBytes (SaveLoadDelete._user.name, this.iCloudUseExample._iCloudData.bytesValue);



		Release ();
		yield return null;
	}

	IEnumerator CheckGlobalSavesAndroid ()
	{


		model.savedGameClient = null;
		model._game = null;
		model.OnSavedGameOpened = Autorization_LoadModel.OnSavedGameOpenedStates.NONE;
		// Reset before the open request, so the later wait loop cannot pass on the result of an
		// earlier read.
		onSavedGameDataRead = OnSavedGameDataReadStates.NONE; 
		dispatcher.Dispatch (EventGlobal.E_OpenGoogleSaveGameCommand, SaveLoadDelete._user.name);
		// Polled every frame; the callback in OpenGoogleSaveGameCommand sets it to TRUE or FALSE.
		while (model.OnSavedGameOpened == Autorization_LoadModel.OnSavedGameOpenedStates.NONE) {
			yield return new WaitForEndOfFrame ();
		}
		if (model.OnSavedGameOpened == Autorization_LoadModel.OnSavedGameOpenedStates.TRUE) {
			LoadGameData (model._game); 

			while (onSavedGameDataRead == OnSavedGameDataReadStates.NONE) {
				yield return new WaitForEndOfFrame ();
			} 
			// The bytes are written without parsing; unlike CheckGlobalSavesCommand, there is no
			// check of the user name or characters here.
			if (onSavedGameDataRead == OnSavedGameDataReadStates.TRUE && _data != null) {
				SaveLoadDelete.SaveBytes (SaveLoadDelete._user.name, _data);



			}
		}
		Release ();
		yield return null;



	}

	void LoadGameData (ISavedGameMetadata game)
	{
		ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData (game, OnSavedGameDataRead);
	}

	/// <summary>
	/// Stores the bytes only on success; either outcome ends the wait loop.
	/// </summary>
	public void OnSavedGameDataRead (SavedGameRequestStatus status, byte[] data)
	{
		if (status == SavedGameRequestStatus.Success) {
			// handle reading or writing of saved game.
			Debug.Log ("Load Succes");
			_data = data;
			onSavedGameDataRead = OnSavedGameDataReadStates.TRUE;


		} else {
			// handle error
			Debug.Log ("Load Failed");
			onSavedGameDataRead = OnSavedGameDataReadStates.FALSE;
		}
	}
}
