/*
 * Base class for turn actions: perform is the coroutine that runs one action from start to end,
 * and subclasses supply Enter, Update, Exit and EarlyCompletion. perform first waits for the
 * camera, using player.cameraShowMe as a flag that CameraStart clears and CameraUpdate waits on.
 * It then steps the player out of cover, runs Enter, drives Update while the player lives, runs
 * Exit, puts the player back into cover and redraws the movement highlight. Callers poll finished
 * to learn when the action is over. The constructor also chains tutorial screens so that finishing
 * one dispatches the next.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public abstract class Action: ActionInterface
{
	public string name; // название действия
    /// <summary>
    /// The four tutorial models form a chain wired in the constructor: Aim opens Healing when
    /// finished, Healing opens Terminal and Terminal opens ParallelWorld; Aim itself is dispatched
    /// from CameraStart.
    /// </summary>
    private UITutorialModel modeTutorialHealing = new UITutorialModel("TutorialHealing", 7);
    private UITutorialModel modeTutorialAim = new UITutorialModel("TutorialAim", 6);
    private UITutorialModel modeTutorialTerminal = new UITutorialModel("TutorialTerminal", 8);
    private UITutorialModel modelTutorialParallelWorld = new UITutorialModel("TutorialParallelWorld", 9);
    public Action(Player _player)
    {
        earlyCompletion = false;
        player = _player;
        player.EndAttack = false;
        // Only the Terminal tutorial sets blockControll and clears destroyCanvas; the other models
        // keep their defaults.
        modeTutorialTerminal.blockControll = true;
        modeTutorialTerminal.destroyCanvas = false;
        modeTutorialTerminal.finishCallback = () =>
        {
            // Each link fires only while a GameManager exists and its wined flag is false, so the
            // chain stops once wined is set.
            if(GameManager.instance != null && !GameManager.instance.wined)
            {
                MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialParallelWorld, modelTutorialParallelWorld);
            }
        };
        modeTutorialHealing.finishCallback = () =>
        {
            if (GameManager.instance != null && !GameManager.instance.wined)
            {
                MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialTerminal, modeTutorialTerminal);
            }
        };
        modeTutorialAim.finishCallback = () =>
        {
            if (GameManager.instance != null && !GameManager.instance.wined)
            {
                MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialHealing, modeTutorialHealing);
            }
        };
    }

    public int actionPoints; // ресурс, расходуемый при выполнении действия
    public Player player; // игрок, для которого выполняется действие

    public bool finished = false; // выполнено действие или нет
    public bool started = false; // началось выполнение действия или нет

    public string descriptionLocalizationKey { get; protected set; }
    protected Player latePlayer;
    protected bool earlyCompletion;
    protected bool dontReturnOD;

    /// <summary>
    /// Что выполняется при старте действия
    /// </summary>
    public abstract void Enter();

    /// <summary>
    /// Что выполняется во время действия
    /// </summary>
    /// <returns></returns>
    public abstract IEnumerator Update();

    /// <summary>
    /// Что выполняется по завершению
    /// </summary>
    public abstract void Exit();

    public abstract void EarlyCompletion();

    public virtual void CameraStart()
    {
        // cameraShowMe is cleared here and set back by the camera callback; CameraUpdate, and
        // therefore perform, waits on it before Enter runs.
        player.cameraShowMe = false;
        CameraToPositionModel model = new CameraToPositionModel();
        model.position = player.transform.position;
        model.callback = () =>
        {
            player.cameraShowMe = true;
            // Only for players tagged Enemy does the camera arrival also start the tutorial chain
            // with the Aim screen.
            if (player.tag == "Enemy")
            {
                MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialAim, modeTutorialAim);
            }
        };
        Log.Write(this.ToString());
        MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPositionIfNoOnScreen, model);
    }
    public virtual IEnumerator CameraUpdate()
    {
        // Polls every 0.1 s with no timeout, so an override that dispatches no camera event must
        // set cameraShowMe itself, as Idle and Attack without a target do.
        while (player.cameraShowMe != true)
        {
            yield return new WaitForSeconds(0.1f);
        }
        yield break;
    }

    /// <summary>
    /// Что происходит пр раннем завершении
    /// </summary>
    public virtual void EarlyCompletion(bool dontReturnOD)
    {
        // The parameter shadows the dontReturnOD field, and the field is not changed; the
        // subclass's EarlyCompletion runs only when the argument is false.
        if (!dontReturnOD)
        {
            EarlyCompletion();
        }
    }

    /// <summary>
    /// Сам процесс происходит здесть
    /// </summary>
    public IEnumerator perform()
    {
        // A dead player skips the whole action but still gets started and finished set, so code
        // polling finished does not wait forever.
        if (player.resultParams.HP <= 0)
        {
            started = true;
            finished = true;
            yield break;
        }
        finished = false;
        started = false;
		MapManager.instance.HideLine ();

        CameraStart();
        IEnumerator upd = CameraUpdate();
		// The camera coroutine is stepped by hand so the loop can stop once the player is
		// destroyed or HP reaches 0. MoveNext runs before those checks, so one more step is taken
		// on the frame they fail.
		while (upd.MoveNext() && player!=null && player.resultParams.HP>0) // выполняем действие
        {
            yield return upd.Current;
        }
        // If the player was destroyed during the camera wait, the action ends as finished without
        // Enter or Exit.
        if (player == null)
        {
            started = true;
            finished = true;
            yield break;
        }
        // Before acting, a player on a tile that gives defense plays ShelterOutAction and waits
        // for it; drones and the cover, turning, standing-up and idle actions skip this step.
        if (!player.IsDrone && !(this is ShelterAction) && !(this is Turninng) && !(this is Standup) && !(this is Idle))
        {
            ShieldInfo shieldInfo = Shield.GetInfo(player.onTile.transform);
            if (shieldInfo.defense)
            {
                ShelterAction action = new ShelterOutAction(player, shieldInfo);
                CoroutineExecutor.instance.Execute(action.perform());//выход из укрытия
                while (!action.finished)
                {
                    yield return null;
                }
            } 
        }
        Enter();
        upd = Update();
        
        // Update is driven the same way and stops early if the player dies, but Exit still runs
        // afterwards.
        while (upd.MoveNext() && player!=null && player.resultParams.HP > 0) // выполняем действие
        {
            yield return upd.Current;
        }

        if (name != null && name != string.Empty)
        {
            Log.Write(name);
        }
        else
        {
            Log.Write("No Action Name");
        }

        Exit();//метод для выполнения действия после завершения действия

        // After Exit the player goes back into cover after a 0.4 s pause, standing or crouched
        // depending on the shield. Move is excluded only here, so a move leaves cover first but
        // does not re-enter it.
        if (!player.IsDrone && !(this is ShelterAction) && !(this is Move) && !(this is Turninng) && !(this is Standup) && !(this is Idle))
        {
            ShieldInfo shieldInfo = Shield.GetInfo(player.onTile.transform);
            if (shieldInfo.defense)
            {
                ShelterAction action = null;
                if (shieldInfo.StandingShield())
                {
                    action = new StandingShelterAction(player, shieldInfo);
                }
                else
                {
                    action = new CrouchShelterAction(player, shieldInfo);
                }
                yield return new WaitForSeconds(0.4f);
                CoroutineExecutor.instance.Execute(action.perform());//вход в укрытие
                while (!action.finished)
                {
                    yield return null;
                }

            }
        }

        // If action points remain, movement range highlights are redrawn from the current tile.
        // The summon named Tech_T1_3 uses the summon variant with its owner's Player, and user
        // players also get the camera brought back to them.
        if (!(this is ShelterAction) && !(this is Idle) && !(this is Standup) && !(this is Turninng) && player.actionPoints > 0)
        {
			if (player.staticObject == false) {
				MapManager.instance.removeTileHighlights ();
				if (player.thisAI != null && player.thisAI.summon_name == "Tech_T1_3") {
					MapManager.instance.highlightTilesAtForSummon (player.onTile.indexList, player.resultParams.MovementRange,player.owner.GetComponent<Player>());
				} else {
					MapManager.instance.highlightTilesAt (player.onTile.indexList, player.resultParams.MovementRange);
				}
			}
            if (player is UserPlayer)
            {
                CameraToPositionModel model = new CameraToPositionModel(player.transform.position, null);
                MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPositionIfNoOnScreen, model);
            }
        }
        // Set last, after any cover action, so callers waiting on finished resume only once the
        // player has settled.
        finished = true;
    }

}
