/*
 * Decides whether the "Parallel World" button should blink by checking the object on the tile
 * selected in the active panel. It dispatches E_EnableBlinkParallelWorldButton or
 * E_DisableBlinkParallelWorldButton, and the two blink commands below handle those events. It
 * reads the singleton MenuView, ActivePanelController, MapManager, BalanceManager and TurnManager.
 * When no tile is selected, nothing is dispatched and the button keeps its previous state.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;

/// <summary>
///  Включает или выключает кнопку "Параллельного мира" в зависимости от выбраного врага
/// </summary>
public class CheckParallelWorldActivationCommand : BaseCommand
{
    private const string RANGE_KEY = "ParallelWorld.Range";
    private MenuView menuView;

    public override void Execute()
    {
        if (MenuView.instance != null)
        {
            menuView = MenuView.instance;
            Tile currentTile = ActivePanelController.instance.activeTile;
            if (currentTile != null)
            {
                IngameObject hittedObject = MapManager.instance.TileToIngameObject(currentTile);
                if (hittedObject != null)
                {
                    // Параллельный мир нельзя вызвать на отключённую турель или на прирученный игроком объект
                    bool dumbCondition = false;
                    // The selected tile is looked up again for each test. dumbCondition becomes
                    // true only when the object has an AIPlayer_Enemy_turret that is disabled or
                    // whose player is under control. Objects without a turret component pass this
                    // test.
                    if (MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile) != null &&
                        MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile).GetComponent<AIPlayer_Enemy_turret>() != null &&
                        (MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile).GetComponent<AIPlayer_Enemy_turret>().disabled ||
                         MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile).GetComponent<AIPlayer_Enemy_turret>().thisPlayer.isUnderControl))
                    {
                        dumbCondition = true;
                    }
                    // The range is read from balance data and compared against the squared
                    // distance below.
                    float range = BalanceManager.Instance.GetI(RANGE_KEY, 10);
                    Player mainplayer = TurnManager.instance.GetMainPlayer().GetComponent<Player>();

					// Blinking is enabled only when every test holds: the menu reports an active
					// player and exactly 12 points, the object is tagged "Enemy" and passes the
					// turret test, it is within range and visible to CanSeeTarget, and the main
					// player has no buffered or current action. With range 10, a distance of 9
					// passes (81 ≤ 100), while 11 fails (121).
					if (MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile) != null &&
                        menuView.PlayerActive && menuView.paraleleWorldPoints == 12 &&
                        MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile).tag == "Enemy" &&
                        dumbCondition == false &&
                        (TurnManager.instance.GetMainPlayer().transform.position - MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile).transform.position).sqrMagnitude <= range * (range) &&
                        mainplayer.CanSeeTarget(MapManager.instance.TileToIngameObject(ActivePanelController.instance.activeTile), 0, 180, 0) &&
                        mainplayer.actionsManager.actionsBuffer.Count == 0 &&
                        mainplayer.actionsManager.current == null )
                    {
                        dispatcher.Dispatch(EventGlobal.E_EnableBlinkParallelWorldButton);
                    }
                    else
                    {
                        dispatcher.Dispatch(EventGlobal.E_DisableBlinkParallelWorldButton);
					}
                }
                else
                {
                    // A selected tile with no object on it always disables the button.
                    Log.Write("There is no enemy at this tile");
                    dispatcher.Dispatch(EventGlobal.E_DisableBlinkParallelWorldButton);
                }
            }
        }
        else
        {
            Log.Error(("MenuView.instance == null"));
        }
    }
}
