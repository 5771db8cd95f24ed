/*
 * Keeps the per-unit list of pending actions, charges their action points when they are queued
 * and, in a networked game, sends a JSON description of most queued actions to the server.
 * AddAction buffers through AddActionToBuffer and then picks a message layout from the action's
 * concrete type. ProceedQueue starts a coroutine that runs a snapshot of the buffer in order. It
 * waits on each action's finished flag and removes the action afterwards, while
 * ControlBlocker.instance.action is held true. AllEarlyCompletion raises stopQueue so a running
 * pass ends before its next action, then cuts short and clears the buffered actions.
 * executingCommand keeps two passes from running at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using strange.extensions.context.api;

public class ActionsManager : MonoBehaviour
{

    [SerializeField]

    public List<Action> actionsBuffer { get; private set; }

    /// <summary>
    /// Action the queue coroutine is running or last started. It is read after the loop to choose
    /// the follow-up step, and it is set to null when the pass ends.
    /// </summary>
    public Action current { get; private set; }

    /// <summary>
    /// Name of the most recently started action; unlike current it is not cleared when the pass
    /// ends.
    /// </summary>
    public string lastActionName;

    /// <summary>
    /// Raised by AllEarlyCompletion to break the running pass. It is cleared again whenever an
    /// action is buffered and when a pass finishes.
    /// </summary>
    public bool stopQueue;

    /// <summary>
    /// True from ProceedQueue until the queue coroutine finishes, so further ProceedQueue calls are
    /// ignored in the meantime.
    /// </summary>
    public bool executingCommand;

    /// <summary>
    /// Free-text progress marker that actions such as UseDevice and WeaponChangeAction overwrite at
    /// each stage of Enter, Update and Exit.
    /// </summary>
    public string currentActionStatus = string.Empty;

    void Awake()
    {
            // Created here, so the other methods assume Awake has already run on this component.
            actionsBuffer = new List<Action>();

    }

    void OnDestroy()
    {
    }


    /// <summary>
    /// Linear scan of the buffer by exact name match. An empty query returns false at once, so
    /// actions left with an empty name can't be found this way.
    /// </summary>
    public bool HaveAction(string _actionName)
    {
        if (_actionName == string.Empty) return false;

        for (int i = 0; i < actionsBuffer.Count; i++)
        {
            if (actionsBuffer[i].name == _actionName)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The action is always buffered, which also spends its action points. A message goes to the
    /// server only in a networked game with needToSave true, so passing false queues an action
    /// locally without sending it.
    /// </summary>
    public void AddAction(Action action, bool needToSave=true)
    {
        AddActionToBuffer(action);

        //Здесь проверяем, является ли игра сетевой и отправляем инфо о действии игрока
        if (NetworkingDataCacheModel.instance.isNetworking && needToSave)
        {
            //Не отправлка действий для Турниг
            Turninng turning = action as Turninng;
            // Turninng actions are buffered but never sent.
            if (turning != null)
                return;

            // Sender number starts as the cached local PlayerNumber and is replaced by the owner's
            // NetworkingPlayerNumber when that is above zero. For example, an owner with 2 sends
            // as 2, and one with 0 sends as the cached number.
            int pn = NetworkingDataCacheModel.instance.PlayerNumber;
            Player owner = gameObject.GetComponent<Player>();
            if (owner != null && owner.NetworkingPlayerNumber > 0)
            {
                pn = owner.NetworkingPlayerNumber;
            }

            //Нужно перебрать все типы действий
            JSONClass jsonData = new JSONClass();
            // Types are tested in this order, and the first match sends one message and returns.
            // Because as also matches derived classes, the first listed type the action derives
            // from decides the layout. An action matching none of them is buffered without any
            // message.
            Move objMove = action as Move;
            if (objMove != null)
            {
                jsonData.Add("ActionName", "AddMove");
                jsonData.Add("PlayerName", objMove.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                // A Move with no destination tile is logged and nothing is sent, although the call
                // above has already put it in the buffer.
                if (objMove._moveToTile == null)
                {
                    Log.Error("Null tile in action tried to move!");
                    return;
                }
                Log.Write("SENDING INFO" + objMove._moveToTile.indexList, "size=20", "color=blue");
                jsonData.Add("TileIndexX", objMove._moveToTile.indexList.x);   // Indexes объекта, который будет срабатывать
                jsonData.Add("TileIndexY", objMove._moveToTile.indexList.y);   // Indexes объекта, который будет срабатывать
                // Every message in this method goes out as the same E_SendAction event, told apart
                // only by its ActionName field and the sender number.
                NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                return;
            }
            Attack objAttack = action as Attack;
            if (objAttack != null)
            {
                jsonData.Add("ActionName", "AddAttack");
                jsonData.Add("PlayerName", objAttack.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                jsonData.Add("TileIndexX", objAttack._targetTile.indexList.x);  // Tile на который произведена атака
                jsonData.Add("TileIndexY", objAttack._targetTile.indexList.y);  // Tile на который произведена атака
                jsonData.Add("evade", objAttack.evade);                         // Вроде эвэйд нигде не используется, но передаём его для копии
                jsonData.Add("attackPower", objAttack.attackPower);             // Мощность атаки
                jsonData.Add("crit", objAttack.crit);                           // Является ли атака критической 
                NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                return;
            }
            DroneAttack objDroneAttack = action as DroneAttack;
            if (objDroneAttack != null)
            {  
                jsonData.Add("ActionName", "DroneAttackAction");
                jsonData.Add("PlayerName", objDroneAttack.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                jsonData.Add("TileIndexX", objDroneAttack._targetTile.indexList.x);  // Tile на который произведена атака
                jsonData.Add("TileIndexY", objDroneAttack._targetTile.indexList.y);  // Tile на который произведена атака
                jsonData.Add("evade", objDroneAttack.evade);                         // Вроде эвэйд нигде не используется, но передаём его для копии
                jsonData.Add("attackPower", objDroneAttack.attackPower);             // Мощность атаки
                jsonData.Add("crit", objDroneAttack.crit);                           // Является ли атака критической 
                NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                return;
            }
            ActiveSkill objActiveSkill = action as ActiveSkill;
            if (objActiveSkill != null)
            {  
                jsonData.Add("ActionName", "AddActiveSkill");
                jsonData.Add("PlayerName", objActiveSkill.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                jsonData.Add("TileIndexX", objActiveSkill._targetTile.indexList.x);  // Tile на который произведена атака
                jsonData.Add("TileIndexY", objActiveSkill._targetTile.indexList.y);  // Tile на который произведена атака
                jsonData.Add("Rand", objActiveSkill.rand);
                // The skill is identified to the receiver by the slot number from getSkillSlot
                // rather than by name, sent together with the action's rand value.
                jsonData.Add("SkillSlot", objActiveSkill.player.getSkillSlot(objActiveSkill));
                NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                Debug.Log("|PlayerName = " + objActiveSkill.player.gameObject.name + " |TileIndexX = " + objActiveSkill._targetTile.indexList.x + " |TileIndexY = " + objActiveSkill._targetTile.indexList.y + " |SkillSlot = " + objActiveSkill.player.getSkillSlot(objActiveSkill));
                return;
            }
            Kick objKick = action as Kick;
            if (objKick != null)
            {
                jsonData.Add("ActionName", "AddKick");
                jsonData.Add("PlayerName", objKick.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                jsonData.Add("TileIndexX", objKick._targetTile.indexList.x);  // Tile на который произведена атака
                jsonData.Add("TileIndexY", objKick._targetTile.indexList.y);  // Tile на который произведена атака
                jsonData.Add("Rand", objKick.rand);
                NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                return;
            }
            Grenade objGrenade = action as Grenade;
            if (objGrenade != null)
            {
                // Each GrenadeType case sends the player name and target tile under its own
                // ActionName. A curType with no case sends nothing, and the branch returns either
                // way.
                switch (objGrenade.curType)
                { 
                    case GrenadeType.Assault:
                        jsonData.Add("ActionName", "AddGrenade");
                        jsonData.Add("PlayerName", objGrenade.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        jsonData.Add("TileIndexX", objGrenade._targetTile.indexList.x);
                        jsonData.Add("TileIndexY", objGrenade._targetTile.indexList.y);
                        Log.Write("SENDUING DATA AddGrenade", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case GrenadeType.Stunning:
                        jsonData.Add("ActionName", "AddGrenadeStunning");
                        jsonData.Add("PlayerName", objGrenade.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        jsonData.Add("TileIndexX", objGrenade._targetTile.indexList.x);  // Tile на который произведена атака
                        jsonData.Add("TileIndexY", objGrenade._targetTile.indexList.y);  // Tile на который произведена атака
                        Log.Write("SENDUING DATA AddGrenadeStunning", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case GrenadeType.AssaultStunning:
                        jsonData.Add("ActionName", "AddGrenadeAssaultStunning");
                        jsonData.Add("PlayerName", objGrenade.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        jsonData.Add("TileIndexX", objGrenade._targetTile.indexList.x);
                        jsonData.Add("TileIndexY", objGrenade._targetTile.indexList.y);
                        Log.Write("SENDUING DATA AddGrenadeAssaultStunning", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case GrenadeType.Smoke:
                        jsonData.Add("ActionName", "AddGrenadeSmoke");
                        jsonData.Add("PlayerName", objGrenade.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        jsonData.Add("TileIndexX", objGrenade._targetTile.indexList.x);  // Tile на который произведена атака
                        jsonData.Add("TileIndexY", objGrenade._targetTile.indexList.y);  // Tile на который произведена атака
                        Log.Write("SENDUING DATA AddGrenadeSmoke", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                }
                return;
            }
            UseDevice objUseDevice = action as UseDevice;
            if (objUseDevice != null)
            {
                // Tile indices are sent only for ShieldPremium, Teleport, Hologram,
                // HologramTeleport and HologramTeleportUse. Aid, PremiumAid, Shield and Booster
                // carry only the player name, and any other type sends nothing.
                switch (objUseDevice.curType)
                { 
                    case ActiveItemType.Aid:
                        jsonData.Add("ActionName", "AddAid");
                        jsonData.Add("PlayerName", objUseDevice.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        Log.Write("SENDUING DATA AddGrenade", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case ActiveItemType.PremiumAid:
                        jsonData.Add("ActionName", "AddAidPremium");
                        jsonData.Add("PlayerName", objUseDevice.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        Log.Write("SENDUING DATA AddAidPremium", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case ActiveItemType.Shield:
                        jsonData.Add("ActionName", "AddShield");
                        jsonData.Add("PlayerName", objUseDevice.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        Log.Write("SENDUING DATA AddShield", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case ActiveItemType.ShieldPremium:
                        jsonData.Add("ActionName", "AddShieldPremium");
                        jsonData.Add("PlayerName", objUseDevice.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        jsonData.Add("TileIndexX", objUseDevice.targetTile.indexList.x);
                        jsonData.Add("TileIndexY", objUseDevice.targetTile.indexList.y);
                        Log.Write("SENDUING DATA AddShieldPremium", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case ActiveItemType.Booster:
                        jsonData.Add("ActionName", "AddBooster");
                        jsonData.Add("PlayerName", objUseDevice.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        Log.Write("SENDUING DATA AddBooster", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case ActiveItemType.Teleport:
                        jsonData.Add("ActionName", "AddTeleport");
                        jsonData.Add("PlayerName", objUseDevice.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        jsonData.Add("TileIndexX", objUseDevice.targetTile.indexList.x);
                        jsonData.Add("TileIndexY", objUseDevice.targetTile.indexList.y);
                        Log.Write("SENDUING DATA AddTeleport", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case ActiveItemType.Hologram:
                        jsonData.Add("ActionName", "AddHologram");
                        jsonData.Add("PlayerName", objUseDevice.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        jsonData.Add("TileIndexX", objUseDevice.targetTile.indexList.x);
                        jsonData.Add("TileIndexY", objUseDevice.targetTile.indexList.y);
                        Log.Write("SENDUING DATA AddHologram", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case ActiveItemType.HologramTeleport:
                        jsonData.Add("ActionName", "AddHologramTeleport");
                        jsonData.Add("PlayerName", objUseDevice.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        jsonData.Add("TileIndexX", objUseDevice.targetTile.indexList.x);
                        jsonData.Add("TileIndexY", objUseDevice.targetTile.indexList.y);
                        Log.Write("SENDUING DATA AddHologramTeleport", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                    case ActiveItemType.HologramTeleportUse:
                        jsonData.Add("ActionName", "AddHologramTeleportUse");
                        jsonData.Add("PlayerName", objUseDevice.player.gameObject.name);   // Indexes объекта, который будет срабатывать
                        jsonData.Add("TileIndexX", objUseDevice.targetTile.indexList.x);
                        jsonData.Add("TileIndexY", objUseDevice.targetTile.indexList.y);
                        Log.Write("SENDUING DATA AddHologramTeleportUse", "size=20", "color=blue");
                        NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                        break;
                }
                return;
            }
            // A weapon change carries only the player name.
            WeaponChangeAction objWeaponChangeAction = action as WeaponChangeAction;
            if (objWeaponChangeAction != null)
            {
                Log.Write("Sending data AddChangeWeapon", "size=20", "color=blue");
                jsonData.Add("ActionName", "AddChangeWeapon");
                jsonData.Add("PlayerName", objWeaponChangeAction.player.gameObject.name);           // Indexes объекта, который будет срабатывать
                NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                return;
            }
            Idle objIdle = action as Idle;
            if (objIdle != null)
            {
                Log.Write("Sending data AddidleAction", "size=20", "color=blue");
                jsonData.Add("ActionName", "AddIdle");
                // Unlike the other branches, Idle takes its name and tile from the Player
                // component on this GameObject, sending the tile that player currently stands on.
                jsonData.Add("PlayerName", owner.gameObject.name);               // Indexes объекта, который будет срабатывать
                jsonData.Add("TileIndexX", owner.onTile.indexList.x);            // Tile на котором стоит действующий объект
                jsonData.Add("TileIndexY", owner.onTile.indexList.y);            // Tile на котором стоит действующий объект
                NetworkingDataCacheModel.instance.DispatchEventToServer(new NetworkingEventJsonModel(pn, EventJsonWWW.E_SendAction, jsonData));
                return;
            }
        }
    }

    /// <summary>
    /// Names the action if needed and may drop a networked PVP Idle. It then appends the action and
    /// spends its points only when this manager is the owner's actionsManager.
    /// </summary>
    public void AddActionToBuffer(Action action)
    {
        // Only unnamed actions are touched here. A Skill takes its skillName, so HaveAction and
        // lastActionName see it under that name.
        if (action.name == string.Empty)
        {
            if (action is Skill)
                action.name = (action as Skill).skillName;
            else if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking)
            {
                Idle idle = action as Idle;
                if (idle != null)
                {
                    Log.Write("We got idle action in action buffer!", "size=20", "color=green");
                    // An Idle with fromPVP set is dropped when there is no current player, or when
                    // the current player is not the main player. In every other case it is kept
                    // and only logged.
                    if (TurnManager.instance.GetCurrPlayer() == null || TurnManager.instance.GetCurrPlayer().gameObject != TurnManager.instance.GetMainPlayer())
                    {
                        if (idle.fromPVP)
                        {
                            Log.Write("Idle NNNNNNOOOOOTTTT income because it's pvp turn. DISABLING", "size=20", "color=red");
                            // Returning here skips both buffering and the action point deduction.
                            return;
                        }
                        else
                            Log.Write("Idle income because it's pvp turn. lets disable it?", "size=20", "color=red");
                    }
                    else
                        Log.Write("Idle income because your player is current player", "size=20", "color=yellow");
                    
                }
            }
        }

        Player owner = gameObject.GetComponent<Player>();
        // The cost is subtracted with no lower bound, so points can go negative. For example, 1
        // point left minus a 2-point action gives -1, which the check below still treats as out of
        // points.
        if (owner.actionsManager == this)
        {
            // Clearing stopQueue lets actions queued after an AllEarlyCompletion run on the next
            // pass.
            stopQueue = false;
            actionsBuffer.Add(action);
            owner.actionPoints -= action.actionPoints;
            // Move range is recomputed right after the deduction so it reflects the remaining
            // points.
            owner.RecalculateMoveRange();
        }

        //Если игра сетевая и очки действия закончились
        if (NetworkingDataCacheModel.instance.isNetworking && owner.actionPoints <= 0)
        {
            Log.Write("Actions Points =======" + owner.actionPoints); 
            // When a networked owner is at zero or fewer points, a UserPlayer's pvpSkipTimer is
            // reset to pvpSkipTimerStart. This check runs whether or not the action was buffered
            // above.
            UserPlayer up=gameObject.GetComponent<UserPlayer>();
            if (up!=null)
            {
                up.pvpSkipTimer = up.pvpSkipTimerStart;                 
            }
        }  
    }

    /// <summary>
    /// Iterates over a copy of the buffer so each finished action can be removed from actionsBuffer
    /// without disturbing the loop. Actions queued during the pass are not run by it; they stay
    /// buffered for a later ProceedQueue call.
    /// </summary>
    IEnumerator proceedQueueEnumerator()
    {
        //Заблокируем управление управление
        Player player = gameObject.GetComponent<Player>();
        //Логическая блокировка управления
        ControlBlocker.instance.action = true;    

        //Список экшенов, которые необходимо выполнить
        List<Action> tmpActions = new List<Action>(actionsBuffer);

        //Пробегаем по списку экшенов игрока
        foreach (Action action in tmpActions)
        {
            // Checked only between actions, so after AllEarlyCompletion the running action still
            // completes before the loop stops.
            if(stopQueue)
            {
                break;
            }
            current = action;
            lastActionName = action.name;
            string skillName = string.Empty;
            if (action is Skill)
            {
                skillName = (action as Skill).skillName;            
            }
            // perform runs as a separate coroutine. This loop polls finished at each end of frame
            // and moves on only once the action sets it.
            StartCoroutine(action.perform());
            while (!action.finished)
                yield return new WaitForEndOfFrame(); 
   
            // While the player is invisible, any action other than Move, Turninng, Standup or Idle
            // calls SetVis when the Warrior_T1_3_Buff buff is present. The one exception is a
            // Skill named Warrior_T1_3.
            if (player.invisibility)
            {    
                if (!(action is Move) && !(action is Turninng) && !(action is Standup) && !(action is Idle))
                {
                    if (action is Skill)
                    {
                        if ((action as Skill).skillName != "Warrior_T1_3" && player.getBuffSkillByName("Warrior_T1_3_Buff") != null)
                            player.SetVis();
                    }
                    else
                        if (player.getBuffSkillByName("Warrior_T1_3_Buff") != null)
                            player.SetVis();
                }
            }

            // The action is removed only after it finishes, so HaveAction still reports it while
            // it runs.
            actionsBuffer.Remove(action);

            // Before the next action, waits in 0.5 second steps for as long as any player in the
            // turn list has Fall set.
            bool next;
            do
            {
                next = true;
                foreach (Player pl in TurnManager.instance.GetPlayersList())
                {
                    if (pl.Fall)
                        next = false;
                }
                if (!next)
                    yield return new WaitForSeconds(0.5f);
            }
            while (!next);            
        }

        //Очистка памяти от выполняемых команд
        executingCommand = false;
        // Both flags are reset here, and that reset is what lets ProceedQueue start a new pass.
        stopQueue = false;

        //Проверка параллельных миров 
        //NOTE: MenuView.instance.paralelWorlButtonState > 0 - если центрирование не начало еще работать ===
        //Кажется такой большой проверки не требуется, но лучше подстраховаться
        if (player.GetComponent<UserPlayer>() != null
            && !(current is Turninng)
            && !(current is Standup)
            && !(current is Idle)
            & player.actionPoints > 0)
        {
            // Applies to a user player that still has points and whose last run action was not
            // Turninng, Standup or Idle. The active tile is pressed again through Down(true,
            // true), or the player's own tile when there is no active tile. Parallel world
            // activation is then checked if the menu button state is None.
            if (ActivePanelController.instance != null && ActivePanelController.instance.activeTile != null)
            {
                Tile t = ActivePanelController.instance.activeTile;
                t.Down(true, true);
            }
            else
            {
                player.onTile.Down(true, true);
            }

            if (MenuView.instance != null && MenuView.instance.paralelWorlButtonState == MenuView.ParalelWorldButtonState.None)
            {
                MainContextView.DispatchStrangeEvent(EventGlobal.E_CheckParallelWorldActivation);
            }
        }
        // Control is released only at the very end of the pass, after the follow-up above.
        current = null;
        //Запускаем возможность управления и кнопки
        ControlBlocker.instance.action = false;
    }

    /// <summary>
    /// stopQueue is set first so a running pass ends after its current action. Every buffered
    /// action, including that one, gets EarlyCompletion with dontReturnOD passed through.
    /// executingCommand is left for the coroutine to reset.
    /// </summary>
    public void AllEarlyCompletion(bool dontReturnOD = false)
    {
        stopQueue = true;
        foreach (Action action in actionsBuffer)
        {
            action.EarlyCompletion(dontReturnOD);
        }
        actionsBuffer.Clear();
    }

    /// Start execution actions sheduled in action buffer
    public void ProceedQueue()
    {
        // Ignored while a pass is running or when the buffer is empty. The flag is set before the
        // coroutine starts and cleared by the coroutine at the end.
        if (!executingCommand && actionsBuffer.Count > 0)
        {
            executingCommand = true;
            StartCoroutine(proceedQueueEnumerator());
        }
    }
}
