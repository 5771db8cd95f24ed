/*
 * Reads the local save date from PlayerPrefs under the user name plus "SaveDate". If that date is
 * set and the user's .gd file exists under SaveLoadDelete.GetPatch(), it loads the file and marks
 * local saves available when the user has at least one character.
 */
using UnityEngine;
using System.IO;
using strange.extensions.command.impl;
using GooglePlayGames.BasicApi.SavedGame;
using System.Text;

public class CheckLocalSavesCommand : BaseCommand
{

	[Inject]
	public Autorization_LoadModel model { get; private set; }



	public override void Execute ()
	{
		Retain ();
		CheckLocalSaves ();
	}

	private void CheckLocalSaves ()
	{
		model.localSavesDate = PlayerPrefs.GetString (SaveLoadDelete._user.name + "SaveDate", string.Empty);
		if (model.localSavesDate != string.Empty && File.Exists (SaveLoadDelete.GetPatch () + "/User_" + SaveLoadDelete._user.name + ".gd")) {
			SaveLoadDelete.Load (SaveLoadDelete._user.name);
			// Availability is only ever set to true here and never cleared.
			if (SaveLoadDelete._user.characters.Count > 0) {
				model.localSavesFileAviliability = true;
			}
		}
		Log.Write ("localSavesFileAviliability =" + model.localSavesFileAviliability.ToString ());
		Log.Write ("localSavesDate =" + model.localSavesDate.ToString ());
		Release ();
	}
}
