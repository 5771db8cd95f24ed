using UnityEngine;

/// <summary>
/// Class UI state.
/// </summary>
public enum ClassUIState
{
	/// <summary>
	/// Class1 is 0 and is what an unset field holds.
	/// </summary>
	Class1,
	Class2,
	Class3
}
