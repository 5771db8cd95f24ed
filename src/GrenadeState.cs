using UnityEngine;

/// <summary>
/// Grenade state.
/// </summary>
public enum GrenadeState
{
	/// <summary>
	/// None is 0, the value of any unset field.
	/// </summary>
	None,
	Begin,
	End
}
