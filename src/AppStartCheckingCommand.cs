/*
 * Chooses between the tutorial and the normal game at startup. It uses the TutorialPlayGame flag
 * together with the local and global save availability held in the injected
 * Autorization_LoadModel, and those flags are read here, so they need to be set before this
 * command executes. A player with no flag and no save of either kind gets all tutorials reset, a
 * tutorial_start analytics event and a tutorial level with a preset item loadout. Every other
 * player goes through LoadUsualGame, which dispatches a success or reject event depending on
 * whether the platform user is already authenticated.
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

public class AppStartCheckingCommand : BaseCommand
{

  [Inject] public ITurnManager turnManager { get; private set; }

  [Inject] public I_ItemManager itemManager { get; private set; }

  [Inject] public CharacterBuildModel charBuildModel { get; private set; }

  [Inject] public Autorization_LoadModel model { get; private set; }

  public override void Release()
  {
    Application.runInBackground = true;
    base.Release();
  }

  public override void Execute()
  {
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
    Retain();
    
    // проверка на первый запуск и вообще на то, есть ли сейв
    if (PlayerPrefs.GetInt("TutorialPlayGame", 0) == 0 && !model.localSavesFileAviliability && !model.globalSavesFileAviliability)
    {
      Release();
      SavesConst.ResetTutorialAll(); // if new player started, every tutorial must be reseted because they may try another game
      AnalyticManager.ReportEvent("tutorial_start");
      LoadTutorial();
    }
    else
    {
      // если есть любое сохранение, игра запускается как обычно
      if(model.localSavesFileAviliability || model.globalSavesFileAviliability)
      {
        // если на устройстве нет обучения, а в global трае - придется качать
        if(PlayerPrefs.GetInt("TutorialPlayGame", 0) == 0)
        {
          SavesConst.SetTutorialAll();
          LoadUsualGame();
          Release();
          return;
        }
      }

      LoadUsualGame();
      Release();
    }

}

  private void LoadTutorial()
  {
    charBuildModel.UpdateField(new CharacterBuildModel());
    charBuildModel.isTutorial = true;
    // Gives the tutorial character 5 AidItem, 10 teleporter and 5 assault_grenade entries.
    // activeItems holds one prefab name per unit, so 20 strings are added in all.
    int defaultIndex = 5;
    CharacterItemModel cim = WeaponsManager.instance.GetItem("AidItem");

    for (int k = 0; k < defaultIndex; k++)
      charBuildModel.activeItems.Add(cim.itemPrefabName);

    defaultIndex = 10;
    cim = WeaponsManager.instance.GetItem("teleporter");
    for (int k = 0; k < defaultIndex; k++)
      charBuildModel.activeItems.Add(cim.itemPrefabName);

    defaultIndex = 5;
    cim = WeaponsManager.instance.GetItem("assault_grenade");
    for (int k = 0; k < defaultIndex; k++)
      charBuildModel.activeItems.Add(cim.itemPrefabName);
    // The injected build model is also passed to the static instance's UpdateField, so code
    // reading CharacterBuildModel.instance gets the tutorial loadout.
    CharacterBuildModel.instance.UpdateField (charBuildModel);
      
    dispatcher.Dispatch (EventGlobal.E_LoadLevel, new LevelLoadModel (1, 1, false, false));
  }

  private void LoadUsualGame()
  {
    // Only reads the current authentication state; no sign-in is attempted here. On success the
    // user name is stored in SaveLoadDelete._user and sent with the success event. On failure,
    // whatever userName the platform reports is sent with the reject event.
    if (Social.localUser.authenticated)
    {
      Log.Write("Authentication successful", new string[0]);
      string str = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;
      Log.Write(str, new string[0]);
      string str1 = Social.localUser.userName;

      SaveLoadDelete._user.name = str1;
      dispatcher.Dispatch(EventGlobal.E_LoadProgressWithAutorizationSuccess, str1);
    }
    else
    {
      Log.Write("Authentication failed", new string[0]);
      string userName = Social.localUser.userName;
      dispatcher.Dispatch(EventGlobal.E_LoadProgressWithAutorizationReject, userName);
    }
  }
}
