/*
 * Throws a grenade at a tile, or runs its effect directly. Enter turns toward the tile. When
 * needProceed is true, Update plays the throw and waits for player.cellGrenade to reach the
 * requested state; when it is false, Update invokes the delegate at once. The delegate carries the
 * grenade's effect, and this class applies no damage itself.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

public class Grenade : Action 
{
    private bool callDalegate;
    private System.Action methodDelegate;
    int hashAnimation;
    public Tile _targetTile;
    private Turninng turn;
    public bool needProceed = true;
    public GrenadeType curType;
    GrenadeState state;
    /// <summary>
    /// The Optional and DefaultParameterValue attributes let callers omit the last two arguments,
    /// which then default to needProceed true and state GrenadeState.End.
    /// </summary>
    public Grenade(Player player, Tile _targetTile, GrenadeType type, System.Action methodDelegate,[Optional,DefaultParameterValue(true)] bool _needProceed, [Optional,DefaultParameterValue(GrenadeState.End)] GrenadeState state) : base(player)
    {
        curType = type;
            hashAnimation = Animator.StringToHash("Attack.Grenade");
        this.methodDelegate = methodDelegate;
        this._targetTile = _targetTile;
        this.state = state;
        needProceed = _needProceed;
    }

    public override void Enter()
    {
        
        if (player.playerInventory.currentWeapon == null)
        {
            turn = new Turninng(player, _targetTile.transform.position);
        }
        else
        {
            turn = new Turninng(player, _targetTile.transform.position, player.playerInventory.currentWeapon.AnimationSubMachine);
        }
        CoroutineExecutor.instance.Execute(turn.perform());
    }

    public override void CameraStart()
    {
        player.cameraShowMe = false;
        // The camera frames the thrower and the tile itself, so no object is needed on the target
        // tile.
        CameraAttackModel model = new CameraAttackModel(new Vector3[] { player.transform.position, player.LookFromPosition.position }, new Vector3[] { _targetTile.transform.position }, () => { player.cameraShowMe = true; });
        MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraAttack, model);
    }

    public override IEnumerator Update()
    {
        if (GameManager.pause)
        {
            yield return new WaitForEndOfFrame();
        }
        while (!turn.finished)
        {
            yield return new WaitForEndOfFrame();
        }
        // выполняем атаку
        if (needProceed)
        {
            player.animator.SetBool("Grenade", true);
            player.animator.SetInteger("Attack", 1);
            // No timeout: the loop checks each frame until cellGrenade equals the requested state.
            while (true)
            {
                if (player.cellGrenade == state)
                {
                    // Reset to None so a later Grenade does not see this state and fire at once.
                    player.cellGrenade = GrenadeState.None;
                    player.animator.SetBool("Grenade", false);
                    player.animator.SetInteger("Attack", 0);
                    if (methodDelegate != null)
                    {
                        methodDelegate();
                    }
                    // Both paths wait 0.6 s after the delegate before Update ends.
                    yield return new WaitForSeconds(0.6f);
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            if (methodDelegate != null)
            {
                methodDelegate();
            }
            yield return new WaitForSeconds(0.6f);
            yield break;
        }
    }

    public override void Exit()
    {
        
    }

    public override void EarlyCompletion()
    {
    }
}
