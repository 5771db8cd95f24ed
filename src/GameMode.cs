using UnityEngine;

/// <summary>
/// Game mode.
/// </summary>
public enum GameMode {
	/// <summary>
	/// None is 0, so an unset mode is None, not Story.
	/// </summary>
	None,
	Story,
	PVE,
	PVP
}
