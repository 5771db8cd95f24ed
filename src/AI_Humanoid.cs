/*
 * Runs a humanoid enemy's turn as a state machine over Neutral, AttackingEnemy and MovingToEnemy.
 * TurnUpdate is called repeatedly and acts only when no action is queued, the unit is alive, has
 * action points and the turn has started. Each such call either queues one action, switches state
 * and returns, or ends the turn by setting action points to zero. Before choosing, it rebuilds the
 * target list from the turn order whenever the current target changed tag or no best target
 * exists. alreadylookedForHidding limits cover seeking to once per turn and is reset in TurnStart.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_Humanoid : AIPlayer {
	
	/// <summary>
	/// Patrol route; patrolling happens only with at least two tiles, cycling through them by
	/// patrolingIndex.
	/// </summary>
	[SerializeField]
	public List<Tile> patrolingTiles = new List<Tile>();
	
	int patrolingIndex = 0;

	/// <summary>
	/// Seconds the unit has been free without becoming busy; reset whenever the free-state check
	/// fails.
	/// </summary>
	float timeWait = 0;

	/// <summary>
	/// Set once a move toward cover has been queued this turn, so the AI does not keep hunting for
	/// shelter.
	/// </summary>
	bool alreadylookedForHidding = false;
	
	public override void TurnStart()
	{
		base.TurnStart ();

		alreadylookedForHidding = false;
	}
	
	public override void TurnUpdate()
	{
		base.TurnUpdate();

		// Stops acting once the match is won or lost.
		if (GameManager.instance.wined || GameManager.instance.loose || thisPlayer == null) {
			return;
		}
		
		//Если свободен
		if (thisPlayer.actionsManager.actionsBuffer.Count == 0 && thisPlayer.resultParams.HP > 0 && thisPlayer.actionPoints > 0 && TurnManager.instance.GetTurnStarted())
		{
			//Если таргет != null, то проверяем его тэг. Если тэг изменился, значит, это союзник - очищаем список
			if (target != null) 
			{
				aiDebug ("AI " + name + ". Target is in wrong tag! Making new targets list.");

				// A target whose tag changed is no longer treated as hostile: the list is rebuilt
				// from every living player with the enemy tag, excluding this unit.
				if (target.tag != thisPlayer.enemyTag)
				{
					target = null;
					targets.Clear ();

					foreach(Player p in TurnManager.instance.GetPlayersList())
					{
						if(	p.tag == thisPlayer.enemyTag && p.resultParams.HP > 0 && p != GetComponent<Player>())
						{
							AddTarget(p);
						}
					}
						
					target = GetBestTarget ();

					if (target != null) {
						aiDebug ("AI " + name + ". new target: " + target.name);
					}


				}
			}
		
			// Another best-target pass; if it still finds nothing, the list is rebuilt the same
			// way and picked from once more.
			target = GetBestTarget ();

			//Если таргет всё равно null - перемалываем список.
			if(target == null)
			{
				targets.Clear ();

				foreach(Player p in TurnManager.instance.GetPlayersList())
				{
					if(	p.tag == thisPlayer.enemyTag && p.resultParams.HP > 0 && p != GetComponent<Player>())
					{
						AddTarget(p);
					}
				}

				target = GetBestTarget ();
			}

			// Accumulates frame time across calls while free; after 2 seconds without the unit
			// becoming busy, an Idle action is queued and the timer reset.
			timeWait += Time.deltaTime;

			if (timeWait > 2f) {
				aiDebug ("AI " + name + " waiting too much. Passing turn");
				thisPlayer.actionsManager.AddAction (new Idle (thisPlayer));
				timeWait = 0;
				return;
			}



			target = GetBestTarget ();

			// Refreshes freeActionPoints, which the later cover and move searches use as their
			// budget.
			RecalcFreeActionPoints ();

            switch (currState) {
				//Если труп или нейтральность, то патрулируем или простаиваем
				case States.Neutral: 
					{
						// Patrols only with two or more tiles and more than half the maximum AP,
						// using integer division: max 9 gives half 4, so 5 AP patrols, and the
						// highlighted range is the AP above that half, here 1.
						if (patrolingTiles.Count >= 2 && thisPlayer.actionPoints > thisPlayer.resultParams.actionPointsMax / 2) {
							if (thisPlayer.MoveDisabled) {
								aiDebug ("AI " + name + ": Neutral. Move Disabled. Passing Turn");

								thisPlayer.actionPoints = 0;
								return;
							}
							MapManager.instance.removeTileHighlights ();

							MapManager.instance.highlightTilesAt (thisPlayer.onTile.indexList, thisPlayer.actionPoints - thisPlayer.resultParams.actionPointsMax / 2);

							// On reaching the current patrol tile, advance to the next one,
							// wrapping to 0 after the last.
							if (patrolingTiles [patrolingIndex] == thisPlayer.onTile) {
								patrolingIndex++;
								if (patrolingIndex >= patrolingTiles.Count) {
									patrolingIndex = 0;
								}
							}

							Tile tilePatrol = MapManager.instance.FindClosestTileTowardsTile (patrolingTiles [patrolingIndex], false);

                            // If every neighbouring tile is impossible the turn ends instead of
                            // queuing the patrol move.
                            if (thisPlayer.onTile.AllNeibhourImposible())
                            {
                                aiDebug("AI " + name + ": All neibhours are imposible!");
                                thisPlayer.actionPoints = 0;
                                return;
                            }

                            thisPlayer.actionsManager.AddAction (new Move (thisPlayer, tilePatrol));
						}else {
							aiDebug ("AI " + name + ": Neutral. No patroling or not enough AP. Passing Turn");
							thisPlayer.actionPoints = 0;
							return;
						}
					}
					break;

				case States.AttackingEnemy: 
					{
                        // A null target ends the turn; a dead target is removed and the call
                        // returns with AP intact so the next call picks again.
                        if (target == null) {
                             
                            aiDebug ("AI " + name + ": AttackingEnemy -> disabled (target == null)");
                            thisPlayer.actionPoints = 0;

                            return;
                        }

                        if (target.resultParams.HP <= 0)
                        {
                            RemoveTarget(target as Player);
                            target = null;

                            aiDebug("AI " + name + ": AttackingEnemy -> target hp = 0 -> target = null");

                            return;
                        }


                        // Invisible or unattackable targets switch to MovingToEnemy and return;
                        // the next call handles the approach.
                        if (target.invisibility == true)
                        {
                            currState = States.MovingToEnemy;

                            return;
                        }


                        if (!CanAttackTarget(target, hearRange, 180, lookingRange))
                        {
                            aiDebug("AI " + name + ": AttackingEnemy -> MovingToEnemy (!CanAttackTarget())");

                            currState = States.MovingToEnemy;

                            return;
                        }

                        
						//Если ударить можем
                        aiDebug("AI " + name + ": AttackingEnemy. ActionPoints before attack: " + thisPlayer.actionPoints + " (weapon AP - " + thisPlayer.playerInventory.currentWeapon.ActionPoints + ")");
                        
                        // Too few AP for the weapon: instead of attacking, try once per turn to
                        // reach cover.
                        if (thisPlayer.actionPoints < thisPlayer.playerInventory.currentWeapon.ActionPoints)
                        {
                            aiDebug("AI " + name + ": AttackingEnemy. Not enough OD to attack : " + thisPlayer.actionPoints);

                            if (alreadylookedForHidding == true)
                            {
                                aiDebug("AI " + name + ": AttackingEnemy. Already looked for hidding this turn - passing turn");
                                thisPlayer.actionPoints = 0;

                                return;
                            }
                          
                            // Evasion from the target's direction at 90% of half_shield_def or
                            // more counts as cover and ends the turn, e.g. half_shield_def 40
                            // gives a threshold of 36.
                            if (Shield.GetEvasion(transform, target.transform, false) >= Shield.half_shield_def * 0.9f)
                            {
                                
                                aiDebug("AI " + name + ": AttackingEnemy. We are in def position - passing turn");

                                thisPlayer.actionPoints = 0;
                                return;
                            }

                            aiDebug("AI " + name + ": AttackingEnemy. Not a deffing position (evasion: " + Shield.GetEvasion(transform, target.transform, false) + ")");

                            if (thisPlayer.onTile.AllNeibhourImposible())
                            {
                                aiDebug("AI " + name + ": All neibhours are imposible!");
                                thisPlayer.actionPoints = 0;
                                return;
                            }

                            // Searches a defensive spot within all remaining AP; it is used only
                            // if it lies in the target's room, otherwise the turn ends.
                            Tile defPos = MapManager.instance.FindDefenceSpotToAttack(target.GetComponent<Player>(), thisPlayer.actionPoints);

                            if (defPos != null && GameRoom.GetRoomForPoint(defPos.transform.position) == target.GetComponent<Player>().room)
                            {
                                aiDebug("AI " + name + ": AttackingEnemy. Found a new def position: " + defPos.indexList);

                                thisPlayer.actionsManager.AddAction(new Move(thisPlayer, defPos));
                                // No return here: the switch breaks and the queued Move runs next.
                                alreadylookedForHidding = true;
                            }
                            else
                            {
                                aiDebug("AI " + name + ": AttackingEnemy. There are no def position around or it is in another room. Passing turn");

                                thisPlayer.actionPoints = 0;
                                return;
                            }
                           
                        }
                        else
                        {
                            // With no buffs active, an 80% roll tries the first self-buff skill
                            // that is off cooldown and affordable: it is initialised, used on the
                            // unit's own tile, then queued as the action.
                            if (thisPlayer.buffs.Count == 0 && Random.Range(0f, 1f) < 0.8f)
                            {
                                aiDebug("AI " + name + ": AttackingEnemy. No buff on us. Trying to use some.");

                                foreach (PlayerSkill pSkill in thisPlayer.playerSkills)
                                {
                                    if (pSkill.skill == null)
                                    {
                                        continue;
                                    }

                                    if (pSkill.skill.skillType == Skill.SkillType.SelfBuff && pSkill.cooldown == 0 &&
                                        pSkill.skill.actionPoints <= thisPlayer.actionPoints)
                                    {
                                        

                                        ((ActiveSkill)pSkill.skill).Init();
                                        ((ActiveSkill)pSkill.skill).use(thisPlayer,
                                            MapManager.instance.IngameObjectToTile(thisPlayer));

                                        aiDebug("AI " + name + ": AttackingEnemy. Buffing ourself with " + pSkill.skill.skillName);
                                       
                                        thisPlayer.actionsManager.AddAction(pSkill.skill);
                                        return;
                                    }
                                }
                            }


                            RecalcFreeActionPoints();

                            // A 70% roll looks for a defensive spot within freeActionPoints in the
                            // target's room, but only if cover was not yet sought this turn and
                            // current evasion is below the cover threshold; finding none falls
                            // through to attacking.
                            if (Random.Range(0f, 1f) < 0.7f && alreadylookedForHidding == false &&
                                Shield.GetEvasion(transform, target.transform, false) < Shield.half_shield_def * 0.9f)
                            {
                                

                                if (thisPlayer.onTile.AllNeibhourImposible())
                                {
                                    aiDebug("AI " + name + ": All neibhours are imposible!");
                                    thisPlayer.actionPoints = 0;
                                    return;
                                }
                                      
                                aiDebug("AI " + name +
                                        ": AttackingEnemy. Decided to get shelter before attack. Current evasion: " +
                                        Shield.GetEvasion(transform, target.transform, false));

                                Tile defPos = MapManager.instance.FindDefenceSpotToAttack(target.GetComponent<Player>(), freeActionPoints);

                                if (defPos != null && GameRoom.GetRoomForPoint(defPos.transform.position) == target.GetComponent<Player>().room)
                                {
                                    aiDebug("AI " + name + ": AttackingEnemy. Found new def position: " + defPos.indexList);

                                  
                                    thisPlayer.actionsManager.AddAction(new Move(thisPlayer, defPos));
                                    alreadylookedForHidding = true;
                                    return;
                                }
                                else
                                {
                                    aiDebug("AI " + name + ": AttackingEnemy. defPos is null or in another room.");
                                }
                            }



                            // This check comes after the cover step, so a unit with attacks
                            // disabled can still move to cover before its turn ends.
                            if (thisPlayer.AttackDisabled == true)
                            {
                                aiDebug("AI " + name + ": AttackingEnemy. Attack disabled. Passing turn");

                                thisPlayer.actionPoints = 0;
                                return;
                            }

                            // A 60% roll tries a skill. sum counts non-null skills in slots 0 to
                            // 2, and integer Random.Range excludes the max, so sum 2 picks slot 0
                            // or 1. With sum 0 it returns 0, whose null skill fails the check
                            // below.
                            if (Random.Range(0f, 1f) < 0.6f)
                            {
                                aiDebug("AI " + name + ": AttackingEnemy. Trying to use skill");

                                int sum = 0;
                                if (thisPlayer.playerSkills[0].skill != null)
                                {
                                    sum++;
                                }
                                if (thisPlayer.playerSkills[1].skill != null)
                                {
                                    sum++;
                                }
                                if (thisPlayer.playerSkills[2].skill != null)
                                {
                                    sum++;
                                }

                                int index = Random.Range(0, sum);


                                // Warrior_T1_1 is skipped while its Warrior_T1_1_Buff is on the
                                // unit, as is any skill still on cooldown.
                                bool warriorBuffActive = thisPlayer.playerSkills[index].skill != null &&
                                    thisPlayer.playerSkills[index].skill is Warrior_T1_1 &&
                                    thisPlayer.getBuffSkillByName("Warrior_T1_1_Buff") != null;

                                if (!warriorBuffActive &&
                                    thisPlayer.playerSkills[index].skill != null &&
                                    thisPlayer.playerSkills[index].cooldown == 0)
                                {

                                    ((ActiveSkill)thisPlayer.playerSkills[index].skill).Init();

                                    // Offensive and AOE skills are used on the target's tile and
                                    // queued as the action; a SelfBuff pick or a skipped skill
                                    // falls through to the regular attack.
                                    switch (thisPlayer.playerSkills[index].skill.skillType)
                                    {
                                        case Skill.SkillType.Offensive:
                                        {

                                            ((ActiveSkill) thisPlayer.playerSkills[index].skill).use(thisPlayer,
                                                MapManager.instance.IngameObjectToTile(target));

                                            aiDebug("AI " + name + ": AttackingEnemy. Using skill: " +
                                                    thisPlayer.playerSkills[index].skill.name);

                                            thisPlayer.actionsManager.AddAction(thisPlayer.playerSkills[index].skill);

                                            return;
                                            }

                                        case Skill.SkillType.AOEOffensive:
                                        {

                                            ((ActiveSkill) thisPlayer.playerSkills[index].skill).use(thisPlayer,
                                                MapManager.instance.IngameObjectToTile(target));

                                            aiDebug("AI " + name + ": AttackingEnemy. Using skill: " +
                                                    thisPlayer.playerSkills[index].skill.name);

                                            thisPlayer.actionsManager.AddAction(thisPlayer.playerSkills[index].skill);
                                            return;
                                            }

                                        case Skill.SkillType.SelfBuff:
                                            break;
                                    }
                                }
                            }

                            AttackInfo ATInfo;

                            // The hit is decided now: evasion works when the roll exceeds the
                            // chance, e.g. chance 0.6 and roll 0.72 miss. The weapon fills damage
                            // and crit into ATInfo, which are passed to Attack.
                            float chance = thisPlayer.CalculateResultAttackChance(target);
                            float rand = Random.Range(0f, 1f);
                            bool isEvasionWorks = false;

                            if (rand > chance)
                            {
                                isEvasionWorks = true;
                            }

                            ATInfo = new AttackInfo();
                            thisPlayer.playerInventory.currentWeapon.ResultDamage(ref ATInfo, thisPlayer, target);
                                
                            aiDebug("AI " + name + ": AttackingEnemy. Using a regular attack");
                            thisPlayer.actionsManager.AddAction(new Attack(thisPlayer,
                                MapManager.instance.IngameObjectToTile(target), isEvasionWorks, ATInfo.damage, ATInfo.crit));

                        }
						}
						break;

				case States.MovingToEnemy: 
					{

					if(target == null)
					{
                        aiDebug("AI " + name + ": MovingToEnemy -> disabled (target == null)");
                        thisPlayer.actionPoints = 0;

                        return;
                    }



                    // For an invisible target, queue a Move toward its tile with a callback that,
                    // if the target is still invisible, ends the turn and drops it from the target
                    // list.
                    if (target.invisibility == true)
                    {
                        aiDebug("AI " + name + ": MovingToEnemy. Moving to invis target");


                        if (thisPlayer.onTile.AllNeibhourImposible())
                        {
                            aiDebug("AI " + name + ": All neibhours are imposible!");
                            thisPlayer.actionPoints = 0;
                            return;
                        }

                        thisPlayer.actionsManager.AddAction(new Move(thisPlayer, MapManager.instance.FindClosestTileTowardsTile(target.onTile, false), () =>
                        {
                            Log.Write("AI target: " + thisPlayer.thisAI.target.invisibility);

                            if (thisPlayer.thisAI.target.invisibility)
                            {
                                thisPlayer.actionPoints = 0;

                                thisPlayer.thisAI.RemoveTarget(target as Player);
                                thisPlayer.thisAI.target = null;

                                thisPlayer.thisAI.aiDebug("AI " + name + ": MovingToEnemy. Target is still invisible - removing it");
                            }
                        }, true));

                        return;
                    }


                    aiDebug("doesPlayerSeen: " + TilePathFinder.doesPlayerSeenFromTile(thisPlayer.onTile, target.GetComponent<Player>(), thisPlayer.resultParams.attackRange));
                    aiDebug("CanAttackTarget: " + CanAttackTarget(target, hearRange, 180, lookingRange));
                    aiDebug("CanSeeTarget: " + thisPlayer.CanSeeTarget(target, hearRange, 180, lookingRange));
                    aiDebug("CanSeeTargetFromTile: " + thisPlayer.CanSeeTargetFromTile(thisPlayer.onTile, target, 180, lookingRange));

						// If the target is now attackable, only the state changes; the attack
						// itself is queued on the next call.
						if(CanAttackTarget(target, hearRange, 180, lookingRange))
						{
                            aiDebug("AI " + name + ": MovingToEnemy -> AttackingEnemy (CanAttackTarget())");

							currState = States.AttackingEnemy;

						}else
						{
                            if (thisPlayer.onTile.AllNeibhourImposible())
                            {
                                aiDebug("AI " + name + ": All neibhours are imposible!");
                                thisPlayer.actionPoints = 0;
                                return;
                            }

							MapManager.instance.removeTileHighlights ();
							
							// Highlights tiles within MovementRange before the searches below.
							MapManager.instance.highlightTilesAt (thisPlayer.onTile.indexList, thisPlayer.resultParams.MovementRange);


                            aiDebug("Try to find bestAttackTile by MapManager.instance.FindDefenceSpotToAttack()");

                            bool isSpotDefantive = false;

						    // First choice is a defensive spot within freeActionPoints;
						    // isSpotDefantive records that the chosen tile is cover, so
						    // alreadylookedForHidding gets set when moving there.
						    Tile bestAttackTile = MapManager.instance.FindDefenceSpotToAttack(target.GetComponent<Player>(), freeActionPoints);

						    if (bestAttackTile != null)
						    {
						        isSpotDefantive = true;
						    }

							// If no spot was found or cover was already sought, fall back to the
							// closest tile from which the target can be attacked.
							if (bestAttackTile == null || alreadylookedForHidding == true) {
								aiDebug ("Can't find bestAttackTile by MapManager.instance.FindDefenceSpotToAttack()");

								Tile reserveTile = MapManager.instance.FindClosestTileTowardsTileToAttack (target.onTile, 0);
								bestAttackTile = reserveTile;

								if (reserveTile == null) {
									aiDebug ("MapManager.instance.FindClosestTileTowardsTileToAttack = null");
								} else {
									aiDebug ("MapManager.instance.FindClosestTileTowardsTileToAttack = " + reserveTile.indexList);
								}

								List<Tile> rTilePath = null;

								if (reserveTile != null)
									rTilePath = MapManager.instance.getPath(thisPlayer, reserveTile);

								//Если есть резервная точка на карте и MindDefenceSpotToAttack > хода, и просто FindClosestTileTowardsTileToAttack в радиусе видимости
								if (reserveTile == null || (reserveTile != null && rTilePath != null && 
									rTilePath.Count > freeActionPoints && Vector3.SqrMagnitude(thisPlayer.transform.position - target.transform.position) < 10 * 10)) {

									// Reached when there is no reserve tile, or its path is longer
									// than freeActionPoints while the target is within 10 units
									// (squared distance under 100). Then a cover spot toward the
									// target is tried in the same room, otherwise the closest tile
									// toward it.
									Tile reserve = null;

									if(reserveTile != null)
									{
										reserve = reserveTile;
									}


									aiDebug ("No best attackTile or it is too far. Serach for defPos towrads target or just moving to target.");

									if (thisPlayer.room == target.GetComponent<Player> ().room) {
										aiDebug ("looking for def spot");

										bestAttackTile = MapManager.instance.FindDefenceSpotTileTowardsTarget (target.GetComponent<Player>());

	                                    if (bestAttackTile != null)
	                                    {
	                                        isSpotDefantive = true;
	                                    }

									} else {
										aiDebug ("just moving to target");

										bestAttackTile = MapManager.instance.FindClosestTileTowardsTile (target.onTile,false);
									}

									// Fallback chain: the reserve tile, then the closest tile
									// toward the target; if all are null an Idle action is queued.
									if(bestAttackTile == null)
									{
										bestAttackTile = reserve;
									}

									if(bestAttackTile == null)
									{
										bestAttackTile = MapManager.instance.FindClosestTileTowardsTile (target.onTile,false);
									}

									if (bestAttackTile == null) {
										Log.Write (name);
										Log.Error ("ALL bestTiles == null!!!!");
										
										thisPlayer.actionsManager.AddAction(new Idle (thisPlayer));

										return;
									}

                                    // This branch moves and then zeroes AP, so the approach ends
                                    // the turn.
                                    thisPlayer.actionsManager.AddAction(new Move(thisPlayer,bestAttackTile));

									if (isSpotDefantive)
										alreadylookedForHidding = true;
									
									thisPlayer.actionPoints = 0;
									return;
								}

								// The reserve tile was kept: standing on it yet unable to attack
								// is logged as an error and ends the turn.
								if(bestAttackTile == thisPlayer.onTile)
								{
									Log.Error ("Bot on attack Tile but cant attack! WTF??");
									thisPlayer.actionPoints = 0;
									return;
								}
							}

							// Tiles whose constraint flag is false or that are impassible are
							// rejected. The lookups are repeated only to log which fail, and
							// Debug.Break pauses the editor. The call returns without zeroing AP,
							// so the 2-second timer can later queue Idle.
							if (bestAttackTile == null || (bestAttackTile != null && (!bestAttackTile.constraint || bestAttackTile.impassible))) {
								Log.Write ("bestAttackTile is null!! || (!bestAttackTile.constraint || bestAttackTile.impassible)");

								if (MapManager.instance.FindDefenceSpotToAttack (target.GetComponent<Player>(), freeActionPoints) == null) {
									Log.Write ("MapManager.instance.FindDefenceSpotToAttack(target.GetComponent<Player>(), freeActionPoints) is null");
								}
								if (MapManager.instance.FindDefenceSpotTileTowardsTarget (target.GetComponent<Player>()) == null) {
									Log.Write ("MapManager.instance.FindDefenceSpotTileTowardsTarget(target.GetComponent<Player>()) is null");
								}
								if (MapManager.instance.FindClosestTileTowardsTarget (target.GetComponent<Player>()) == null) {
									Log.Write ("MapManager.instance.FindClosestTileTowardsTarget(target.GetComponent<Player>()) is null");
								}

								Debug.Break ();

								return;
							}

							aiDebug ("Moving to " + bestAttackTile.indexList);

                            // Normal case: move toward the chosen tile without zeroing AP, so a
                            // later call re-evaluates after the move.
                            thisPlayer.actionsManager.AddAction(new Move(thisPlayer, bestAttackTile));
						}
					}

					break;

				default: 	
					// Any other state ends the turn.
					Log.Write ("WRONG AI STATE"); 
						thisPlayer.actionPoints = 0; 
					break;
			}
		} else {
			timeWait = 0;
		}
	}

    protected override void Awake()
    {
        // Only defers to AIPlayer.Awake.
        base.Awake();
    }
}
