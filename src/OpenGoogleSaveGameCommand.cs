/*
 * Opens a Google Play saved game whose file name arrives as the event payload, and reports the
 * outcome through Autorization_LoadModel. The metadata goes to model._game, and OnSavedGameOpened
 * becomes TRUE or FALSE; the save commands' coroutines poll that flag.
 */
using UnityEngine;
using GooglePlayGames.BasicApi.SavedGame;
using strange.extensions.command.impl;

public class OpenGoogleSaveGameCommand : BaseCommand
{

    [Inject]
    public Autorization_LoadModel model { get; private set; }

    public override void Execute()
    {
        if (eventData.data != null)
        {
            // A payload that is not a string becomes null through the as cast.
            OpenSavedGame(eventData.data as string);
        }
    }


    void OpenSavedGame(string filename)
    {
        model.savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
        // Reads from the cache or the network, and on a conflict keeps the version with the
        // longest playtime.
        model.savedGameClient.OpenWithAutomaticConflictResolution (filename, GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork, GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
    }

    public void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
            Debug.Log("handle reading or writing of saved game.");
            model._game = game;
            model.OnSavedGameOpened = Autorization_LoadModel.OnSavedGameOpenedStates.TRUE;
        }
        else
        {
            // handle error
            Debug.Log("handle error");
            model.OnSavedGameOpened = Autorization_LoadModel.OnSavedGameOpenedStates.FALSE;
        }
    }
}
