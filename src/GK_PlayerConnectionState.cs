/*
 * Connection states; Unknown is 0, so it is the default value.
 */
using UnityEngine;

public enum GK_PlayerConnectionState {
	Unknown,    
	Connected,
	Disconnected
}
