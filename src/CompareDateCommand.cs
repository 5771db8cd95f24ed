/*
 * Chooses where progress is loaded from, using the flags and dates that the local and global save
 * checks left in Autorization_LoadModel. When both files are available and both dates are set, the
 * newer date wins; ties and dates that cannot be parsed go to local. Otherwise the side that has
 * both a file and a date is used. With nothing usable, it shows the character-creation screens.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System;

public class CompareDateCommand : BaseCommand
{

	[Inject]
	public Autorization_LoadModel model { get; private set; }

	public override void Execute ()
	{
		Compare ();
	}

	public void Compare ()
	{
		Log.Write ("StartCompare");
		if (model.localSavesFileAviliability && model.globalSavesFileAviliability) {
			Log.Write ("model.localSavesFileAviliability && model.globalSavesFileAviliability is Availible");
			if (model.localSavesDate != string.Empty && model.globalSavesDate != string.Empty) {
				Log.Write ("model.localSavesDate != empty && model.globalSavesDate != empty");
				// CheckDataSave returns true when the local date is at least as new, so equal
				// dates load from local.
				if (CheckDataSave (model.localSavesDate, model.globalSavesDate)) {
					Log.Write ("Loadfromlocal-Compare");
					dispatcher.Dispatch (EventGlobal.E_LoadProgressFromLocalStorage);
				} else {
					Log.Write ("LoadfromGlobal-Compare");
					dispatcher.Dispatch (EventGlobal.E_LoadProgressFromGlobalStorage);
				}
			} else if (model.localSavesDate != string.Empty) {
				Log.Write ("FILES is aviliable but DATE just LOCAL - load from local");
				dispatcher.Dispatch (EventGlobal.E_LoadProgressFromLocalStorage);
			} else if (model.globalSavesDate != string.Empty) {
				Log.Write ("FILES is aviliable but DATE just GLOBAL - load from GLOBAL");
				dispatcher.Dispatch (EventGlobal.E_LoadProgressFromGlobalStorage);
			} else {
				Log.Write ("FILES is aviliable but DATEs is Empty");
				FirstTimeLoad ();
			}
		} else if (model.localSavesFileAviliability) {
			if (model.localSavesDate != string.Empty) {
				Log.Write ("Loadfromlocal");
				dispatcher.Dispatch (EventGlobal.E_LoadProgressFromLocalStorage);
			} else {
				Log.Write ("No Local Saves date");
				FirstTimeLoad ();
			}
		} else if (model.globalSavesFileAviliability) {
			if (model.globalSavesDate != string.Empty) {
				Log.Write ("LoadfromGlobal");
				dispatcher.Dispatch (EventGlobal.E_LoadProgressFromGlobalStorage);
			} else {
				Log.Write ("No Global Saves date");
				FirstTimeLoad ();
			}
		} else {
			Log.Write ("No Saves files");
			FirstTimeLoad ();
		}
	}

	/// <summary>
	/// Runs when no save can be loaded; LoadProgressWithoutAutorizationCommand dispatches the same
	/// two events.
	/// </summary>
	public void FirstTimeLoad ()
	{
		Log.Write ("FirsTime");
		dispatcher.Dispatch (EventGlobal.E_UIBorderScreenShow);
		dispatcher.Dispatch (EventGlobal.E_UICreateCharacterShow);

	}

	public bool CheckDataSave (string _localData, string _globalData)
	{
		Log.Write (_localData.Substring (0, 4));
		try {
			// Dates are read as fixed-position digits: characters 0-3 are the year, 4-5 the month,
			// 6-7 the day, 8-9 the hour and 10-11 the minute. Anything after that is ignored, and
			// seconds are fixed at 10 on both sides, so the comparison is only to the minute.
			DateTime _timeNow = new DateTime (int.Parse (_localData.Substring (0, 4)), int.Parse (_localData.Substring (4, 2)), int.Parse (_localData.Substring (6, 2)), int.Parse (_localData.Substring (8, 2)), int.Parse (_localData.Substring (10, 2)), 10);
			DateTime _currentTime = new DateTime (int.Parse (_globalData.Substring (0, 4)), int.Parse (_globalData.Substring (4, 2)), int.Parse (_globalData.Substring (6, 2)), int.Parse (_globalData.Substring (8, 2)), int.Parse (_globalData.Substring (10, 2)), 10);

			if (_timeNow >= _currentTime) {
				Log.Write (">=");
				return true;
			} else {
				Log.Write (_timeNow + "!>=" + _currentTime);
				return false;
			}
		} catch (Exception e) {

			Log.Error (e.ToString ());
			// A short or non-numeric date, or out-of-range parts, throw inside the try and fall
			// back to local.
			return true;
		}
	}
}
