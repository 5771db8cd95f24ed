/*
 * Participant statuses with explicit codes from Unknown 0 to Done 5.
 */
using UnityEngine;

public enum GK_TurnBasedParticipantStatus {
	Unknown = 0,
	Invited = 1,
	Declined = 2,
	Matching = 3,
	Active = 4,
	Done = 5
}
