/// <summary>
/// Sound keys of the active items; the name is the key passed to SFXManager.PlaySFX.
/// </summary>
public enum SFXType
{
	ActiveItem_Hologram,
	ActiveItem_Stimulator,
	ActiveItem_Teleporter
}
