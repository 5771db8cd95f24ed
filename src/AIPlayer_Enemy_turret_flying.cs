/*
 * Drives a turn-based flying turret that, unlike the fixed turrets, moves toward its target when
 * it cannot attack from where it stands. Disable and Enable share the disabled flag, state and
 * materials, and neither sends the enemy panel events. After Disable, Enable only restores
 * outlines. TurnUpdate prunes retagged targets, picks the best one and queues either a TurretMove
 * toward it or a TurretTurning plus TurretAttack. Three sound methods play the shot, move and
 * foot-planting clips on the player's audio source.
 */
using UnityEngine;
using System.Collections.Generic;


public class AIPlayer_Enemy_turret_flying : AIPlayer
{
    public bool disabled;
    /// <summary>
    /// Set only by Disable here; Enable returns early once it is true.
    /// </summary>
    public bool disabledWasCalled;

    [SerializeField]
    [Header("Audio:")]
    private AudioClip shotSound;

    public AudioClip moveSound;

    public AudioClip footPlantingSound;
    

    /// <summary>
    /// Removes the turret from TurnManager, sets the Disabled animator flag, hides the health bar
    /// and swaps the drone renderers to a plain lit shader.
    /// </summary>
    public void Disable()
    {
        disabledWasCalled = true;
        disabled = true;
        currState = States.Neutral;
        TurnManager.instance.RemovePlayer(thisPlayer);

        thisPlayer.animator.SetBool("Disabled", true);
        thisPlayer.HP_Canvas.SetActive(false);

        Log.Write("DisableTurret");
        Renderer[] parts = transform.FindChild("Drone").GetChild(0).GetChild(0).GetComponentsInChildren<Renderer>();
        foreach (var part in parts)
        {
            part.material.shader = Shader.Find("Custom/Diffuse With Illum");
        }
    }

    public void Enable() {
        Log.Write("ActivateTurret");
        // Every renderer, weapon parts included, gets the red outline here.
        Renderer[] parts = this.transform.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < parts.Length; i++)
        {
            Renderer part = parts[i];
            part.material.shader = Shader.Find("Custom/Outline Bumped Diffuse");
            part.material.SetColor("_OutlineColor", Color.red);
            // The texture is loaded only when missing and AnimateOutlineShader is added at most
            // once, so repeated calls don't stack components.
            part.material.SetFloat("_Outline", 0);
            if (parts[i].material.GetTexture("_OutlineTex")==null)
                parts[i].material.SetTexture("_OutlineTex",Resources.Load<Texture>("Textures/outline_texture"));

            if (part.gameObject.GetComponent<AnimateOutlineShader>() == null)
            {
                part.gameObject.AddComponent<AnimateOutlineShader>();
            }
        }

        if (thisPlayer.isUnderControl)
        {
            targets.Clear();
            Log.Write("UserControl");
            foreach (var part in parts)
            {
                part.material.SetColor("_OutlineColor", Color.cyan);
            }
        }

        if (disabledWasCalled)
            return;

        disabled = false;
        currState = States.AttackingEnemy;
        thisPlayer.animator.SetBool("Disabled", false);

