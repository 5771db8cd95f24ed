using UnityEngine;

/// <summary>
/// Gender state.
/// </summary>
public enum GenderState
{
	/// <summary>
	/// Man is 0, so an unset field holds Man.
	/// </summary>
	Man,
	Woman
}
