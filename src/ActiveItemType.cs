using UnityEngine;

/// <summary>
/// Active item type enum
/// </summary>
public enum ActiveItemType
{
	Aid,
	Shield,
	Booster,
	Teleport,
	Hologram,
	HologramTeleport,
	HologramTeleportUse,
	PremiumAid,
	ShieldPremium,
	/// <summary>
	/// None is last, value 9, so default(ActiveItemType) is Aid, not None.
	/// </summary>
	None
}
