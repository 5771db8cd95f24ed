/*
 * Decides at app load whether to start the tutorial or go to authorization, based on the
 * PlayerPrefs flag TutorialPlayGame. On a first run (flag 0), Execute retains the command and
 * dispatches a yes/no popup. The popup callback either marks every tutorial as seen or leaves the
 * flag alone, and then calls loadgame. loadgame rereads the same flag, so a No sends the player to
 * authorization and a Yes loads level 1 in tutorial mode. Release also turns on running in the
 * background.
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

#region using devtodev analytic
using DevToDev;
#endregion

public class AppLoadCommand : BaseCommand
	{

  [Inject] public ITurnManager turnManager { get; private set; }

  [Inject] public I_ItemManager itemManager { get; private set; }

  [Inject] public CharacterBuildModel charBuildModel { get; private set; }

  [Inject] public Autorization_LoadModel model { get; private set; }

  public override void Release()
    {
    Application.runInBackground = true;
    base.Release ();
    }

  public override void Execute ()
  {
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
    // Retain keeps the command alive until the popup is answered. Release then comes either from
    // the popup callback or right after the direct loadgame call.
    Retain ();


    if (PlayerPrefs.GetInt ("TutorialPlayGame", 0) == 0)
    {
      PopUpModel model = new PopUpModel (PopUpModel.PopUpType.PopUpYesNo, texts.GetLocalizationText ("ui.tutorial"), texts.GetLocalizationText ("ui.tutorial.startmessage"), (result) => 
      {
        Log.Warning ("popup Result:" + result.status + " - " + result.text);
        Release ();
        // Any answer other than Yes marks all fourteen tutorial flags as done and saves them, so
        // loadgame below reads TutorialPlayGame as 1 and dispatches authorization.
        if (result.status != PopUpReturnModel.PopUpReturn.PopUpPressYes)
        {
          
          PlayerPrefs.SetInt ("TutorialPlayGame", 1);
          PlayerPrefs.SetInt ("TutorialCreateCharacter", 1);
          PlayerPrefs.SetInt ("TutorialInventory", 1);
          PlayerPrefs.SetInt ("TutorialCamera", 1);
          PlayerPrefs.SetInt ("TutorialNextTurn", 1);
          PlayerPrefs.SetInt ("TutorialMove", 1);
          PlayerPrefs.SetInt ("TutorialCity", 1);
          PlayerPrefs.SetInt ("TutorialQuest", 1);
          PlayerPrefs.SetInt ("TutorialEnemy", 1);
          PlayerPrefs.SetInt ("TutorialAim", 1);
          PlayerPrefs.SetInt ("TutorialHealing", 1);
          PlayerPrefs.SetInt ("TutorialTerminal", 1);
          PlayerPrefs.SetInt ("TutorialTimeEvent", 1);
          PlayerPrefs.SetInt ("TutorialCooldown", 1);
          PlayerPrefs.Save ();
        }
        loadgame ();
      },
        (Sprite)null,
        default(Color),
        true);
      dispatcher.Dispatch (EventGlobal.E_UIPopUpShow, model);
      return;
    }

    // The flag is already set, so no popup is needed; loading runs at once and the retained
    // command is released.
    loadgame ();
    Release ();
    }

  private void loadgame()
    {
    // Rereads the flag instead of taking a parameter. After a Yes it is still 0, so a fresh
    // CharacterBuildModel is applied with isTutorial set and level 1 is loaded.
    if (PlayerPrefs.GetInt ("TutorialPlayGame", 0) == 0)
      {
      charBuildModel.UpdateField (new CharacterBuildModel ());
      charBuildModel.isTutorial = true;
      dispatcher.Dispatch (EventGlobal.E_LoadLevel, new LevelLoadModel (1, 1, false, false));
      }
    else
      {
      dispatcher.Dispatch (EventGlobal.E_Autorization);
      }
    }
  }
