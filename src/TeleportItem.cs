/*
 * A one-use device that moves a unit to a tile within its use distance (default 15) for its action
 * point cost (default 4). Use queues a UseDevice action whose callback starts TeleportAnimation,
 * while UseTeleportPVP starts it directly. The coroutine takes the cost and the item, shows a
 * start effect and waits half a second. It then moves the unit, its tiles, its NavMeshAgent and
 * the camera, and shows an end effect. A unit leaving a door tile for a tile off that door has the
 * door closed behind it unless another object holds a door tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeleportItem : ActiveItem
{
    public TeleportItem()
    {
        itemName = "TeleportItem";
        descriptionLocalizationKey = "ui.activeitems.tip.teleporter";
    }

    /// <summary>
    /// Same as the parameterless constructor; player is not used.
    /// </summary>
    public TeleportItem(Player player)
        : this()
    {
        //affects nothing
    }

    public override void Init(Player player, Tile targetTile)
    {
        itemForTile.Clear();
        base.Init(player, targetTile);
        // Accepted target kinds are only TileHold.Tile and TileHold.None.
        itemForTile.Add(TileHold.Tile);
        itemForTile.Add(TileHold.None);

        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.TeleportItem.itemActionPoints", 4);
        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.TeleportItem.cooldownMax", 3);
        useDistance = BalanceManager.Instance.GetI("ActiveItem.TeleportItem.useDistance", 15);
    }

    public override void Use(Player player, Tile targetTile)
    {
        player.actionsManager.AddAction(
                new UseDevice(player,
                    () =>
                    {
                        CoroutineExecutor.instance.Execute(TeleportAnimation(player, targetTile));
                    }, targetTile, ActiveItemType.Teleport), true);

    }

    private System.Collections.IEnumerator TeleportAnimation(Player player, Tile targetTile)
    {
        // Cooldown, action points and the inventory item are all taken before the first yield.
        cooldown = cooldownMax;
        player.actionPoints -= itemActionPoints;
        player.playerInventory.RemoveItem(this);
        
        UnityEngine.GameObject _teleportStartFx = UnityEngine.Object.Instantiate(
            GameManager.instance.GetComponent<SkillsManager>().Teleport,
            player.transform.position + player.transform.forward * 0.5f,
            player.transform.rotation) as UnityEngine.GameObject;
        SFXManager.PlaySFX(SFXType.ActiveItem_Teleporter.ToString(), player.transform);
        yield return new UnityEngine.WaitForSeconds(0.5f);

        // This branch is taken only when the unit stands on a door tile and the target is not on
        // that same door.
        if (player.onTile.door != null && targetTile.door != player.onTile.door)
        {
            var door = player.onTile.door.GetComponent<DoorBehaviour>();
            if (door != null)
            {                
                Tile[] doorTiles = door.OnTiles;
                // Checked before the unit moves. The unit itself does not count, so only another
                // object on a door tile keeps the door open.
                bool doorOccupied = false;
                IngameObject _io = null;
                foreach (var _dTile in doorTiles)
                {
                    _io = MapManager.instance.TileToIngameObject(_dTile);
                    if (_io != null && _io != player)
                    {
                        doorOccupied = true;
                        break;
                    }
                }
                // FreeTiles runs before onTile changes, so the old tiles are the ones released,
                // and TakeOverTiles runs after, so the new ones are claimed. Warp then puts the
                // NavMeshAgent at the new position.
                player.FreeTiles();
                player.transform.position = targetTile.transform.position;
                player.onTile = targetTile;
                player.TakeOverTiles();
                player.GetComponent<UnityEngine.NavMeshAgent>().Warp(player.transform.position);
                CameraToPositionModel model = new CameraToPositionModel(player.transform.position, null);
                MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPosition, model);
                if (!doorOccupied)
                {
                    CoroutineExecutor.instance.Execute(door.Close());
                }
                // The coroutine ends only after the door animation has finished, checked every 0.1
                // seconds.
                while (!door.animationFinished)
                {
                    yield return new UnityEngine.WaitForSeconds(0.1f);
                }
            }
        }
        else
        {
            player.FreeTiles();
            player.transform.position = targetTile.transform.position;
            player.onTile = targetTile;
            player.TakeOverTiles();
            player.GetComponent<UnityEngine.NavMeshAgent>().Warp(player.transform.position);
            CameraToPositionModel model = new CameraToPositionModel(player.transform.position, null);
            MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPosition, model);

            // The room at the landing point, if there is one, rechecks its disabled turrets.
            var _room = GameRoom.GetRoomForPoint(targetTile.transform.position);
            if (_room != null)
            {
                _room.CheckForDisabledTurrets();
            }
        }

        // The end effect is placed one unit behind the unit's new position, facing its way.
        UnityEngine.GameObject _teleportEndFx = UnityEngine.Object.Instantiate(
            GameManager.instance.GetComponent<SkillsManager>().Teleport,
            player.transform.position - player.transform.forward,
            player.transform.rotation) as UnityEngine.GameObject;
        
        // The start effect, made at least half a second earlier, lasts 0.8 seconds from here, and
        // the end effect lasts 1.3 seconds.
        UnityEngine.Object.Destroy(_teleportStartFx, 0.8f);
        UnityEngine.Object.Destroy(_teleportEndFx, 1.3f);
    }

    /// <summary>
    /// Runs the teleport at once, with no UseDevice action queued.
    /// </summary>
    public void UseTeleportPVP(Player player, Tile targetTile)
    {
        Log.Write("Used teleport in pvp", "size=20", "color=blue");
        CoroutineExecutor.instance.Execute(TeleportAnimation(player, targetTile));
    }
}
