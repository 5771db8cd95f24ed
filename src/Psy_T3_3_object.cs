/*
 * Mine placed by Psy_T3_3 that watches for enemies around itself and goes off on them. Awake reads
 * the trigger radius and starts one looping coroutine. Each pass scans all players, and if enemies
 * are in range it plays the blast, waits and debuffs each one found. On the following pass it
 * removes itself from its owner's mine list and destroys itself. The skill sets skillOwner and
 * targetTag right after spawning the mine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


	public class Psy_T3_3_object : MonoBehaviour
	{
		public String targetTag = String.Empty;
		public Player skillOwner;
		Single distance;
		Boolean mineTriggered;

		void Awake()
		{
			mineTriggered = false;
			distance = BalanceManager.Instance.GetF("MediumMaster.Skill.T3.radius", 3f);
			StartCoroutine(debuffMaker());
		}

        IEnumerator debuffMaker()
		{
			while (true)
			{
				if (mineTriggered)
				{
                    if (skillOwner != null)
                        skillOwner.playerInventory.listInstanceMine.Remove(this.gameObject);
					Destroy(this.gameObject);
					yield break;
				}

				var enemiesToHit = new List<Player>();
				var placesToHit = new List<Vector3>();
				// Iterates over a copy, so the players list can change while the loop runs.
				foreach (var item in TurnManager.instance.GetPlayersList().ToArray())
				{
					if (item == null)
					{
						Log.Write("PLAYR NULL. Check how it can be!", new string[] { "size=10", "color=red" });
						continue;
					}
					// Range compares the rounded squared distance with the squared radius: with
					// radius 3, an enemy 3.05 away gives 9.3025, which rounds to 9 and still
					// counts. Targets that already hold this debuff are skipped.
					if (item.tag == targetTag && Mathf.Round(Vector3.SqrMagnitude(transform.position - item.transform.position)) <= distance * distance && item.getDebuffSkillByName("Psy_T3_3_Debuff") == null)
					{
						mineTriggered = true;

						if (mineTriggered)
						{
							// One explosion effect is spawned for each enemy found, 3 units above
							// the mine.
							var expl = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().MineExplosion, transform.position + Vector3.up * 3f, Quaternion.identity) as GameObject;
							SFXManager.PlaySFX("ActiveSkill_Psy_T3_3", expl.transform);
							UnityEngine.Object.Destroy(expl, 4f);
						}
						enemiesToHit.Add(item);
						placesToHit.Add(item.transform.position);
					}
				}

				// Delay between the blast and the hits; when nobody is in range it also spaces out
				// the scans.
				yield return new WaitForSeconds(1.2f);

				for (var i = 0; i < enemiesToHit.Count; i++)
				{
					var item = enemiesToHit[i];
					var hitFx = UnityEngine.Object.Instantiate(GameManager.instance.GetComponent<SkillsManager>().MineExplosionHit, placesToHit[i], Quaternion.identity) as GameObject;
					UnityEngine.Object.Destroy(hitFx, 3f);
					if (item != null)
					{
						item.debuffs.Add(new Psy_T3_3_Debuff(item.gameObject, skillOwner));
						// If the hit enemy is taking its turn, its pending actions end and its
						// action points are cleared at once.
						if (TurnManager.instance.GetCurrPlayer() == item)
						{
							item.actionsManager.AllEarlyCompletion(true);
							item.actionPoints = 0;
                        }
					}	
				}
			}

		}

	}
