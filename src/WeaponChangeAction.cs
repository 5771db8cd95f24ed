/*
 * Puts away a player's weapon, and that of its copy when the player holds a
 * SoulTeleportActivateItem, and finishes once every animator involved has returned to weapon idle.
 * Enter de-equips and starts one AnDeEquipWeapon coroutine per animator through CoroutineExecutor,
 * counting them in charCount. Each coroutine decrements the count when it is done, and Update
 * waits frame by frame until the count reaches zero.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Дополнительное действие перед weaponChangeAction для сброса анимаций меча/2-кинжалов
/// </summary>
[System.Serializable]
public class WeaponChangeAction : Action
{
    private Player playerPerform;
    private Animator copyAnimator;
    private Animator charAnimator;
    /// <summary>
    /// Number of AnDeEquipWeapon coroutines still waiting: 1 for the player alone, 2 with a copy.
    /// </summary>
    private int charCount = 0;

    public WeaponChangeAction(Player _player) : base(_player)
    {
        playerPerform = _player;
    }

    public override void EarlyCompletion()
    {
    }

    public override void Enter()
    {
        player.actionsManager.currentActionStatus = "Weapon change enter";
        playerPerform.DeEquipWeapon();
        Player copy = null;
        // A copy is present only when the inventory holds a SoulTeleportActivateItem, and its
        // weapon is put away too.
        if(playerPerform.playerInventory.GetActiveItemByName("SoulTeleportActivateItem") != null)
        {
            copy = (playerPerform.playerInventory.GetActiveItemByName("SoulTeleportActivateItem") as SoulTeleportActivateItem).copy;
            copy.DeEquipWeapon();
        }
        charAnimator = playerPerform.animator;
        CoroutineExecutor.instance.Execute(AnDeEquipWeapon(charAnimator));
        charCount++;
        if (copy != null)
        {
            copyAnimator = copy.animator;
            CoroutineExecutor.instance.Execute(AnDeEquipWeapon(copyAnimator));
            charCount++;
        }
    }

    public override void Exit()
    {
        player.actionsManager.currentActionStatus = "Weapon change Exit";

    }

    private IEnumerator AnDeEquipWeapon(Animator animator)
    {
        bool idleBaseLayer = false;        
        int hashBaseLayerIdle = Animator.StringToHash("Base Layer.Idle");
        int hashBaseLayerCrouchIdle = Animator.StringToHash("Base Layer.Crouch Idle");
        int hashAnimationDeEquipWeapon = 0;
        // For the tag Player, the menu's lockDeEquipWeapon stays set until this coroutine reaches
        // its end state.
        if (playerPerform.tag == "Player")
        {
            MenuView.instance.lockDeEquipWeapon = true;
        }
        // If the animator, the player or ActivePanelController.instance goes away, the loop ends
        // without decrementing charCount or releasing the locks.
        while (animator != null && playerPerform != null && ActivePanelController.instance != null)
        {
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

            if (!idleBaseLayer)
            {
                if (stateInfo.nameHash == hashBaseLayerIdle || stateInfo.nameHash == hashBaseLayerCrouchIdle)
                {
                    idleBaseLayer = true;
                    string str =  playerPerform.playerInventory.currentWeapon.WeaponWeightType.ToString() + " Weapon.Idle";
                    // The crouch flag is read from the animator this coroutine is watching.
                    hashAnimationDeEquipWeapon = Animator.StringToHash(animator.GetBool("Crouch") ? "Crouch.Idle" : playerPerform.playerInventory.currentWeapon.WeaponWeightType.ToString() + " Weapon.Idle");
                }
            }
            

            if (idleBaseLayer && stateInfo.nameHash == hashAnimationDeEquipWeapon)
            {
                if (playerPerform.tag == "Player")
                {
                    MenuView.instance.lockDeEquipWeapon = false;
                }

                if (ActivePanelController.instance.activeTile != null)
                {
                    ActivePanelController.instance.activeTile.Down(true, true);
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_CheckParallelWorldActivation);
                }

                // Whichever coroutine finishes clears rearm, while charCount tracks each animator
                // separately.
                ControlBlocker.instance.rearm = false;
                charCount--;
                yield break;
            }
            yield return new WaitForSeconds(0.2f);
        }        
    }

    public override IEnumerator Update()
    {        
        // Polls at each end of frame until every started coroutine has decremented charCount.
        while (charCount > 0)
        {
            playerPerform.actionsManager.currentActionStatus = "Weapon change update";
            yield return new WaitForEndOfFrame();                
        }
        playerPerform.actionsManager.currentActionStatus = "Weapon change update ended";
    }
}
