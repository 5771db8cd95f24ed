/*
 * Match statuses: Unknown 0, Open 1, Ended 2, Matching 3.
 */
using UnityEngine;

public enum GK_TurnBasedMatchStatus {
	Unknown,    
	Open,
	Ended,
	Matching
}
