/*
 * Decides whether a usable cloud save exists for the current user, and records the result in
 * Autorization_LoadModel as globalSavesDate and globalSavesFileAviliability. The Android coroutine
 * makes two Google Play saved-game lookups in turn. The first reads the file named after the user
 * plus "SaveDate", whose bytes are the save date as UTF-8 text. Only if that date is non-empty
 * does it read the file named after the user and parse its first line into a User. Each lookup
 * dispatches E_OpenGoogleSaveGameCommand, polls the model's OnSavedGameOpened flag every frame,
 * then reads the bytes through ReadBinaryData and polls onSavedGameDataRead.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.command.impl;
using GooglePlayGames.BasicApi.SavedGame;
using System.Text;
using System.IO;
using strange.extensions.command.api;

public class CheckGlobalSavesCommand : BaseCommand
{

	[Inject]
	public Autorization_LoadModel model { get; private set; }

	[Inject]
	public IExecutor coroutineExecutor { get; private set; }

	private iCloudUseExample iCloudUseExample;
	/// <summary>
	/// Holds the bytes from the last successful ReadBinaryData callback; it is set only on success,
	/// so it is cleared before the first request.
	/// </summary>
	private byte[] _data;

	/// <summary>
	/// Three-state result of a binary read: NONE while pending, TRUE on success, FALSE on failure;
	/// the wait loops spin while it is NONE.
	/// </summary>
	private enum OnSavedGameDataReadStates
	{
		NONE,TRUE,FALSE
	}

	private OnSavedGameDataReadStates onSavedGameDataRead;

	public override void Execute ()
	{
		// Retain keeps the command alive after Execute returns, because the result arrives over
		// several frames; the Release at the end of the coroutine finishes it.
		Retain ();
		coroutineExecutor.Execute (CheckGlobalSavesAndroid ());


	}

	IEnumerator CheckGlobalSavesIOS ()
	{
		this.iCloudUseExample._iCloudData = null;
		Log.Write ("обнуляем предыдущие глобальные данные");
		this.iCloudUseExample.GetString (SaveLoadDelete._user.name + "SaveDate");
		Log.Write ("подгружаем дату глобального сохранения");
		// Polls once per frame until the iCloud helper fills _iCloudData; the loop has no timeout.
		while (this.iCloudUseExample._iCloudData == null) {
			Log.Write ("CorWaitGlobalSaveDate");
			yield return new WaitForEndOfFrame ();
		}

		if (this.iCloudUseExample._iCloudData != null && !this.iCloudUseExample._iCloudData.IsEmpty) {

			model.globalSavesDate = this.iCloudUseExample._iCloudData.stringValue;

		}

		// The save file is fetched only when a date was found; otherwise
		// globalSavesFileAviliability keeps whatever value it already had.
		if (model.globalSavesDate != string.Empty) {


			this.iCloudUseExample._iCloudData = null;
			Log.Write ("обнуляем предыдущие глобальные данные");
			this.iCloudUseExample.GetBytes (SaveLoadDelete._user.name);
			Log.Write ("грузи глобальные данные (файл)");
			while (this.iCloudUseExample._iCloudData == null) {
				Log.Write ("CorWhaitGlobalSave");
				yield return new WaitForEndOfFrame ();
			}
			if (this.iCloudUseExample._iCloudData != null && !this.iCloudUseExample._iCloudData.IsEmpty) {
				try {
					Stream streamWrite = new MemoryStream (this.iCloudUseExample._iCloudData.bytesValue);
					StreamReader sr = new StreamReader (streamWrite);
					string line;
					line = sr.ReadLine ();
					User _user = new User (line);
					sr.Close ();
					streamWrite.Close ();
					// A save counts as available only if it holds at least one character and,
					// checked below, its name matches the current user.
					if (_user == null || _user.characters == null || _user.characters.Count < 1) {
						
						model.globalSavesFileAviliability = false;
					} else {
						
						model.globalSavesFileAviliability = true;
					}
					Log.Write ("_user.name = " + _user.name);
					Log.Write ("SAVELOAD.USER.mane = " + SaveLoadDelete._user.name);
					if (_user.name != SaveLoadDelete._user.name) {
						Log.Write ("file is  NOT convertable to USER");
						model.globalSavesFileAviliability = false;
					} 
				} catch (System.Exception e) {
					Log.Write ("file is  NOT convertable to USER");
					Log.Error (e.ToString ());
					model.globalSavesFileAviliability = false;
				}
			} 
		} 
		Log.Write ("globalSavesFileAviliability =" + model.globalSavesFileAviliability.ToString ());
		Log.Write ("globalSavesDate =" + model.globalSavesDate.ToString ());
		Release ();
		yield return null;
	}

	IEnumerator CheckGlobalSavesAndroid ()
	{ 
		Log.Write ("обнуляем данные по файлу который придет при запросе");
		// Clears results from any earlier run, so the wait loop below cannot pass on a stale TRUE
		// or FALSE from a previous request.
		model.savedGameClient = null;
		model._game = null;
		model.OnSavedGameOpened = Autorization_LoadModel.OnSavedGameOpenedStates.NONE;
		_data = null;
		model.globalSavesDate = string.Empty;
		Log.Write ("запрашивайм файл с датой сохранения");
		dispatcher.Dispatch (EventGlobal.E_OpenGoogleSaveGameCommand, SaveLoadDelete._user.name + "SaveDate");
		Log.Write ("ждем ответа от гугла");
		// The callback in OpenGoogleSaveGameCommand sets this flag to TRUE or FALSE; until then
		// the coroutine yields every frame.
		while (model.OnSavedGameOpened == Autorization_LoadModel.OnSavedGameOpenedStates.NONE) {
			yield return new WaitForEndOfFrame ();
		}
		Log.Write ("если нашелся файл с датой сохранения");
		if (model.OnSavedGameOpened == Autorization_LoadModel.OnSavedGameOpenedStates.TRUE) {
			// Reset before reading, so the loop waits for this read's callback and not an earlier
			// one.
			onSavedGameDataRead = OnSavedGameDataReadStates.NONE; 

			LoadGameData (model._game); 
			Log.Write ("ждем пока прочитается файл ");
			while (onSavedGameDataRead == OnSavedGameDataReadStates.NONE) {
				
				yield return new WaitForEndOfFrame ();
			} 
			if (onSavedGameDataRead == OnSavedGameDataReadStates.TRUE) {
				Log.Write ("конвертим строку");
				// The date file holds plain UTF-8 text; it is stored as-is, and CompareDateCommand
				// later reads it as fixed-position digits.
				string theString = System.Text.Encoding.UTF8.GetString (_data);

                model.globalSavesDate = theString;

			}

			// The date stays empty when the date file was missing or could not be read, and then
			// the save file lookup is skipped.
			if (model.globalSavesDate != string.Empty) {
				Log.Write ("дата не пустая");
				Log.Write ("ВОООТ дата = " + model.globalSavesDate); 

				// Repeats the reset made before the first request, because both lookups share the
				// model's flags; availability starts false, so every failure path below leaves it
				// false.
				model.savedGameClient = null;
				model._game = null;
				model.OnSavedGameOpened = Autorization_LoadModel.OnSavedGameOpenedStates.NONE;
				model.globalSavesFileAviliability = false;
                Log.Write(" //открываем файл С сохраненками");
                dispatcher.Dispatch(EventGlobal.E_OpenGoogleSaveGameCommand, SaveLoadDelete._user.name);
				while (model.OnSavedGameOpened == Autorization_LoadModel.OnSavedGameOpenedStates.NONE) {
					yield return new WaitForEndOfFrame ();
				}
                Log.Write("  //если нашелся файл с сохраненками");
                if (model.OnSavedGameOpened == Autorization_LoadModel.OnSavedGameOpenedStates.TRUE) {
					onSavedGameDataRead = OnSavedGameDataReadStates.NONE;
                    Log.Write(" //загружаем файл ");
                    LoadGameData (model._game);
                    Log.Write("  //ждем пока прочитается файл ");
					while (onSavedGameDataRead == OnSavedGameDataReadStates.NONE) {
						yield return new WaitForEndOfFrame ();
					}
                    Log.Write("//если файл с сохраненками прочелся");

                    if (onSavedGameDataRead == OnSavedGameDataReadStates.TRUE) {
						if (_data != null) {
							try {
								Stream streamWrite = new MemoryStream (_data);
								StreamReader sr = new StreamReader (streamWrite);
								string line;
								// Only the first line is used; a User is built from it, and any
								// exception while reading or parsing marks the save unavailable.
								line = sr.ReadLine ();

								
								User _user = new User (line);

								sr.Close ();
								streamWrite.Close ();

								if (_user == null || _user.characters== null || _user.characters.Count<1) {
									
									model.globalSavesFileAviliability = false;
								} else {
									
									model.globalSavesFileAviliability = true;
								}
                                Log.Write("_user.name = " + _user.name);
                                Log.Write("SAVELOAD.USER.mane = " + SaveLoadDelete._user.name);
								// A file that parses but carries a different user name is
								// rejected, even if it has characters.
								if (_user.name != SaveLoadDelete._user.name) {
                                    Log.Write("file is  NOT convertable to USER");
									model.globalSavesFileAviliability = false;
								} 

							} catch (System.Exception e) {
                                Log.Write("file is  NOT convertable to USER");
								Log.Error (e.ToString ());
								model.globalSavesFileAviliability = false;
							} 
						}
					} else {
						model.globalSavesFileAviliability = false;
					}
				}
			}
		}
		Log.Write ("model.globalSavesFileAviliability ============== " + model.globalSavesFileAviliability);
		Log.Write ("model.globalSavesDate ================== " + model.globalSavesDate);

		// Every path through the lookups ends here, so the command is released once the coroutine
		// finishes.
		Release ();
		yield return null;

	}

	void LoadGameData (ISavedGameMetadata game)
	{
		// The read goes through the PlayGamesPlatform singleton's client, not
		// model.savedGameClient; the result comes back in OnSavedGameDataRead.
		ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData (game, OnSavedGameDataRead);
	}

	/// <summary>
	/// Callback for ReadBinaryData; it stores the data only on success, then sets
	/// onSavedGameDataRead, which ends the waiting loop.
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
