using UnityEngine;

/// <summary>
/// Grenade type.
/// </summary>
public enum GrenadeType
{
	/// <summary>
	/// Assault is 0, so an unset type is Assault; there is no None.
	/// </summary>
	Assault,
	Stunning,
	AssaultStunning,
	Smoke
}
