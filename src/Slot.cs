/// <summary>
/// Equipment slot an item goes to.
/// </summary>
public enum Slot
{
	None,
	Weapon
}
