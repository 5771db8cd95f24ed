/*
 * Match kinds: TurnBased is 0 and the default, RealTime is 1.
 */
using UnityEngine;

public enum GK_MatchType {
	TurnBased,
	RealTime
}
