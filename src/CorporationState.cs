using UnityEngine;

/// <summary>
/// Corporation state.
/// </summary>
public enum CorporationState
{
	/// <summary>
	/// Corp1 is 0, so an unset field holds Corp1.
	/// </summary>
	Corp1,
	Corp2,
	Corp3,
	Corp4
}
