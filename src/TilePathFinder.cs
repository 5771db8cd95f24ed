using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shortest tile paths, by breadth-first search over Tile.neighbors. A path leaves out the tile it
/// starts from and ends on the goal, so its length is the number of steps, the action points a
/// Move costs. Impassible tiles (units, closed doors, objects) are never stepped on. Every search
/// returns null when no tile qualifies.
/// </summary>
public class TilePathFinder
{
	public static List<Tile> FindPath(Tile originTile, Tile destinationTile)
	{
		return Search(originTile, tile => tile == destinationTile);
	}

	/// <summary>
	/// Path of the current unit to the nearest tile from which target is seen within range.
	/// </summary>
	public static List<Tile> FindBestAttackPath(Player target, int range)
	{
		Player currPlayer = TurnManager.instance.GetCurrPlayer();
		return Search(currPlayer.onTile, tile => doesPlayerSeenFromTile(tile, target, range));
	}

	/// <summary>
	/// Path of the current unit to the nearest tile within range of targetTile.
	/// </summary>
	public static List<Tile> FindBestAttackPathToTile(Tile targetTile, int range)
	{
		Player currPlayer = TurnManager.instance.GetCurrPlayer();
		return Search(currPlayer.onTile, tile => Vector3.Distance(tile.transform.position, targetTile.transform.position) <= range);
	}

	/// <summary>
	/// True when target is visible, at most range units from fromTile, and nothing but the target
	/// itself lies on the line from fromTile, at the height of the target's hit point, to that
	/// point.
	/// </summary>
	public static bool doesPlayerSeenFromTile(Tile fromTile, Player target, int range)
	{
		if (target.invisibility)
			return false;

		if (Vector3.Distance(fromTile.transform.position, target.transform.position) > range)
			return false;

		Vector3 lookFrom = fromTile.transform.position + (target.HitPosition.position - target.transform.position);
		RaycastHit hit;
		if (Physics.Linecast(lookFrom, target.HitPosition.position, out hit))
		{
			return hit.transform.GetComponent<IngameObject>() == target;
		}
		return true;
	}

	/// <summary>
	/// Breadth-first from originTile; the first tile other than originTile that isGoal accepts is
	/// the nearest one, and the path to it is read back through the tile each was reached from.
	/// </summary>
	private static List<Tile> Search(Tile originTile, System.Predicate<Tile> isGoal)
	{
		Dictionary<Tile, Tile> cameFrom = new Dictionary<Tile, Tile>();
		Queue<Tile> open = new Queue<Tile>();
		cameFrom[originTile] = null;
		open.Enqueue(originTile);

		while (open.Count > 0)
		{
			Tile current = open.Dequeue();
			if (current != originTile && isGoal(current))
			{
				List<Tile> path = new List<Tile>();
				for (Tile tile = current; tile != originTile; tile = cameFrom[tile])
				{
					path.Add(tile);
				}
				path.Reverse();
				return path;
			}

			foreach (Tile neighbor in current.neighbors)
			{
				if (!neighbor.impassible && !cameFrom.ContainsKey(neighbor))
				{
					cameFrom[neighbor] = current;
					open.Enqueue(neighbor);
				}
			}
		}

		return null;
	}
}
