/*
 * Outcomes with explicit codes 0 to 9; None is the default.
 */
using UnityEngine;

public enum GK_TurnBasedMatchOutcome {
	None = 0,
	Quit = 1,
	Won = 2,
	Lost = 3,
	Tied = 4,
	TimeExpired = 5,
	First = 6,
	Second = 7,
	Third = 8,
	Fourth = 9
}
