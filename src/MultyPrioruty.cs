using UnityEngine;

/// <summary>
/// Multy prioruty enum
/// </summary>
public enum MultyPrioruty
{
	/// <summary>
	/// NONE is 0, the value of any unset field.
	/// </summary>
	NONE,
	SCALE,
	ROTATE
}