        if (!thisPlayer.room.showFoW == true)
        {
            thisPlayer.HP_Canvas.SetActive(true);
        }
    }

    protected override void Start()
    {
        base.Start();
        // Equips the Weapons component of the flying_turret_weapon prefab.
        thisPlayer.playerInventory.Equip<Weapons>(WeaponsManager.instance.getWeaponPrefab("flying_turret_weapon").gameObject.GetComponent<Weapons>());

    }

    protected override void Update()
    {
        base.Update();

        // Clears the Disabled animator flag once an active turret has a target, writing it only
        // while it is still on.
        if (target != null && !disabled && thisPlayer.animator.GetBool("Disabled"))
        {
            thisPlayer.animator.SetBool("Disabled", false);
        }
    }


    public override void TurnUpdate()
    {
        base.TurnUpdate();

        if (GameManager.instance.wined || GameManager.instance.loose)
        {
            return;
        }

        // A neutral state passes the turn as well, not just the disabled flag.
        if (disabled || currState == States.Neutral)
        {
            aiDebug("AI Turret " + name + ": I'm neutral. Passing turn");
            currState = States.Neutral;
            thisPlayer.actionPoints = 0;
            return;
        }

        if (thisPlayer.actionsManager.actionsBuffer.Count == 0 && thisPlayer.resultParams.HP > 0 && thisPlayer.actionPoints > 0)
        {
            var targetsCopy = targets.ToArray();
            foreach (Player t in targetsCopy)
            {
                if (t == null)
                {
                    targets.Remove(t);
                }
                else
                {
                    // Targets are dropped only for a changed tag; visibility is not rechecked
                    // here.
                    if (t.tag != thisPlayer.enemyTag)
                    {
                        aiDebug("AI Turret " + name + ": " + t.name + " changed his tag");
                        RemoveTarget(t);
                    }
                }
            }
            target = GetBestTarget();

            if (target == null)
            {
                aiDebug("AI Turret " + name + ": GetBestTarget == null. Passing turn");
                thisPlayer.actionPoints = 0;
                return;
            }

            // When the target can't be attacked from here, any positive action points go to
            // moving. Tile highlights are reset to the turret's movement range. The closest tile
            // toward an attack position is chosen, falling back to the closest tile toward the
            // target itself.
            if (thisPlayer.actionPoints > 0 && !CanAttackTarget(target, hearRange, 180f, lookingRange))
            {
                MapManager.instance.removeTileHighlights();
                MapManager.instance.highlightTilesAt(thisPlayer.onTile.indexList, thisPlayer.resultParams.MovementRange);
                var nextTile = MapManager.instance.FindClosestTileTowardsTileToAttack(target.onTile, 0);
                if (nextTile == null)
                {
                    nextTile = MapManager.instance.FindClosestTileTowardsTarget(target.GetComponent<Player>(), 0);
                }

                thisPlayer.actionsManager.AddAction(new TurretMove(thisPlayer, nextTile,4,10f), true);
            }
            else if (thisPlayer.actionPoints >= 3 && target != null && target.resultParams.HP > 0 && CanAttackTarget(target, hearRange, 180f, lookingRange))
            {
                // Reached only with at least 3 action points and an attackable living target; the
                // turret turns before the attack is queued.
                thisPlayer.actionsManager.AddAction(new TurretTurning(thisPlayer, target.transform.position,5f), true);
                var attackChance = thisPlayer.CalculateResultAttackChance(target);
                var randDodge = Random.Range(0f, 1f);
                var evade = false;
                // Evaded when the roll exceeds attackChance, e.g. attackChance 0.5 with a roll of
                // 0.8.
                if (randDodge > attackChance)
                {
                    evade = true;
                }
                aiDebug("AI Turret " + name + ": Turret attack. Attack chance: " + attackChance + "%; rand: " + randDodge + "; evade: " + evade);
                thisPlayer.actionsManager.AddAction(new TurretAttack(thisPlayer, MapManager.instance.IngameObjectToTile(target), evade, this.PlayerSound), true);
            }
            else

            {
                aiDebug("AI Turret " + name + ": Not enough AP. Passing turn");
                thisPlayer.actionPoints = 0;
            }
        }

    }

    void PlayerSound()
    {

        if (thisPlayer.mainAudioSource != null && shotSound != null)
        {
            thisPlayer.mainAudioSource.PlayOneShot(shotSound);
        }
    }

    /// <summary>
    /// Plays moveSound once when both clip and audio source exist; the foot-planting method below
    /// works the same way.
    /// </summary>
    public void TurretWalkerMoveSound()
    {
        if (thisPlayer.mainAudioSource != null && moveSound != null)
        {
            thisPlayer.mainAudioSource.PlayOneShot(moveSound);
        }
    }

    public void TurretWalkerFootPlantSound()
    {
        if (thisPlayer.mainAudioSource != null && footPlantingSound != null)
        {
            thisPlayer.mainAudioSource.PlayOneShot(footPlantingSound);
        }
    }
}
