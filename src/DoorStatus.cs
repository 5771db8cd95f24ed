using UnityEngine;

/// <summary>
/// Door status.
/// </summary>
public enum DoorStatus
{
	/// <summary>
	/// broken is 0, so an unset status reads as broken, not closed.
	/// </summary>
	broken,
	closed,
	opened
}
