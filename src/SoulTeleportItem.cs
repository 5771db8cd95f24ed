/*
 * Implements a two-step hologram teleport: SoulTeleportItem places a clone of the player on a
 * target tile, and the SoulTeleportActivateItem it grants later swaps the player with that clone.
 * SoulTeleportItem.Use queues a device action whose callback runs InstanceTP, which duplicates the
 * player GameObject, marks the tile occupied, flags the clone as an illusion, replaces itself in
 * the inventory with an activate item bound to the clone and removes the player from AI targets.
 * The activate item's Use or PVP call runs SoulTransfer to exchange positions, rotations and
 * tiles, warps both NavMeshAgents and animates lines from the clone to the player.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Always store itemName as name of the class
/// </summary>
public class SoulTeleportActivateItem : ActiveItem
{
    /// <summary>
    /// The clone to swap with; set by the constructor or, when null, resolved in SoulTransfer from
    /// the given tile.
    /// </summary>
    public Player copy;
    public SoulTeleportActivateItem()
    {
        itemName = "SoulTeleportActivateItem";
        descriptionLocalizationKey = "ui.activeitems.tip.teleportsecond";
    }

    public SoulTeleportActivateItem(Player copy) : this()
    {
            this.copy = copy;
    }

    /// <summary>
    /// itemForTile is cleared before base.Init so repeated initialisation does not stack entries;
    /// this item only targets tiles holding a player, costs the balance value (default 1) in action
    /// points and has no cooldown.
    /// </summary>
    public override void Init(Player player, Tile targetTile)
    {
        itemForTile.Clear();
        base.Init(player, targetTile);

        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.SoulTeleportItem.itemActionPoints2", 1);
        useDistance = BalanceManager.Instance.GetI("ActiveItem.SoulTeleportItem.useDistance", 15);
        itemForTile.Add(TileHold.Player);
        cooldownMax = 0;
    }

    public override void Use(Player player, Tile targetTile)
    {
        cooldown = cooldownMax;
        // Whenever the clone stands on a tile, that tile replaces the clicked target, so the
        // queued action aims at the clone.
        if (copy != null)
        {
            var pTile = copy.onTile;
            if (pTile != null)
            {
                targetTile = pTile;
            }
        }
        // The player's device action performs the swap in its callback; the clone gets an empty
        // device action and its queue is started here so it also plays a device use.
        player.actionsManager.AddAction(
                new UseDevice(player,
                    ()=>
                    {
                        UseSouldTransfer(player);
                    }, targetTile, ActiveItemType.HologramTeleportUse), true);
        copy.actionsManager.AddAction(
                new UseDevice(copy, () => { },targetTile), true);
        copy.actionsManager.ProceedQueue();
        
        // The room containing the target tile is asked to recheck its disabled turrets.
        var gameRoom = GameRoom.GetRoomForPoint(targetTile.transform.position);
        if (gameRoom != null)
        {
            gameRoom.CheckForDisabledTurrets();
        }

    }
    /// <summary>
    /// PVP path: swaps at once instead of queueing it on the player, passing the tile so the clone
    /// can be resolved when copy is unset.
    /// </summary>
    public void UseSoulTransferPVP(Player player, Tile tile)
    {
        Log.Write("USED SOUL TRANSFER IN PVP! TILE:" + tile.gridPosition.x + "," + tile.gridPosition.y, "size=20", "color=blue");
        cooldown = cooldownMax;
        UseSouldTransfer(player, tile);
        copy.actionsManager.AddAction(
                new UseDevice(copy, () => { }), true);
        copy.actionsManager.ProceedQueue();
    }
    /// <summary>
    /// Order is swap, line animation, action-point charge, then a camera flight to the player's new
    /// position.
    /// </summary>
    void UseSouldTransfer(Player player, Tile tile = null)
    {
        SoulTransfer(player, tile);
        GameManager.instance.StartCoroutine(TeleportLinesAnimation(player));
        player.actionPoints -= itemActionPoints;

        CameraToPositionModel model = new CameraToPositionModel(player.transform.position, null);
        MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPosition, model);
    }

    void SoulTransfer(Player player, Tile tile = null)
    {
        // Fallback lookup: with no clone bound, the Player component on the ingame object at the
        // tile becomes the clone.
        if (copy == null)
        {
            IngameObject _io = MapManager.instance.TileToIngameObject(tile);
            if(_io != null)
            {
                Player _pl = _io.GetComponent<Player>();
                if (_pl != null)
                {
                    copy = _pl;
                }
            }
        }
        
        // The clone's position, rotation and tile are saved first, because the clone is
        // overwritten with the player's values before the player takes the saved ones.
        Vector3 _position = new Vector3(copy.transform.position.x, copy.transform.position.y, copy.transform.position.z);
        Quaternion _rotation = new Quaternion(copy.transform.rotation.x, copy.transform.rotation.y, copy.transform.rotation.z, copy.transform.rotation.w);
        Tile _tile = copy.onTile;

        copy.transform.position = player.transform.position;
        copy.onTile = player.onTile;
        copy.transform.rotation = player.transform.rotation;

        player.transform.position = _position;
        player.onTile = _tile;
        player.transform.rotation = _rotation;

        // Warp moves each NavMeshAgent to its new position so the agent is not left at the old
        // spot.
        player.GetComponent<UnityEngine.NavMeshAgent>().Warp(player.transform.position);
        copy.GetComponent<UnityEngine.NavMeshAgent>().Warp(copy.transform.position);

        // Every AI drops the player as a target after the swap.
        foreach (var _player in TurnManager.instance.GetPlayersList())
        {
            if (_player.thisAI != null)
            {
                _player.thisAI.RemoveTarget(player);
            }
        }
    }

    /// <summary>
    /// Spawns lines and a light at the clone, waits one second, then slides the lines to the player
    /// and finishes with a larger light there; since the swap already ran, the clone now stands
    /// where the player was.
    /// </summary>
    private System.Collections.IEnumerator TeleportLinesAnimation(Player player)
    {
        if (player == null || copy == null)
        {
            Log.Error("player or copy null in soul teleport active iteM!");
            yield break;
        }
        GameObject teleportLines = UnityEngine.Object.Instantiate(
            Resources.Load<UnityEngine.GameObject>("Prefabs/VFX/TeleportLines"), 
            copy.transform.position + new UnityEngine.Vector3(0, 1.0f, 0), UnityEngine.Quaternion.identity) as GameObject;
      
        SFXManager.PlaySFX("ActiveItem_Teleport_Hologram", player.transform);
        float LerpCoef = 0f;
        GameObject startLight = UnityEngine.Object.Instantiate(
            Resources.Load<UnityEngine.GameObject>("Prefabs/VFX/Skills/MultiLight"),
            copy.transform.position + new Vector3(0, 1.0f, 0), Quaternion.identity) as GameObject;
        startLight.GetComponent<UnityEngine.ParticleSystem>().startColor = new Color32(0, 244, 255, 123);
        startLight.GetComponent<UnityEngine.ParticleSystem>().startSize = 2;
        startLight.GetComponent<UnityEngine.ParticleSystem>().Stop();
        startLight.GetComponent<UnityEngine.ParticleSystem>().Play();
        Object.Destroy(startLight, 1.0f);

        yield return new WaitForSeconds(1.0f);
        Vector3 _endPosition = player.transform.position + new Vector3(0, 1.0f, 0);
        Vector3 _startPosition = copy.transform.position + new Vector3(0, 1.0f, 0);
        // LerpCoef grows by twice the frame time, so the lines reach the end in about half a
        // second; the loop also stops if the player, the clone or the lines object is destroyed.
        while ((teleportLines != null) && copy != null && player !=null && (Vector3.SqrMagnitude(teleportLines.transform.position - _endPosition) > 0.1f))
        {
            LerpCoef += Time.deltaTime * 2;
            teleportLines.transform.position = Vector3.Lerp(_startPosition, _endPosition, LerpCoef);
            yield return new WaitForEndOfFrame();
        }
        if (player != null)
        {
            GameObject endLight = UnityEngine.Object.Instantiate(
            Resources.Load<UnityEngine.GameObject>("Prefabs/VFX/Skills/MultiLight"),
            player.transform.position + new Vector3(0, 1.0f, 0), Quaternion.identity) as GameObject;
            endLight.GetComponent<UnityEngine.ParticleSystem>().startColor = new Color32(0, 244, 255, 150);
            endLight.GetComponent<UnityEngine.ParticleSystem>().startSize = 4;
            endLight.GetComponent<UnityEngine.ParticleSystem>().Stop();
            endLight.GetComponent<UnityEngine.ParticleSystem>().Play();
            Object.Destroy(endLight, 1.0f);
        }
        if (teleportLines!=null)
        {
            Object.Destroy(teleportLines);
        }
    }
}

/// <summary>
/// Placing item: creates the hologram clone that the activate item later swaps with.
/// </summary>
public class SoulTeleportItem : ActiveItem
{
    public SoulTeleportItem()
    {
        itemName = "SoulTeleportItem";
        descriptionLocalizationKey = "ui.activeitems.tip.teleporterhologramm";
    }

    public SoulTeleportItem(Player player)
        : this()
    {
        //affects nothing
    }

    public override void Init(Player player, Tile targetTile)
    {
        itemForTile.Clear();
        base.Init(player, targetTile);

        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.SoulTeleportItem.itemActionPoints", 5);
        useDistance = BalanceManager.Instance.GetI("ActiveItem.SoulTeleportItem.useDistance", 15);

        // Targets free tiles (TileHold.Tile or None), unlike the activate item, which targets a
        // player; costs default 5 action points and starts a default 5 cooldown.
        itemForTile.Add(TileHold.Tile);
        itemForTile.Add(TileHold.None);
        
        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.SoulTeleportItem.cooldownMax", 5);
    }

    public override void Use(Player player, Tile targetTile)
    {
        player.actionsManager.AddAction(
                new UseDevice(player,
                    () =>
                    {
                        // InstanceTP runs as a coroutine on GameManager once the device action
                        // fires, because it waits between steps.
                        GameManager.instance.StartCoroutine(InstanceTP(player, targetTile));
                    }, targetTile, ActiveItemType.HologramTeleport), true);
        var gameRoom = GameRoom.GetRoomForPoint(targetTile.transform.position);
        if (gameRoom != null)
        {
            gameRoom.CheckForDisabledTurrets();
        }
    }
    public void UseSoulTeleportPVP(Player player, Tile targetTile)
    {
        GameManager.instance.StartCoroutine(InstanceTP(player, targetTile));        
    }    
    /// <summary>
    /// Cooldown starts as soon as placing begins; the trap effect and teleport animation start
    /// first, and the clone is created 0.2 seconds later.
    /// </summary>
    public System.Collections.IEnumerator InstanceTP(Player player, Tile targetTile)
    {
        cooldown = cooldownMax;
        UnityEngine.GameObject prefab = UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefabs/Skills/psi_skill_trap_nerocol_01");
        UnityEngine.GameObject instance = UnityEngine.Object.Instantiate(prefab);
        instance.transform.position = targetTile.transform.position + new UnityEngine.Vector3(0, 0.1f, 0);
        SFXManager.PlaySFX(SFXType.ActiveItem_Hologram.ToString(), instance.transform);
        GameManager.instance.StartCoroutine(TeleportAnimation(targetTile));
        yield return new UnityEngine.WaitForSeconds(0.2f);
        UnityEngine.Object.Destroy(instance, 1.0f);

        UnityEngine.GameObject playerCopy = UnityEngine.Object.Instantiate(player.gameObject);

        CharacterItemPosition charItemPos = playerCopy.GetComponent<CharacterItemPosition>();
        
        // A weapon slot is rebound to the weapon found under the clone's own holder transform only
        // when the player has that slot filled and the holder has a child.
        if (player.playerInventory.weaponSlot1 != null && charItemPos.automat.Out.childCount > 0)
        {
            playerCopy.GetComponent<Player>().playerInventory.weaponSlot1 = charItemPos.automat.Out.GetChild(0).GetComponent<Weapons>();          
        }

        if (player.playerInventory.weaponSlot2 != null && charItemPos.pistol.Out.childCount > 0)
        {
            playerCopy.GetComponent<Player>().playerInventory.weaponSlot2 = charItemPos.pistol.Out.GetChild(0).GetComponent<Weapons>(); 
        }
        // A device held in the clone's hand is destroyed.
        if(charItemPos.device.Take.childCount > 0)
        {
            UnityEngine.Object.Destroy(charItemPos.device.Take.GetChild(0).gameObject);
        }
        playerCopy.transform.position = targetTile.transform.position;
        playerCopy.transform.rotation = player.transform.rotation;
        // The tile is marked impassible and as holding a character, so it counts as taken by the
        // clone.
        targetTile.impassible = true;
        targetTile.character = true;
        playerCopy.GetComponent<Player>().onTile = targetTile;
        playerCopy.GetComponent<Player>().TakeOverTiles();
        // The clone equips the first weapon slot if the player has one, otherwise the second.
        if (player.playerInventory.weaponSlot1 != null)
        {
            playerCopy.GetComponent<Player>().playerInventory.Equip<Weapons>(playerCopy.GetComponent<Player>().playerInventory.weaponSlot1);
        }
        else if (player.playerInventory.weaponSlot2 != null)
        {
            playerCopy.GetComponent<Player>().playerInventory.Equip<Weapons>(playerCopy.GetComponent<Player>().playerInventory.weaponSlot2);
        }
        playerCopy.GetComponent<Player>().illusion = true;
        // This item is swapped for an activate item bound to the clone, so the next use performs
        // the soul transfer.
        player.playerInventory.AddItem(new SoulTeleportActivateItem(playerCopy.GetComponent<Player>()));
        player.playerInventory.RemoveItem(this);
        player.actionPoints -= itemActionPoints;
        playerCopy.name = "SoulTeleportClone";
        foreach (var _player in TurnManager.instance.GetPlayersList())
        {
            if (_player.thisAI != null)
            {
                _player.thisAI.RemoveTarget(player);
            }
        }
    }
    private System.Collections.IEnumerator TeleportAnimation(Tile targetTile)
    {
        GameObject teleport = UnityEngine.Object.Instantiate(Resources.Load<UnityEngine.GameObject>("Prefabs/VFX/PlayerTeleport"), targetTile.transform.position + new UnityEngine.Vector3(0, 1.0f, 0), UnityEngine.Quaternion.identity) as GameObject;
        while (teleport)
        {
            // Each frame the effect sits one eleventh of the way from the tile point toward the
            // camera and then turns to face the camera only around Y; for example, with the camera
            // 11 units away it sits 1 unit in front of the tile point.
            Vector3 teleport_position = (UnityEngine.Camera.main.transform.position + 10 * (targetTile.transform.position + new Vector3(0, 1.0f, 0))) / 11;
            teleport.transform.position = teleport_position;
            teleport.transform.LookAt(UnityEngine.Camera.main.transform.position);
            teleport.transform.localEulerAngles = new Vector3(0, teleport.transform.localEulerAngles.y, 0);
            Object.Destroy(teleport, 2.0f);
            yield return new UnityEngine.WaitForEndOfFrame();
        }       
    }
}
