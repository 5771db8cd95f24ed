/*
 * Offline start path: if PlayerPrefs holds a "UserName", that becomes the current user's name and
 * local progress is loaded; otherwise the character-creation screens are shown.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class LoadProgressWithoutAutorizationCommand : BaseCommand
{
	public override void Execute ()
	{
		Log.Write ("Load Witout Internet");
		if (PlayerPrefs.GetString ("UserName", string.Empty) != string.Empty) {
			Log.Write ("Load +");
			SaveLoadDelete._user.name = PlayerPrefs.GetString ("UserName", string.Empty);
			dispatcher.Dispatch (EventGlobal.E_LoadProgressFromLocalStorage);
		} else {
			Log.Write ("Load -");
			dispatcher.Dispatch (EventGlobal.E_UIBorderScreenShow);
			dispatcher.Dispatch (EventGlobal.E_UICreateCharacterShow);
		}
	}
}
