using UnityEngine;

/// <summary>
/// Repeat mode
/// </summary>
public enum  MP_MusicRepeatMode {
	/// <summary>
	/// Default (0) is a separate member from None (1); keep them distinct.
	/// </summary>
	Default,
	None,
	One,
	All
}
