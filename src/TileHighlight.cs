using System.Collections.Generic;

/// <summary>
/// Finds the tiles a unit can reach from a tile, one step per neighbour, never stepping on an
/// impassible tile (a unit, a closed door or an object stands there).
/// </summary>
public class TileHighlight
{
	/// <summary>
	/// Every tile within distance steps of originTile, nearest first; originTile itself is not in
	/// the list.
	/// </summary>
	public static List<Tile> FindHighlight(Tile originTile, int distance)
	{
		List<Tile> result = new List<Tile>();
		HashSet<Tile> visited = new HashSet<Tile>() { originTile };
		List<Tile> frontier = new List<Tile>() { originTile };

		for (int step = 0; step < distance && frontier.Count > 0; step++)
		{
			List<Tile> next = new List<Tile>();
			foreach (Tile tile in frontier)
			{
				foreach (Tile neighbor in tile.neighbors)
				{
					if (!neighbor.impassible && visited.Add(neighbor))
					{
						next.Add(neighbor);
					}
				}
			}
			result.AddRange(next);
			frontier = next;
		}

		return result;
	}
}
