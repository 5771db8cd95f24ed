/*
 * Starts a level: reports a start_mission analytics event with the active scene name, advances the
 * turn when not networking, initialises every active EnemyGenerator and EnemySpawner, and starts a
 * four-step tutorial chain in which each step's finish callback dispatches the next.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

public class StartLevelCommand : BaseCommand
{
    [Inject]
    public ITurnManager turnManager { get; private set; }

    public override void Execute()
    {
        CharacterBuildModel data = eventData.data as CharacterBuildModel;

        // Offline play advances the turn here; networked play only reports analytics.
        if (networkCache.isNetworking == false)
        {
            // A null or non-CharacterBuildModel payload skips analytics but still advances the
            // turn.
            if (data != null && data.isTutorial == false)
            {
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("Location ", SceneManager.GetActiveScene().name);
                AnalyticManager.ReportEvent("start_mission", p);
            }
            turnManager.NextTurn(false, false);
        }
        else
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("Location ", SceneManager.GetActiveScene().name);
            AnalyticManager.ReportEvent("start_mission", p);
        }



        // FindObjectsOfType returns only active objects, so inactive generators and spawners are
        // not initialised.
        EnemyGenerator[] enemyGenerator = GameObject.FindObjectsOfType<EnemyGenerator>().ToArray();
        foreach (EnemyGenerator enemy in enemyGenerator)
            enemy.Init();

        EnemySpawner[] waveController = GameObject.FindObjectsOfType<EnemySpawner>().ToArray();
        foreach (EnemySpawner wave in waveController)
            wave.Init();


		//quest
		UITutorialModel modelTutorQuet = new UITutorialModel("TutorialQuest", 4);

		//nextturn
		UITutorialModel modelTutorNextTurn = new UITutorialModel("TutorialNextTurn", 3);
		modelTutorNextTurn.destroyCanvas = false;
		modelTutorNextTurn.finishCallback = () => {
			dispatcher.Dispatch(EventGlobal.E_TutorialQuest, modelTutorQuet);
		};

		//move
		UITutorialModel modelTutorCharacterMove = new UITutorialModel("TutorialMove", 2);
		modelTutorCharacterMove.destroyCanvas = false;

		modelTutorCharacterMove.finishCallback = () => {
			dispatcher.Dispatch(EventGlobal.E_TutorialNextTurn, modelTutorNextTurn);
		};

		//camera
		UITutorialModel modelTutorCamera = new UITutorialModel("TutorialCamera", 1);
		// The camera step blocks control and does not wait for a screen tap.
		modelTutorCamera.blockControll = true;
		modelTutorCamera.waitTapToScreen = false;

		modelTutorCamera.finishCallback = () => {
			dispatcher.Dispatch(EventGlobal.E_TutorialMove, modelTutorCharacterMove);
		};

		// The camera step goes first; the chain then runs move, next turn, quest.
		dispatcher.Dispatch(EventGlobal.E_TutorialCamera, modelTutorCamera);
    }
}
