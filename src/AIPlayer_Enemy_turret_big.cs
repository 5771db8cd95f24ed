/*
 * Drives a turn-based enemy turret whose rotating tower, not its body, aims at targets. Disable
 * and Enable share the disabled flag, the state and the renderer materials, and while
 * disabledWasCalled is set Enable only restores outlines. Each frame, Update aims the tower at a
 * target that is attackable or within 8 units. When no enemy is that close, it resets the tower
 * and sets the Disabled animator flag. SearchForTargets maintains the targets list in the
 * background and TurnUpdate turns the chosen target into a queued TurretAttack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIPlayer_Enemy_turret_big : AIPlayer {
    public bool disabled;

    public bool disabledWasCalled;

    /// <summary>
    /// Rotating part aimed by Update; reset to identity rotation by Disable and by Update when no
    /// enemy is near.
    /// </summary>
    public Transform tower;

    [SerializeField]
    [Header("Audio:")]
    private AudioClip shotSound;

    /// <summary>
    /// Besides the steps the small turret takes, this also zeroes the tower rotation, and sends the
    /// panel removal event first.
    /// </summary>
    public void Disable() {

        MainContextView.DispatchStrangeEvent(EventGlobal.E_RemoveEnemyToList_EnemyPanel, thisPlayer);
        tower.rotation = Quaternion.identity;
        disabledWasCalled = true;
        disabled = true;
        currState = States.Neutral;
        TurnManager.instance.RemovePlayer(thisPlayer);

        thisPlayer.animator.SetBool("Disabled",true);
        thisPlayer.HP_Canvas.SetActive(false);

		Log.Write("DisableTurret");
        var parts = transform.FindChild("Drone").GetChild(0).GetChild(0).GetComponentsInChildren<Renderer>();
        foreach(var part in parts) {
            part.material.shader = Shader.Find("Custom/Diffuse With Illum");
        }
    }

    /// <summary>
    /// Linear search by reference, used by Enable to skip the equipped weapon's renderers.
    /// </summary>
    private bool ContainsRenderer(Renderer rend, Renderer[] rends)
    {
        for (int i = 0; i < rends.Length; i++)
        {
            if (rends[i] == rend)
                return true;
        }
        return false;
    }

    public bool IsHided()
    {
        if (thisPlayer!=null && thisPlayer.room!=null)
            return thisPlayer.room.showFoW;
        else return false;
    }

    public void Enable() {
		Log.Write("ActivateTurret");
        // Renderers of the currently equipped weapon are excluded from the outline pass, so this
        // reads the weapon equipped in Start.
        Renderer[] weaponPartMeshes = thisPlayer.playerInventory.currentWeapon.gameObject.GetComponentsInChildren<Renderer>();
        Renderer[] parts = this.transform.GetComponentsInChildren<Renderer>();
        for(int i = 0; i < parts.Length; i++) {
            
            if (ContainsRenderer(parts[i], weaponPartMeshes))
            {
                continue;
            }

            Renderer part = parts[i];
            part.material.shader = Shader.Find("Custom/Outline Bumped Diffuse");
            part.material.SetColor("_OutlineColor", Color.red);
            part.material.SetFloat("_Outline", 0);
            if (parts[i].material.GetTexture("_OutlineTex")==null)
                parts[i].material.SetTexture("_OutlineTex",Resources.Load<Texture>("Textures/outline_texture"));

            if(part.gameObject.GetComponent<AnimateOutlineShader>() == null) {
                part.gameObject.AddComponent<AnimateOutlineShader>();
            }
        }

        if (thisPlayer.isUnderControl) {
            targets.Clear();
            Log.Write("UserControl");
            // Renderers are fetched again and all of them, weapon parts included, get the cyan
            // outline.
            var partss = this.transform.GetComponentsInChildren<Renderer>();
            foreach (var part in partss) {
                part.material.SetColor("_OutlineColor", Color.cyan);
            }
        }

        if (disabledWasCalled)
            return;
            
        disabled = false;
		MainContextView.DispatchStrangeEvent(EventGlobal.E_AddEnemyToList_EnemyPanel, thisPlayer);
        currState = States.AttackingEnemy;
        thisPlayer.animator.SetBool("Disabled",false);

        if (!thisPlayer.room.showFoW == true)
        {
            thisPlayer.HP_Canvas.SetActive(true);
        }
        
        currState = States.AttackingEnemy;
    }

    protected override void Start() {
        base.Start();
        // Equips the Weapons component of the turret_big_weapon prefab; Enable later reads it back
        // through currentWeapon.
        thisPlayer.playerInventory.Equip<Weapons>(WeaponsManager.instance.getWeaponPrefab("turret_big_weapon").gameObject.GetComponent<Weapons>());
    }

    protected override void Update() {
        base.Update();

        // With a target that is attackable or closer than 8 units (squared distance under 64), an
        // active turret clears the Disabled animator flag, aims the tower and skips the idle check
        // below.
        if (target != null)
        {
            if (CanAttackTarget(target, 0f, 180f, 0f) || Vector3.SqrMagnitude(transform.position - target.transform.position) < 8 * 8)
            {
                if (!disabled)
                {
                    thisPlayer.animator.SetBool("Disabled", false);
                    tower.LookAt(target.transform);
                    return;
                }
            } 
        }

        // Otherwise the tower is reset only when no enemy-tagged object is within 8 units; an
        // enemy at offset (6,0,5) has squared distance 61 and counts as near.
        var add = false;
        foreach (var enemy in GameObject.FindGameObjectsWithTag(thisPlayer.enemyTag))
        {
            var distance = enemy.transform.position - transform.position;
            if (Vector3.SqrMagnitude(distance) < 8 * 8)
            { 
                add = true;
            }
        }
        if (!add)
        {
            tower.transform.rotation = Quaternion.identity;
            thisPlayer.animator.SetBool("Disabled", true);
        }


    }



    /// <summary>
    /// Same background scan as the small turret: waits for a room, idles while neutral or disabled,
    /// adds attackable enemies one per 0.05 s and drops those that changed tag or went out of
    /// reach.
    /// </summary>
    protected override IEnumerator SearchForTargets() {
        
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

                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(0.05f);

            if(thisPlayer == null) {
                yield break;
            }

            var targetsCopy = targets.ToArray();
            // The loop variable named target hides the field, so this pass never clears the
            // current target; only the list changes.
            foreach(var target in targetsCopy) { 
                if(target == null) {
                    targets.Remove(target);
                    continue;
                }

                if(target.tag != thisPlayer.enemyTag) {
                    RemoveTarget(target as Player);
                } else if(!CanAttackTarget(target, 0f, 180f, 0f)) {
                    RemoveTarget(target as Player);
                }
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Ends at once when the game is won or lost; a disabled turret goes neutral with zero action
    /// points. Otherwise it prunes unseen or retagged targets, picks the best one and attacks only
    /// with at least 3 action points, else passes the turn.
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

            // Unlike the small turret, no turning action is queued; Update aims the tower instead.
            if(thisPlayer.actionPoints >= 3 && target != null && target.resultParams.HP > 0 && CanAttackTarget(target, hearRange, 180f, lookingRange)) {
                var attackChance = thisPlayer.CalculateResultAttackChance(target);
                var randDodge = Random.Range(0f, 1f);
                var evade = false;
                // A roll above attackChance marks the shot evaded: attackChance 0.6 with a roll of
                // 0.9 evades.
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
    /// Sound callback passed to TurretAttack; plays only when both clip and audio source exist.
    /// </summary>
    void PlayerSound() {       
        if(thisPlayer.mainAudioSource != null && shotSound != null)
        {
            thisPlayer.mainAudioSource.PlayOneShot(shotSound);
        }
    }

}
