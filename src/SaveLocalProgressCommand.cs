/*
 * Writes the current user's progress to local storage by passing the user's name to
 * SaveLoadDelete.Save.
 */
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using GooglePlayGames;
using System.Xml.Serialization;

public class SaveLocalProgressCommand: BaseCommand
{
	public SaveLocalProgressCommand ()
	{
	}

	public override void Execute ()
	{
		SaveLoadDelete.Save (SaveLoadDelete._user.name);
	}
}
