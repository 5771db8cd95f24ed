/*
 * Runs a user-controlled player's turn in both offline and networked play. For each turn it picks
 * whether this client controls the player or replays it from server events. TurnStart and
 * TurnUpdate branch on the networking flag and on whether NetworkingPlayerNumber matches the local
 * PlayerNumber, then call local or network variants that wrap the base Player turn. In a networked
 * turn a skip timer counts down, and when it runs out the locally owned player gets an Idle.
 * Cached server events become buffered actions through EventSendNetAction, and the cache is
 * cleared after each pass.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserPlayer : Player
{
    [Header("UserPlayer")]
    public RuntimeAnimatorController gamePlayAnimatorController;

    private bool deadeCameraEvent = false;
    [HideInInspector]
    public float pvpSkipTimer;
    [HideInInspector]
    public float pvpSkipTimerStart = 30;
    [HideInInspector]
    public float pvpSkipTimerDeltaLate;

    public bool didnotKilledAnyOne = true;

    /// <summary>
    /// Sets the HP screen effect data, then chooses the start path. Networked turns refresh the
    /// enemy panel and reset the skip timer. The countdown text is shown only when this client owns
    /// the player; otherwise the flower panel closes and the network start runs. Offline turns
    /// enable the skip button and start locally.
    /// </summary>
    public override void TurnStart()
    {
        MainContextView.DispatchStrangeEvent(EventGlobal.E_HpScreenEffectSetData, this);

        if (NetworkingDataCacheModel.instance.isNetworking)
        {
            MainContextView.DispatchStrangeEvent(EventGlobal.E_TurnUpdate_EnemyPanel, this);

            // The timer is reset at every networked turn start on both sides, so TurnUpdate always
            // counts down from pvpSkipTimerStart.
            pvpSkipTimer = pvpSkipTimerStart;
            Log.Write("TIMER:" + pvpSkipTimer.ToString(), "color=red", "size=20");

            // When NetworkingPlayerNumber equals the cache's PlayerNumber, this client controls
            // the player, so local input drives the turn.
            if (NetworkingPlayerNumber == NetworkingDataCacheModel.instance.PlayerNumber)
            {
                MenuView.instance.PvPSkipText.gameObject.SetActive(true);
                TurnStartLocal();
            }
            else
            {
                MenuView.instance.PvPSkipText.gameObject.SetActive(false);
                if (ActivePanelController.instance != null)
                {
                    // CloseFlowerPanel returns an IEnumerator, so it runs as a coroutine started
                    // on this component.
                    StartCoroutine(ActivePanelController.instance.CloseFlowerPanel());
                }
                TurnStarNetwork();
            }
        }
        else
        {
            // On the offline path only skipButton is null-checked, so
            // ActivePanelController.instance must exist here.
            if (ActivePanelController.instance.skipButton != null)
            {
                ActivePanelController.instance.skipButton.enabled = true;
            }

            TurnStartLocal();
        }
    }

    public void ClearPvpSkipTimerDeltaLate()
    {
        pvpSkipTimerDeltaLate = 0;
    }

    /// <summary>
    /// In a networked turn, each update counts pvpSkipTimer down by unscaled time, so time scale
    /// does not slow it, and shows whole seconds. At or below zero it queues an Idle for a locally
    /// owned player. The update then runs the local or network variant, using the same ownership
    /// test as TurnStart.
    /// </summary>
    public override void TurnUpdate()
    {
        if (NetworkingDataCacheModel.instance.isNetworking)
        {
            if (pvpSkipTimer > 0)
            {
                pvpSkipTimer -= Time.unscaledDeltaTime;

                // The int cast truncates toward zero, e.g. 29.7 shows 29 and 0.4 shows 0.
                MenuView.instance.PvPSkipText.text = ((int)pvpSkipTimer).ToString();
            }
            else
            {
                if (NetworkingPlayerNumber == NetworkingDataCacheModel.instance.PlayerNumber)
                {
                    Player thisPlayer = this.GetComponent<Player>();

                    // Because the timer stays at or below zero on every later frame, the
                    // HaveAction("Idle") check keeps the Idle from being added each frame while
                    // one is reported.
                    if (thisPlayer != null && !thisPlayer.actionsManager.HaveAction("Idle"))
                    {
                        thisPlayer.actionsManager.AddAction(new Idle(thisPlayer, true), true);
                    }
                }
            }

            if (NetworkingPlayerNumber == NetworkingDataCacheModel.instance.PlayerNumber)
            {
                TurnUpdateLocal();
            }
            else
            {
                TurnUpdateNetwork();
            }
        }
        else
        {
            TurnUpdateLocal();
        }
    }

    /// <summary>
    /// Starts a turn that this client controls. It highlights reachable tiles, runs the base turn
    /// start, checks parallel-world activation and flies the camera to the player if it is off
    /// screen. The main player gets the user bar and a higher step count; any other player gets the
    /// helper bar. Both cases clear the clicked tile first.
    /// </summary>
    public void TurnStartLocal()
    {
        // Unity's overloaded equality makes this true for a destroyed component whose C# reference
        // still exists, so a destroyed player skips the whole turn start.
        if (this == null)
        {
            return;
        }

        // The highlight runs before base.TurnStart and uses the current tile's indexList with the
        // movement range.
        MapManager.instance.highlightTilesAt(onTile.indexList, resultParams.MovementRange);
        this.cameraShowMe = false;

        base.TurnStart();

        MainContextView.DispatchStrangeEvent(EventGlobal.E_CheckParallelWorldActivation);
        CameraToPositionModel ctp = new CameraToPositionModel(this.transform.position, null);
        MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPositionIfNoOnScreen, ctp);

        // The GameObject is compared with TurnManager's main player. That choice sets which bar
        // shows, whether PlayerActive is set, and whether the step count rises.
        if (this.gameObject == TurnManager.instance.GetMainPlayer())
        {
            if (onTile != null && CameraController.instance != null)
            {
                CameraController.instance.ClearClickedTile(onTile);
            }

            MenuView.instance.ShowUserBar();
            MenuView.instance.HideHelperBar();
            MenuView.instance.PlayerActive = true;

            if (RatingModel.instance != null)
            {
                // The count rises once per main-player turn start, e.g. three such turns raise it
                // by three.
                RatingModel.instance.currentStepCount++;
                Log.Write(RatingModel.instance.currentStepCount + " is current step count!");
            }
        }
        else
        {
            if (onTile != null && CameraController.instance != null)
            {
                CameraController.instance.ClearClickedTile(onTile);
            }

            MenuView.instance.HideUserBar();
            MenuView.instance.ShowHelperBar();
            MenuView.instance.PlayerActive = false;
        }
    }

    /// <summary>
    /// enemyTurn is cleared before the base update, which marks the turn as user controlled;
    /// TurnUpdateNetwork sets it back to true.
    /// </summary>
    public void TurnUpdateLocal()
    {
        ControlBlocker.instance.enemyTurn = false;

        base.TurnUpdate();
    }

    /// <summary>
    /// A remotely owned turn runs only the base start, with no tile highlight, camera flight or bar
    /// changes.
    /// </summary>
    public void TurnStarNetwork()
    {
        base.TurnStart();
    }

    /// <summary>
    /// Each update of a remotely owned turn blocks local control. It replays every cached server
    /// event whose PlayerNumber matches this player, logs and skips the rest, empties the cache and
    /// then runs the base update.
    /// </summary>
    public void TurnUpdateNetwork()
    {
        ControlBlocker.instance.enemyTurn = true;

        Player thisPlayer = this.GetComponent<Player>();

        // All events are used up in one pass: after the loop the whole list is cleared, so events
        // for other players are dropped, not kept.
        if (NetworkingDataCacheModel.instance.EventFromServer.Count > 0)
        {
            foreach (NetworkingEventJsonModel nejm in NetworkingDataCacheModel.instance.EventFromServer)
            {
                // A null entry is logged and skipped, and the rest of the pass goes on.
                if (nejm == null)
                {
                    Log.Error("eventData.data as NetworkingEventJsonModel == null");

                    continue;
                }

                Log.Write(" WWAIT FOR COMAND FROm SRVER");

                // Each event goes only to the player whose number it carries; the others are
                // logged with their data.
                if (nejm.PlayerNumber == thisPlayer.NetworkingPlayerNumber)
                {
                    this.EventSendNetAction(nejm);

                    Log.Write("nejm.PlayerNumber = " + nejm.PlayerNumber);
                    Log.Write("thisPlayer.NetworkingPlayerNumber" + thisPlayer.NetworkingPlayerNumber);
                }
                else
                {
                    Log.Write(" IT IS NOT OUR PLAYER");
                    Log.Write("nejm.PlayerNumber =- " + nejm.PlayerNumber);
                    Log.Write("thisPlayer.NetworkingPlayerNumber" + thisPlayer.NetworkingPlayerNumber);
                    Log.Write("njem data" + nejm.data.ToString());
                }
            }

            // The list is cleared after the foreach finishes, so it is never changed while being
            // enumerated.
            NetworkingDataCacheModel.instance.EventFromServer.Clear();
        }

        base.TurnUpdate();
    }

    /// <summary>
    /// Turns one server event into a buffered action for this player. Known keys are read from
    /// nejm.data into locals that hold defaults, then ActionName is matched against fixed names;
    /// since each name differs, at most one branch runs and an unknown name adds nothing. Branches
    /// that need a tile return with nothing buffered when the indices fall outside the map.
    /// </summary>
    public void EventSendNetAction(NetworkingEventJsonModel nejm)
    {
        Log.Write("EventSendNetAction");
        Log.Write("EventSendNetAction - nejm.data" + nejm.data.ToString());

        Player thisPlayer = this.GetComponent<Player>();

        if (nejm == null)
        {
            Log.Error("eventData.data as NetworkingEventJsonModel == null");

            return;
        }

        // Each local keeps its default when its key is absent, so an AddIdle event needs no tile,
        // skill or attack fields.
        string ActionName = string.Empty;
        string PlayerName = string.Empty;
        float TileIndexX = 0;
        float TileIndexY = 0;
        bool evade = false;
        int attackPower = 0;
        bool crit = false;

        int SkillSlot = 0;
        float Rand = 0;

        if (nejm.data["ActionName"] != null)
        {
            ActionName = (string)nejm.data["ActionName"];

            Log.Write("=====================================ActionName" + ActionName);
        }
        if (nejm.data["PlayerName"] != null)
        {
            PlayerName = (string)nejm.data["PlayerName"];
        }
        if (nejm.data["TileIndexX"] != null)
        {
            // Tile indices arrive as floats and are truncated to int when indexing the map, e.g.
            // 3.9 selects index 3.
            TileIndexX = (float)nejm.data["TileIndexX"];
        }
        if (nejm.data["TileIndexY"] != null)
        {
            TileIndexY = (float)nejm.data["TileIndexY"];
        }
        if (nejm.data["evade"] != null)
        {
            evade = (bool)nejm.data["evade"];
        }
        if (nejm.data["attackPower"] != null)
        {
            attackPower = (int)nejm.data["attackPower"];
        }
        if (nejm.data["crit"] != null)
        {
            crit = (bool)nejm.data["crit"];
        }

        if (nejm.data["SkillSlot"] != null)
        {
            SkillSlot = (int)nejm.data["SkillSlot"];
        }

        if (nejm.data["Rand"] != null)
        {
            Rand = (float)nejm.data["Rand"];
        }

        if (ActionName == "AddMove")
        {
            Log.Write("Make Action Move received to save and act:" + TileIndexX + " " + TileIndexY, "color=yellow", "size=20");

            // Unlike the other tile branches, AddMove never returns early: currentTile starts as
            // the player's own tile and keeps that value if the lookup throws any exception. So
            // indices beyond the map still buffer a move, aimed at where the player stands.
            Tile currentTile = thisPlayer.onTile;

            try
            {
                currentTile = MapManager.instance.map[(int)TileIndexX][(int)TileIndexY];
            }
            catch (Exception e)
            {
                Log.Write(e.ToString(), "color=red");
            }

            thisPlayer.actionsManager.AddActionToBuffer(new Move(thisPlayer, currentTile, null, false, false));
        }
        if (ActionName == "AddAttack")
        {
            Log.Write("Make Action AddAttack");
            Tile currentTile;
            // When TryGetTile returns false, the method ends without buffering anything.
            if (!TryGetTile(TileIndexX, TileIndexY, out currentTile))
            {
                return;
            }

            thisPlayer.actionsManager.AddActionToBuffer(new Attack(thisPlayer, currentTile, evade, attackPower, crit));
        }
        if (ActionName == "AddIdle")
        {
            Log.Write("Make Action idle");
            thisPlayer.actionsManager.AddActionToBuffer(new Idle(thisPlayer, true));
        }

        if (ActionName == "AddActiveSkill")
        {
            Log.Write("Make AddActiveSkill");
            Log.Write("|PlayerName = " + PlayerName + " |TileIndexX = " + TileIndexX + " |TileIndexY = " + TileIndexY + " |SkillSlot = " + SkillSlot);

            // HasSkillSlot only proves that the index is valid for playerSkills; the skill in the
            // slot is null-checked further down.
            if (!HasSkillSlot(thisPlayer, SkillSlot))
            {
                return;
            }

            // Scans the buffer for an ActiveSkill whose skillName matches the slot's skill, so a
            // repeated event for a skill already queued adds nothing.
            bool inBuffer = false;

            foreach (Action act in thisPlayer.actionsManager.actionsBuffer)
            {
                if (act is ActiveSkill && (act as ActiveSkill).skillName == (thisPlayer.playerSkills[SkillSlot].skill as ActiveSkill).skillName)
                {
                    inBuffer = true;
                    break;
                }
            }

            if (!inBuffer)
            {
                Tile currentTile;
                if (!TryGetTile(TileIndexX, TileIndexY, out currentTile))
                {
                    return;
                }

                // When the slot holds a skill, its rand is taken from the event, then Init and use
                // run against the target tile. After that the skill object itself is buffered and
                // its name stored as lastActionName.
                if (thisPlayer.playerSkills[SkillSlot].skill != null)
                {
                    thisPlayer.playerSkills[SkillSlot].skill.rand = Rand;
                    (thisPlayer.playerSkills[SkillSlot].skill as ActiveSkill).Init();

                    (thisPlayer.playerSkills[SkillSlot].skill as ActiveSkill).use(thisPlayer, currentTile);
                    thisPlayer.actionsManager.AddActionToBuffer(thisPlayer.playerSkills[SkillSlot].skill);
                    thisPlayer.actionsManager.lastActionName = thisPlayer.playerSkills[SkillSlot].skill.skillName;
                }
            }
        }

        if (ActionName == "AddKick")
        {
            Log.Write("Make Action AddKick");
            Tile movingToTile;
            if (!TryGetTile(TileIndexX, TileIndexY, out movingToTile))
            {
                return;
            }
            // A new kick item is made for each event and captured by the lambda given to Kick,
            // which calls Hit with this player and the resolved tile.
            KickActiveItem kick = new KickActiveItem();

            thisPlayer.actionsManager.AddActionToBuffer(new Kick(thisPlayer, movingToTile, Rand, () => kick.Hit(thisPlayer, movingToTile)));
        }
        if (ActionName == "AddGrenade")
        {
            Log.Write("Make Action AddGrenade", "size=20", "color=red");
            Tile movingToTile;
            if (!TryGetTile(TileIndexX, TileIndexY, out movingToTile))
            {
                return;
            }
            GrenadeAssaultActiveItem grenade = new GrenadeAssaultActiveItem();

            // All four grenade branches follow the same pattern: clear needToSendData, Init on the
            // target tile, then buffer a Grenade with the matching GrenadeType and a
            // ThrowGranadePVP callback.
            grenade.needToSendData = false;
            grenade.Init(thisPlayer, movingToTile);
            thisPlayer.actionsManager.AddActionToBuffer(new Grenade(thisPlayer, movingToTile, GrenadeType.Assault, () => grenade.ThrowGranadePVP(thisPlayer, movingToTile)));
        }
        if (ActionName == "AddGrenadeStunning")
        {
            Log.Write("Make Action AddGrenadeStunning", "size=20", "color=red");
            Tile movingToTile;
            if (!TryGetTile(TileIndexX, TileIndexY, out movingToTile))
            {
                return;
            }
            GrenadeStunningActiveItem grenade = new GrenadeStunningActiveItem();

            grenade.needToSendData = false;
            grenade.Init(thisPlayer, movingToTile);
            thisPlayer.actionsManager.AddActionToBuffer(new Grenade(thisPlayer, movingToTile, GrenadeType.Stunning, () => grenade.ThrowGranadePVP(thisPlayer, movingToTile)));
        }
        if (ActionName == "AddGrenadeAssaultStunning")
        {
            Log.Write("Make Action AddGrenadeAssaultStunning", "size=20", "color=red");
            Tile movingToTile;
            if (!TryGetTile(TileIndexX, TileIndexY, out movingToTile))
            {
                return;
            }
            GrenadeAssaultStunningActiveItem grenade = new GrenadeAssaultStunningActiveItem();

            grenade.needToSendData = false;
            grenade.Init(thisPlayer, movingToTile);
            thisPlayer.actionsManager.AddActionToBuffer(new Grenade(thisPlayer, movingToTile, GrenadeType.AssaultStunning, () => grenade.ThrowGranadePVP(thisPlayer, movingToTile)));
        }
        if (ActionName == "AddGrenadeSmoke")
        {
            Log.Write("Make Action AddGrenadeAssaultStunning", "size=20", "color=red");
            Tile movingToTile;
            if (!TryGetTile(TileIndexX, TileIndexY, out movingToTile))
            {
                return;
            }
            GrenadeSmokeActiveItem grenade = new GrenadeSmokeActiveItem();

            grenade.needToSendData = false;
            grenade.Init(thisPlayer, movingToTile);
            thisPlayer.actionsManager.AddActionToBuffer(new Grenade(thisPlayer, movingToTile, GrenadeType.Smoke, () => grenade.ThrowGranadePVP(thisPlayer, movingToTile)));
        }
        // Aid, premium aid, shield and booster need no tile: Init and UseDevice both get null, and
        // the event's tile indices are ignored.
        if (ActionName == "AddAid")
        {
            Log.Write("Make Action AddAid", "size=20", "color=red");
            Aid aid = new Aid();

            aid.Init(thisPlayer, null);
            thisPlayer.actionsManager.AddActionToBuffer(new UseDevice(thisPlayer, () => aid.UsePVP(thisPlayer), null, ActiveItemType.Aid));
        }
        if (ActionName == "AddAidPremium")
        {
            Log.Write("Make Action AddAidPremium", "size=20", "color=red");
            AidPremium aidPremium = new AidPremium();

            aidPremium.Init(thisPlayer, null);
            thisPlayer.actionsManager.AddActionToBuffer(new UseDevice(thisPlayer, () => aidPremium.UsePVP(thisPlayer), null, ActiveItemType.PremiumAid));
        }
        if (ActionName == "AddShield")
        {
            Log.Write("Make Action AddShield", "size=20", "color=red");
            ShieldFullItem shield = new ShieldFullItem();

            shield.Init(thisPlayer, null);
            thisPlayer.actionsManager.AddActionToBuffer(new UseDevice(thisPlayer, () => shield.UsePVP(thisPlayer), null, ActiveItemType.Shield));
        }
        // Unlike the plain shield, the premium shield needs a valid tile, which is passed to Init,
        // UsePVP and UseDevice.
        if (ActionName == "AddShieldPremium")
        {
            Log.Write("Make Action AddShieldPremium", "size=20", "color=red");
            Tile movingToTile;
            if (!TryGetTile(TileIndexX, TileIndexY, out movingToTile))
            {
                return;
            }
            ShieldFullPremiumItem shieldPremium = new ShieldFullPremiumItem();

            shieldPremium.Init(thisPlayer, movingToTile);
            thisPlayer.actionsManager.AddActionToBuffer(new UseDevice(thisPlayer, () => shieldPremium.UsePVP(thisPlayer, movingToTile), movingToTile, ActiveItemType.ShieldPremium));
        }
        if (ActionName == "AddBooster")
        {
            Log.Write("Make Action AddBooster", "size=20", "color=red");
            StimulatorItem booster = new StimulatorItem();

            booster.Init(thisPlayer, null);
            thisPlayer.actionsManager.AddActionToBuffer(new UseDevice(thisPlayer, () => booster.UseStimulatorPVP(thisPlayer), null, ActiveItemType.Booster));
        }
        if (ActionName == "AddTeleport")
        {
            Log.Write("Make Action AddTeleport", "size=20", "color=red");
            // The teleport item is created before the tile lookup, so a bad index returns with the
            // item unused and nothing buffered.
            TeleportItem teleport = new TeleportItem();

            Tile movingToTile;
            if (!TryGetTile(TileIndexX, TileIndexY, out movingToTile))
            {
                return;
            }
            teleport.Init(thisPlayer, movingToTile);
            thisPlayer.actionsManager.AddActionToBuffer(new UseDevice(thisPlayer, () => teleport.UseTeleportPVP(thisPlayer, movingToTile), movingToTile, ActiveItemType.Booster));
        }
        if (ActionName == "AddHologram")
        {
            Log.Write("Make Action AddHologram", "size=20", "color=red");
            HoloItem holo = new HoloItem();

            Tile movingToTile;
            if (!TryGetTile(TileIndexX, TileIndexY, out movingToTile))
            {
                return;
            }
            holo.Init(thisPlayer, movingToTile);
            thisPlayer.actionsManager.AddActionToBuffer(new UseDevice(thisPlayer, () => holo.UseHoloPVP(thisPlayer, movingToTile), movingToTile, ActiveItemType.Hologram));
        }

        // The two hologram teleport branches differ only in item class, callback and
        // ActiveItemType; both require a valid target tile.
        if (ActionName == "AddHologramTeleport")
        {
            Log.Write("Make Action AddHologramTeleport", "size=20", "color=red");
            SoulTeleportItem holo = new SoulTeleportItem();

            Tile movingToTile;
            if (!TryGetTile(TileIndexX, TileIndexY, out movingToTile))
            {
                return;
            }
            holo.Init(thisPlayer, movingToTile);
            thisPlayer.actionsManager.AddActionToBuffer(new UseDevice(thisPlayer, () => holo.UseSoulTeleportPVP(thisPlayer, movingToTile), movingToTile, ActiveItemType.HologramTeleport));
        }

        if (ActionName == "AddHologramTeleportUse")
        {
            Log.Write("Make Action AddHologramTeleportUse", "size=20", "color=red");
            SoulTeleportActivateItem holo = new SoulTeleportActivateItem();

            Tile movingToTile;
            if (!TryGetTile(TileIndexX, TileIndexY, out movingToTile))
            {
                return;
            }
            holo.Init(thisPlayer, movingToTile);
            thisPlayer.actionsManager.AddActionToBuffer(new UseDevice(thisPlayer, () => holo.UseSoulTransferPVP(thisPlayer, movingToTile), movingToTile, ActiveItemType.HologramTeleportUse));
        }

        // A weapon change reads nothing from the event except ActionName.
        if (ActionName == "AddChangeWeapon")
        {
            Log.Write("Make Action AddChangeWeapon", "size=20", "color=red");

            WeaponChangeAction act = new WeaponChangeAction(thisPlayer);
            thisPlayer.actionsManager.AddActionToBuffer(act);
        }
    }

    /// <summary>
    /// Truncates both floats to int and reads map[x][y]. An out-of-range index in either dimension,
    /// for arrays or lists, is logged and gives false with tile left null; e.g. (-1, 2) throws on
    /// the outer index. Any other exception type passes to the caller.
    /// </summary>
    private bool TryGetTile(float indexX, float indexY, out Tile tile)
    {
        tile = null;
        try
        {
            tile = MapManager.instance.map[(int)indexX][(int)indexY];
            return true;
        }
        catch (IndexOutOfRangeException e)
        {
            Log.Write(e.ToString(), "color=red");
        }
        catch (ArgumentOutOfRangeException e)
        {
            Log.Write(e.ToString(), "color=red");
        }
        return false;
    }

    /// <summary>
    /// Reads playerSkills[slot] only to see whether indexing throws, so true means the index
    /// exists, not that a skill is there; e.g. slot 3 in a three-entry list returns false.
    /// </summary>
    private bool HasSkillSlot(Player player, int slot)
    {
        try
        {
            object skillSlot = player.playerSkills[slot];
            return true;
        }
        catch (IndexOutOfRangeException e)
        {
            Log.Write(e.ToString(), "color=red");
        }
        catch (ArgumentOutOfRangeException e)
        {
            Log.Write(e.ToString(), "color=red");
        }
        return false;
    }
}
