/*
 * Invite responses numbered in order from Accepted 0 through NoAnswer 5.
 */
using UnityEngine;

public enum GK_InviteRecipientResponse {
	Accepted = 0,
	Declined,
	Failed,
	Incompatible,
	UnableToConnect,
	NoAnswer
}
