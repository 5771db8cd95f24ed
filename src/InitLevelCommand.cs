/*
 * Prepares a freshly loaded level. It records when a daily mission started and initialises the map
 * and the turn manager. It picks tutorial state and background music from the chapter and mission
 * numbers. Finally it resets the rating counters and initialises each EnemyData and an optional
 * mine spawner in the scene.
 */
using System;
using strange.extensions.command.impl;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.dispatcher.api;
using System.Linq;

public class InitLevelCommand : BaseCommand 
{
	[Inject]public CharacterBuildModel charModel { get; private set; }
    [Inject]public ITurnManager turnManager { get; private set; }
	[Inject]public MapManager mapManager { get; private set; }
	
	public override void Execute ()
	{
		// For a daily, a matching entry gets its timestamp refreshed. A new entry is added only
		// when none matched and no subscription date later than now is stored. Either way the
		// character record is updated and saved.
		if (charModel.dailyToLoad != string.Empty) 
		{
			if (charModel.dailies_in_update == null)
				charModel.dailies_in_update = new List<SaveObjectStringString>();
			bool found = false;
			foreach (var item in charModel.dailies_in_update.ToArray()) 
			{
				if (item.key == charModel.dailyToLoad) 
				{
					found = true;
					item.value = DateTime.Now.ToString();
				}
			}
			if (SaveLoadDelete._user.subscriptionBuyingDate != string.Empty && DateTime.Parse(SaveLoadDelete._user.subscriptionBuyingDate) > DateTime.Now)
			{
			}
			else
			if (!found)
				charModel.dailies_in_update.Add(new SaveObjectStringString(charModel.dailyToLoad,DateTime.Now.ToString()));
			SaveLoadDelete._user.characters [SaveLoadDelete._user.lastPlayedCharacterId].UpdateField (charModel);
			dispatcher.Dispatch (EventGlobal.E_SaveProgress);
		}
		
		mapManager.InitOnLevel ();
		
        turnManager.Init();

		SFXManager.PlayBGM ("Music_quiet_mission");
		
		// Only chapter 1 mission 1, outside PvP and dailies, restarts the gameplay tutorial; every
		// other level marks all tutorials as done.
		if (charModel.chapterToLoad == 1 
		    && charModel.missionToLoad == 1 
		    && !charModel.isPVP 
		    && String.IsNullOrEmpty (charModel.dailyToLoad)) 
		{
       		SavesConst.ResetGamePlayTutorial ();
       		AnalyticManager.ReportEvent ("tutorial_start");
       	}
		else 
		{
			SavesConst.SetTutorialAll ();	
		}

		// Chapter 1 missions 7, 4, 3 and 5 each pass their own track to AddNewPlayBGM after the
		// quiet track started above.
		if (charModel.chapterToLoad == 1 
		    && charModel.missionToLoad == 7) 
		{
			SFXManager.AddNewPlayBGM ("Music_colony_mission");
		} 
		else if (charModel.chapterToLoad == 1 
		         && charModel.missionToLoad == 4) 
		{
			SFXManager.AddNewPlayBGM ("Music_luxury_mission");
		}
		else if (charModel.chapterToLoad == 1 
		         && charModel.missionToLoad == 3) 
		{
			SFXManager.AddNewPlayBGM ("Music_laboratory_mission");
		}
		else if (charModel.chapterToLoad == 1 
		         && charModel.missionToLoad == 5) 
		{
			SFXManager.AddNewPlayBGM ("Music_terminal");
		}
		
		if (RatingModel.instance != null) 
			RatingModel.instance.ClearCurrentMurdersAndSteps ();
        
        foreach (EnemyData e in GameObject.FindObjectsOfType<EnemyData>())
            e.Init();

		Daily2MinesSpawner daileSpawner = GameObject.FindObjectOfType<Daily2MinesSpawner> ();
		if (daileSpawner != null) 
		{
			daileSpawner.Spawn ();
		}

	}
}
