/// <summary>
/// What stands on a clicked tile; it decides which actions the flower menu offers.
/// </summary>
public enum TileHold
{
	None,
	Player,
	Enemy,
	Tile,
	Dialog
}
