/*
 * Achievement identifiers numbered 0 to 25, from achive_empty through achive_end, with
 * achive_empty as the default value.
 */
using UnityEngine;
///<summary>
/// Achive enum
///</summary>
public enum Achive
{
	achive_empty,
	first_mission_pass,
	buyer,
	buyer2,
	buyer3,
	getIrridium,
	getIrridium2,
	getIrridium3,
	dead25,
	survival,
	makeByMySelf,
	humanoid_killer,
	drone_killer,
	researcher,
	boxer,
	bossKilledMelee,
	enchant,
	evade,
	player1,
	player2,
	player3,
	crit,
	banker,
	dontkill,
	dontMiss,
	achive_end	
}
