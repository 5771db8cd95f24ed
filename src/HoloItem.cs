/*
 * Places a hologram copy of the player on a target tile. Use removes the item and queues a
 * device-use action whose callback starts the InstanceTP coroutine on GameManager; UseHoloPVP
 * skips that action and starts the coroutine at once. InstanceTP plays a ground effect and a
 * camera-facing teleport effect. After a short wait it clones the player's GameObject, binds the
 * clone's weapon slots to the clone's own weapon objects, occupies the tile with the clone and
 * flags it as an illusion. The item's action points come off the original player only when the
 * coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;

using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

public class HoloItem : ActiveItem
{
    public HoloItem()
    {
        itemName = "HoloItem";
        descriptionLocalizationKey = "ui.activeitems.tip.hologramm";

    }

    public HoloItem(Player player)
    {
        itemName = "HoloItem";
        descriptionLocalizationKey = "ui.activeitems.tip.hologramm";
    }

    public override void Init(Player player, Tile targetTile)
    {
        // itemForTile is cleared before the base call and then refilled with two entries, so
        // repeated Init calls do not stack duplicates.
        itemForTile.Clear();
        base.Init(player, targetTile);
        itemActionPoints = BalanceManager.Instance.GetI("ActiveItem.HoloItem.itemActionPoints", 5);
        useDistance = BalanceManager.Instance.GetI("ActiveItem.HoloItem.useDistance", 15);
        itemForTile.Add(TileHold.Tile);
        itemForTile.Add(TileHold.None);
        cooldownMax = BalanceManager.Instance.GetI("ActiveItem.HoloItem.cooldownMax", 5);
    }

    public override void Use(Player player, Tile targetTile)
    {
        // Cooldown is set and the item removed before the queued device action runs, so both take
        // effect while the animation is still pending.
        cooldown = cooldownMax;
        player.playerInventory.RemoveItem(this);
        player.actionsManager.AddAction(new UseDevice(player,
                () =>
                {
                    GameManager.instance.StartCoroutine(InstanceTP(player, targetTile));
                },
            targetTile,
            ActiveItemType.Hologram),
            true);
    }

    public void UseHoloPVP(Player player,Tile targetTile)
    {
        Log.Write("Used hologramm item in pvp", "size=20", "color=blue");
        cooldown = cooldownMax;
        player.playerInventory.RemoveItem(this);
        GameManager.instance.StartCoroutine(InstanceTP(player, targetTile));
    }

    /// <summary>
    /// The effects start first, and the 0.2 s wait lets them show before the clone appears; the
    /// ground effect is then removed one second later.
    /// </summary>
    public IEnumerator InstanceTP(Player player, Tile targetTile)
    {
        var prefab = Resources.Load<GameObject>("Prefabs/Skills/psi_skill_trap_nerocol_01");
        GameObject instance = Object.Instantiate(prefab);
        instance.transform.position = targetTile.transform.position + new Vector3(0, 0.1f, 0);
        GameManager.instance.StartCoroutine(TeleportAnimation(targetTile));
        yield return new WaitForSeconds(0.2f);
        Destroy(instance, 1f);
        //Обьект игрока который создается в тайле назначения
        var playerCopy = Object.Instantiate(player.gameObject);
        //Добавить в этот обьект такую же экипировку что и у игрока
        CharacterItemPosition charItemPos = playerCopy.GetComponent<CharacterItemPosition>();
        if (player.playerInventory.weaponSlot1 != null && charItemPos.automat.Out.childCount > 0)
        {
            playerCopy.GetComponent<Player>().playerInventory.weaponSlot1 = charItemPos.automat.Out.GetChild(0).GetComponent<Weapons>();
        }
        if (player.playerInventory.weaponSlot2 != null && charItemPos.pistol.Out.childCount > 0)
        {
            playerCopy.GetComponent<Player>().playerInventory.weaponSlot2 = charItemPos.pistol.Out.GetChild(0).GetComponent<Weapons>();
        }

        // The first object under the clone's device holder is destroyed, so the copy carries no
        // device object.
        if (charItemPos.device.Take.childCount > 0)
        {
            Object.Destroy(charItemPos.device.Take.GetChild(0).gameObject);
        }
        playerCopy.transform.position = targetTile.transform.position;
        playerCopy.transform.rotation = player.transform.rotation;
        GameRoom _room = GameRoom.GetRoomForPoint(targetTile.transform.position);
        if (_room)
        {
            _room.CheckForDisabledTurrets();
        }
        // These flags mark the tile as taken by a character for any later check, and onTile ties
        // the clone to the tile.
        targetTile.impassible = true;
        targetTile.character = true;
        playerCopy.GetComponent<Player>().onTile = targetTile;
        // The clone equips slot 1 if the original has it, otherwise slot 2; with neither, nothing
        // is equipped.
        if (player.playerInventory.weaponSlot1 != null)
        {
            playerCopy.GetComponent<Player>().playerInventory.Equip<Weapons>(playerCopy.GetComponent<Player>().playerInventory.weaponSlot1);
        }
        else if (player.playerInventory.weaponSlot2 != null)
        {
            playerCopy.GetComponent<Player>().playerInventory.Equip<Weapons>(playerCopy.GetComponent<Player>().playerInventory.weaponSlot2);
        }
        playerCopy.GetComponent<Player>().illusion = true;
        // Taken from the original player, not the clone, and only after the 0.2 s wait.
        player.actionPoints -= this.itemActionPoints;
    }

    /// <summary>
    /// Spawns the teleport effect one unit above the tile and, every frame, keeps it near that
    /// point while facing the camera about the vertical axis.
    /// </summary>
    private IEnumerator TeleportAnimation(Tile targetTile)
    {
        var prefab = Resources.Load<GameObject>("Prefabs/VFX/PlayerTeleport");
        GameObject teleport = Object.Instantiate(prefab, targetTile.transform.position + new Vector3(0, Mathf.Abs(1), 0), Quaternion.identity) as GameObject;
        SFXManager.PlaySFX("ActiveItem_Hologram", teleport.transform);
        while (teleport)
        {

            // Weighted average one eleventh of the way from the point above the tile toward the
            // camera; e.g. camera (0,12,-11) and point (0,1,0) give (0,22,-11)/11 = (0,2,-1).
            Vector3 teleport_position = (Camera.main.transform.position + 10 * (targetTile.transform.position + new Vector3(0, Mathf.Abs(1), 0))) / 11;
            teleport.transform.position = teleport_position;
            teleport.transform.LookAt(Camera.main.transform.position);
            // Only yaw is kept, so the effect stays upright while turning toward the camera.
            teleport.transform.localEulerAngles = new Vector3(0, teleport.transform.localEulerAngles.y, 0);
            // A 2 s delayed Destroy is issued every frame; the loop ends once the destroyed object
            // evaluates as false.
            Destroy(teleport, 2);
            yield return new WaitForEndOfFrame();
        }
    }
}
