using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

/// <summary>
/// The authorization step of the app load: signs in as AutorizationSimpleCommand does, then loads
/// the progress with authorization on success (the saves are compared) or without it on failure.
/// </summary>
public class AutorizationCommand : BaseCommand
{
  public override void Execute ()
  {
    // Authenticate completes asynchronously, so the command is retained until the callback calls
    // Release on either outcome.
    Retain ();
    Autorization ();
  }

  public void Autorization()
  {
    PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().RequireGooglePlus().Build();
    PlayGamesPlatform.InitializeInstance(config);
    PlayGamesPlatform.DebugLogEnabled = true;
    PlayGamesPlatform.Activate();
    Social.localUser.Authenticate((bool success) => {
      if (success)
      {
        Log.Write("Authentication successful", new string[0]);
        string userName = Social.localUser.userName;
        SaveLoadDelete._user.name = userName;
        dispatcher.Dispatch(EventGlobal.E_LoadProgressWithAutorizationSuccess, userName);
      }
      else
      {
        Log.Write("Authentication failed", new string[0]);
        dispatcher.Dispatch(EventGlobal.E_LoadProgressWithAutorizationReject, Social.localUser.userName);
      }
      Release ();
    });
  }
}
