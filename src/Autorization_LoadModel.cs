/*
 * Shared state for save loading: whether local and cloud saves exist and their dates, the
 * saved-game client and opened metadata, and a three-state result of opening a saved game that
 * starts as NONE.
 */
using UnityEngine;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;

public class Autorization_LoadModel
	{
	public string localSavesDate = string.Empty;
	public bool localSavesFileAviliability = false;
	public string globalSavesDate = string.Empty;
	public bool globalSavesFileAviliability = false;

	public ISavedGameClient savedGameClient;
	public ISavedGameMetadata _game;
	public enum OnSavedGameOpenedStates
		{
		NONE = 0,
		TRUE = 1,
		FALSE = 2
		}
	public OnSavedGameOpenedStates OnSavedGameOpened = OnSavedGameOpenedStates.NONE;
	}
