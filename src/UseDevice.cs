/*
 * Plays a player's device-use animation: it puts the held weapon away, runs a supplied callback at
 * the animation's signal and equips the weapon again. Enter sets the Device animator flag and
 * de-equips the weapon. Update then polls the base animator layer every 0.1 seconds, equipping the
 * device, waiting for player.cellUseDevice during the device state, calling methodDelegate once,
 * re-equipping the weapon and ending when the weapon idle state plays. With a Non weapon animation
 * the loop only waits for cellUseDevice, calls the callback and ends.
 */
using System.Collections;
using UnityEngine;

public class UseDevice : Action
{
    Weapons currentWeapon;
    Weapons.WeaponAnimation weaponAnimation;
    AnimatorStateInfo stateInfo;
    bool equipWeapon;
    bool device;
    bool deviceAnimation;
    bool callDalegate;
    /// <summary>
    /// Callback run when the device animation raises player.cellUseDevice; the weapon branch nulls
    /// it after the call so it runs only once.
    /// </summary>
    System.Action methodDelegate;
    public ActiveItemType curType;
    public Tile targetTile;
    bool animation;    
    /// <summary>
    /// Full-path state hashes compared with the base layer's nameHash to tell which stage the
    /// animator has reached.
    /// </summary>
    int hashAnimationDevice = Animator.StringToHash("Skills.Device");
    int hashAnimationDeviceSit = Animator.StringToHash("Skills.Device Sit");
    int hashAnimationIdle = Animator.StringToHash("Base Layer.Idle");
    int hashAnimationCrouchIdle = Animator.StringToHash("Base Layer.Crouch Idle");
    int hashAnimationWeapon;
    
    /// <summary>
    /// With no current weapon, currentWeapon stays null and weaponAnimation keeps its default
    /// value. curType and targetTile are read by ActionsManager when it builds the network message.
    /// </summary>
    public UseDevice(Player player, System.Action methodDelegate, Tile _targetTile = null, ActiveItemType type = 0)
        : base(player)
    {        
        curType = type;
        targetTile = _targetTile;
        this.methodDelegate = methodDelegate;

        if (player.playerInventory.currentWeapon != null)
        {
            currentWeapon = player.playerInventory.currentWeapon;
            weaponAnimation = player.playerInventory.currentWeapon.WeaponAnimationType;
        }
        
        name = "Use device";
    }

    public override void Enter()
    {
        // device is reset on each Enter so that Update equips the device again for this run.
        device = false;
        player.actionsManager.currentActionStatus = "UseDevice enter";
        player.animator.SetBool("Device", true);
        SFXManager.PlaySFX("Actions_UseDevice", player.transform);
        // With empty hands (Non) nothing is put away; Update then waits only for the device signal.
        if (weaponAnimation != Weapons.WeaponAnimation.Non)
        {
            player.playerInventory.DeEquip<Weapons>(currentWeapon);
        }
    }

    public override IEnumerator Update() 
    {
        player.actionsManager.currentActionStatus = "UseDevice Update";
        // Waits at most one frame when the game is paused; the loop below does not check pause
        // again.
        if (GameManager.pause) yield return new WaitForEndOfFrame();

        player.actionsManager.currentActionStatus = "UseDevice Before animation";		
        while (true) 
        {
            if (weaponAnimation != Weapons.WeaponAnimation.Non)
            {
                stateInfo = player.animator.GetCurrentAnimatorStateInfo(0);
                if (stateInfo.nameHash == hashAnimationIdle || stateInfo.nameHash == hashAnimationCrouchIdle)
                {
                player.actionsManager.currentActionStatus = "UseDevice update. if(stateInfo.nameHash == hashAnimationIdle || stateInfo.nameHash == hashAnimationCrouchIdle)";
                    // Idle frames drive two steps in order. The device is equipped first, and the
                    // weapon is equipped again only after the device signal has fired, and only
                    // once.
                    if (!device)
                    {
                        player.playerInventory.Equip<Device>(WeaponsManager.instance.GetActiveItemObject("Device").GetComponent<Item>());
                        player.actionsManager.currentActionStatus = "UseDevice update. device = true";
                        device = true;
                    }
                    else if (deviceAnimation && !equipWeapon)
                    {
                        player.playerInventory.Equip<Weapons>(currentWeapon);
                        player.actionsManager.currentActionStatus = "UseDevice update. equipWeapon = true";
                        equipWeapon = true;
                        // Target state for the final step: Crouch.Idle when crouching, otherwise
                        // the weapon weight type name followed by " Weapon.Idle".
                        hashAnimationWeapon = Animator.StringToHash(player.animator.GetBool("Crouch") ? "Crouch.Idle" : player.playerInventory.currentWeapon.WeaponWeightType.ToString() + " Weapon.Idle");
                    }
                }

                else if (!deviceAnimation && (stateInfo.nameHash == hashAnimationDevice || stateInfo.nameHash == hashAnimationDeviceSit))
                {
                player.actionsManager.currentActionStatus = "UseDevice update. else if(!deviceAnimation && (stateInfo.nameHash == hashAnimationDevice || stateInfo.nameHash == hashAnimationDeviceSit))";
                    if (player.cellUseDevice)
                    {
                player.actionsManager.currentActionStatus = "UseDevice update. player.cellUseDevice";
                        // cellUseDevice is cleared as it is consumed, so one signal triggers the
                        // callback only once.
                        player.cellUseDevice = false;
                        deviceAnimation = true;
                        if (methodDelegate != null)
                        {
                player.actionsManager.currentActionStatus = "UseDevice update. methodDelegate != null";
                            player.animator.SetBool("Device", false);
                            methodDelegate();
                            methodDelegate = null;
                        }
                    }
                }
                else if (equipWeapon && stateInfo.nameHash == hashAnimationWeapon)
                {
        // The action ends once the re-equipped weapon reaches the idle state computed above.
        player.actionsManager.currentActionStatus = "UseDevice update break.";
                    break;
                }
            }
            else if (player.cellUseDevice)
            {
                // Empty hands: there is no weapon to take back, so the action ends with the callback.
                player.cellUseDevice = false;
                player.animator.SetBool("Device", false);
                if (methodDelegate != null)
                    methodDelegate();
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    public override void Exit() {
        player.actionsManager.currentActionStatus = "UseDevice Exit.";
    }
    public override void EarlyCompletion() { }
}
