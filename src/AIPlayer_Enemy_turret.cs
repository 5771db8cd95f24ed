/*
 * Drives a turn-based enemy turret that can be switched off and back on, aims at its current
 * target and fires through queued actions. Disable and Enable both change the shared disabled
 * flag, the state and the drone's material shaders. While disabledWasCalled is set, Enable only
 * restores outlines and never makes the turret hostile again. SearchForTargets fills the targets
 * list with attackable enemies between turns. TurnUpdate prunes that list, picks the best target
 * and queues a turn and a TurretAttack whose callback plays the shot sound, while Update also
 * rotates the whole turret toward target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIPlayer_Enemy_turret : AIPlayer {
    public bool disabled;

    /// <summary>
    /// Set by Disable and not cleared here; Enable checks it, so a turret disabled once gets back
    /// its outline materials but not its hostile state.
    /// </summary>
    public bool disabledWasCalled;

    [Header("Audio:")]
    [SerializeField]
    private AudioClip shotSound;

    /// <summary>
    /// Used both to fetch the weapon prefab in Start and, as a substring, to find the weapon's
    /// child transform in Enable.
    /// </summary>
    string weaponName = "Enemy_drone_01_weapon";

    public bool IsHided()
    {
        if (thisPlayer!=null && thisPlayer.room!=null)
            return thisPlayer.room.showFoW;
        else return false;
    }

    /// <summary>
    /// Removes the turret from TurnManager and the enemy panel, sets the Disabled animator flag,
    /// hides the health bar and swaps the drone renderers to a plain lit shader.
    /// </summary>
    public void Disable() {
        disabledWasCalled = true;
        disabled = true;
        currState = States.Neutral;
        TurnManager.instance.RemovePlayer(thisPlayer);
		MainContextView.DispatchStrangeEvent(EventGlobal.E_RemoveEnemyToList_EnemyPanel, thisPlayer);

        thisPlayer.animator.SetBool("Disabled",true);
        thisPlayer.HP_Canvas.SetActive(false);

		Log.Write("DisableTurret");
        var parts = transform.FindChild("Drone").GetChild(0).GetChild(0).GetComponentsInChildren<Renderer>();
        foreach(var part in parts) {
            part.material.shader = Shader.Find("Custom/Diffuse With Illum");
        }
    }

    public void Enable() { 
        string weaponPrefabName = weaponName;
        Transform[] childs = GetComponentsInChildren<Transform>();
        
        Transform weaponT = null;
        // The first descendant whose name contains weaponName is taken as the weapon, so that its
        // renderers can be left out of the outline pass.
        for(int i = 0; i < childs.Length; i++) {
            if(childs[i] != null && childs[i].name.Contains(weaponPrefabName)) {
                weaponT = childs[i];
                break;
            }
        }
		Log.Write("ActivateTurret");
        Renderer[] parts = transform.FindChild("Drone").GetChild(0).GetChild(0).GetComponentsInChildren<Renderer>();
        var weaponPartMeshes = new List<Renderer>(weaponT.GetComponentsInChildren<Renderer>());

        foreach(Renderer part in parts) {
            if(!weaponPartMeshes.Contains(part)) {
                part.material.shader = Shader.Find("Custom/Outline Bumped Diffuse");
                part.material.SetColor("_OutlineColor", Color.red);
                // Outline width starts at 0. The outline texture is loaded only when the material
                // has none, and AnimateOutlineShader is added at most once per part, so repeated
                // Enable calls don't stack it.
                part.material.SetFloat("_Outline", 0);
                if (part.material.GetTexture("_OutlineTex")==null)
                    part.material.SetTexture("_OutlineTex",Resources.Load<Texture>("Textures/outline_texture"));

                if(part.gameObject.GetComponent<AnimateOutlineShader>() == null) {
                    part.gameObject.AddComponent<AnimateOutlineShader>();
                }
            }
        }

        // A turret under the player's control drops its targets and turns cyan; this pass colours
        // every part, weapon parts included.
        if (thisPlayer.isUnderControl) {
            targets.Clear();
            Log.Write("UserControl");
            foreach (Renderer part in parts) {
                    part.material.SetColor("_OutlineColor", Color.cyan);
            }
        }

        if (disabledWasCalled)
            return;
            
        disabled = false;

		MainContextView.DispatchStrangeEvent(EventGlobal.E_AddEnemyToList_EnemyPanel, thisPlayer);

        currState = States.AttackingEnemy;
        thisPlayer.animator.SetBool("Disabled",false);

        // The health bar is shown only when the room is not under fog of war.
        if (!thisPlayer.room.showFoW == true)
        {
            thisPlayer.HP_Canvas.SetActive(true);
        }
    }

    /// <summary>
    /// Equips the weapon prefab named by weaponName; a missing prefab or Weapons component is
    /// logged and nothing is equipped here.
    /// </summary>
    protected override void Start() {
        base.Start();

        GameObject weaponPrefab = WeaponsManager.instance.getWeaponPrefab(weaponName);
        if(weaponPrefab != null) {
            Weapons weapons = weaponPrefab.GetComponent<Weapons>();
            if(weapons != null) {
                thisPlayer.playerInventory.Equip<Weapons>(weapons);
            } else {
                Log.Error("Start:Weapons == NULL");
            }
        } else {
            Log.Error("Start:getWeaponPrefab == NULL");
        }
    }

    protected override void Update() {
        base.Update();

        if(target != null && !disabled) {
            transform.LookAt(target.transform);
        }
    }

    /// <summary>
    /// Waits in 0.2 s steps until the player has a room, then loops forever, idling while neutral
    /// or disabled, adding newly attackable enemies and dropping targets that changed tag or went
    /// out of reach.
    /// </summary>
    protected IEnumerator SearchForTargets() {
		Log.Write("SearchForTargets Turret");

        while(thisPlayer.room == null)
        {
            yield return new WaitForSeconds(0.2f);
        }

        while(true) {
            while(currState == States.Neutral || disabled) {
                yield return new WaitForSeconds(0.2f);
            }

            targets.RemoveAll(o => o == null);

            var enemiesList = new List<GameObject>(GameObject.FindGameObjectsWithTag(thisPlayer.enemyTag));

            foreach(var playerGO in enemiesList) {
                if(playerGO == null) {
                    continue;
                }

                var playerIngameObject = playerGO.GetComponent<IngameObject>();

                if(CanAttackTarget(playerIngameObject, 0f, 180f, 0f) && !targets.Contains(playerIngameObject)) {
                    AddTarget(playerIngameObject as Player);
                }

                // One enemy is checked per 0.05 s, so with 10 enemies a scan takes about half a
                // second.
                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(0.05f);

            if(thisPlayer == null) {
                yield break;
            }

            var targetsCopy = targets.ToArray();
            foreach(var tmpTarget in targetsCopy) { 
                if(tmpTarget == null) {
                    targets.Remove(tmpTarget);
                    continue;
                }

                if(tmpTarget.tag != thisPlayer.enemyTag) {
                    RemoveTarget(tmpTarget as Player);
                } else if(!CanAttackTarget(tmpTarget, 0f, 180f, 0f)) {
                    RemoveTarget(tmpTarget as Player);
                }
            }

            // Clears the current target once it has left the list, which also stops Update from
            // aiming at it.
            if(!targets.Contains(target)) {
                target = null;
            }
            
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Ends at once when the game is won or lost, and a disabled turret goes neutral with zero
    /// action points. Otherwise it acts only with an empty action buffer, HP and action points
    /// left.
    /// </summary>
    public override void TurnUpdate() {
        base.TurnUpdate();

        if(GameManager.instance.wined || GameManager.instance.loose) {
            return;
        }

        if(disabled) {
            aiDebug("AI Turret " + name + ": I'm neutral. Passing turn");
            currState = States.Neutral;
            thisPlayer.actionPoints = 0;
            return;
        } 

        if(thisPlayer.actionsManager.actionsBuffer.Count == 0 && thisPlayer.resultParams.HP > 0 && thisPlayer.actionPoints > 0) {
            var targetsCopy = targets.ToArray();
            foreach(Player t in targetsCopy) {
                if(t == null) {
                    targets.Remove(t);
                } else {
                    if(!thisPlayer.CanSeeTarget(t, hearRange, lookingAngle, lookingRange) || t.tag != thisPlayer.enemyTag) {
                        aiDebug("AI Turret " + name + ": I can't see target " + t.name + " or it changed tag. Remove from targets");
                        RemoveTarget(t);
                    }
                }
            }
            target = GetBestTarget();

            if(target == null) {
                aiDebug("AI Turret " + name + ": GetBestTarget == null. Passing turn");
                thisPlayer.actionPoints = 0;
                return;
            }

            if(thisPlayer.actionPoints >= 3 && target != null && target.resultParams.HP > 0 && CanAttackTarget(target, hearRange, 180f, lookingRange)) {
                thisPlayer.actionsManager.AddAction(new Turninng(thisPlayer, target.transform.position, string.Empty, true), true);
                var attackChance = thisPlayer.CalculateResultAttackChance(target);
                var randDodge = Random.Range(0f, 1f);
                var evade = false;
                // The shot is marked evaded when the roll exceeds attackChance: with attackChance
                // 0.7, a roll of 0.85 evades and 0.4 does not.
                if(randDodge > attackChance) {
                    evade = true;
                } 
                aiDebug("AI Turret " + name + ": Turret attack. Attack chance: " + attackChance + "%; rand: " + randDodge + "; evade: " + evade);
                thisPlayer.actionsManager.AddAction(new TurretAttack(thisPlayer, MapManager.instance.IngameObjectToTile(target), evade, this.PlayerSound), true);
            } else {
                aiDebug("AI Turret " + name + ": Not enough AP. Passing turn");
                thisPlayer.actionPoints = 0;
            }
        }
    }

    /// <summary>
    /// Handed to TurretAttack as its sound callback; plays shotSound once when both the clip and
    /// the audio source exist.
    /// </summary>
    void PlayerSound() {
           
        if(thisPlayer.mainAudioSource != null && shotSound != null)
        {
            thisPlayer.mainAudioSource.PlayOneShot(shotSound);
        }
    }
    
}
