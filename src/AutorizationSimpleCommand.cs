/*
 * Signs the player in to Google Play Games with saved games enabled and, on success, stores the
 * platform user name in SaveLoadDelete._user. Execute retains the command because authentication
 * finishes in a callback.
 */
using System.CodeDom;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class AutorizationSimpleCommand : BaseCommand
{
  /// <summary>
  /// Stays NaN when authentication fails; only the success branch overwrites it.
  /// </summary>
  private string userName = "NaN";

  public override void Execute ()
  {
    Retain ();
    Autorization ();
    }

  public void Autorization()
  {
    // 1 Создание конфигурации: включены сохраненные игры и требуется вход в G+
    PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().RequireGooglePlus().Build();
    // 2 Создание и активация инстанса: инициализация конфигурации
    PlayGamesPlatform.InitializeInstance(config);
    // 3 Режим тестирования
    PlayGamesPlatform.DebugLogEnabled = true;
    // 4 Активация:`PlayGamesPlatform`
    PlayGamesPlatform.Activate();
    // 5 Аутентификация с помошью локального юзера
    Social.localUser.Authenticate((bool success) => {
    if (success)
    {
      Log.Write("Authentication successful", new string[0]);
      string str = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;
      Log.Write(str, new string[0]);
      userName = Social.localUser.userName;
              SaveLoadDelete._user.name = userName;
    }
    else
    {
      Log.Write("Authentication failed", new string[0]);
    }
    // Release runs on both branches, so the retained command is freed whenever the callback fires.
    Release ();
  });
  }
}
