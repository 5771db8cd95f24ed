/// <summary>
/// How a tile is drawn; Tile.SetView switches on it.
/// </summary>
public enum TileView
{
	Default,
	Down,
	Enter,
	Range
}
