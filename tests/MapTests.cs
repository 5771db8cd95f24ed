using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// A level's map as MapManager.InitOnLevel reads it: tiles under MapGrid, column by column, each
/// naming its neighbours by index. Units stand on tiles and hold them, as the game places them.
public class MapTests : GameTest
{
	MapManager mapManager;
	Tile[,] tiles;

	public MapTests()
	{
		// Statics the battle reads that outlive Engine.Reset: the context's network model and the
		// turn list.
		if (NetworkingDataCacheModel.instance == null)
		{
			new NetworkingDataCacheModel();
		}
		NetworkingDataCacheModel.instance.isNetworking = false;
		TurnManager.instance.Init();
	}

	/// Builds a columns x rows grid of unit tiles at (x, 0, y), with the camera TileCursor needs,
	/// and runs the level's map set-up.
	void BuildMap(int columns, int rows)
	{
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		GameObject grid = new GameObject("MapGrid");
		tiles = new Tile[columns, rows];
		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				Tile tile = new GameObject("Tile").AddComponent<Tile>();
				tile.transform.SetParent(grid.transform);
				tile.transform.position = new Vector3(x, 0, y);
				tile.indexList = tile.gridPosition = new Vector2(x, y);
				if (y + 1 < rows) tile.neighborUp = new Vector2(x, y + 1);
				if (y > 0) tile.neighborDown = new Vector2(x, y - 1);
				if (x > 0) tile.neighborLeft = new Vector2(x - 1, y);
				if (x + 1 < columns) tile.neighborRight = new Vector2(x + 1, y);
				tiles[x, y] = tile;
			}
		}
		mapManager = new MapManager();
		mapManager.InitOnLevel();
	}

	/// A unit with its actions manager, standing on tile and holding it.
	T Unit<T>(string tag, Tile tile, int actionPoints = 0) where T : Player
	{
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.transform.position = tile.transform.position;
		go.AddComponent<ActionsManager>();
		T unit = go.AddComponent<T>();
		unit.resultParams.HP = 10;
		unit.resultParams.MovementRangeModifier = 1;
		unit.actionPoints = actionPoints;
		unit.RecalculateMoveRange();
		unit.onTile = tile;
		unit.TakeOverTiles();
		return unit;
	}

	[Fact]
	public void MoveGoesAroundATileHeldByAnEnemyAndCostsThePathLength()
	{
		// y=1  .  .  .
		// y=0  H  E  G     H hero, E enemy holding its tile, G goal
		BuildMap(3, 2);
		UserPlayer hero = Unit<UserPlayer>("Player", tiles[0, 0], 4);
		Unit<Player>("Enemy", tiles[1, 0]);

		mapManager.highlightTilesAt(hero.onTile.indexList, hero.resultParams.MovementRange);
		hero.actionsManager.AddAction(new Move(hero, tiles[2, 0]));

		Assert.Equal(new[] { tiles[0, 1], tiles[1, 1], tiles[2, 1], tiles[2, 0] }, mapManager.highlitedTiles);
		Assert.True(mapManager.highlitedTiles.All(t => t.constraint));
		Assert.Equal(new[] { tiles[0, 1], tiles[1, 1], tiles[2, 1], tiles[2, 0] }, TilePathFinder.FindPath(hero.onTile, tiles[2, 0]));
		Move move = Assert.IsType<Move>(Assert.Single(hero.actionsManager.actionsBuffer));
		Assert.Equal(4, move.actionPoints);
		Assert.Equal(0, hero.actionPoints);
		Assert.Equal(0, hero.resultParams.MovementRange);
	}

	[Fact]
	public void HighlightHoldsOnlyFreeTilesWithinRangeSteps()
	{
		// y=2  .  .  .
		// y=1  .  #  .     # impassible (an object, a closed door)
		// y=0  O  .  .     O origin
		BuildMap(3, 3);
		tiles[1, 1].impassible = true;

		List<Tile> highlight = TileHighlight.FindHighlight(tiles[0, 0], 2);

		Assert.Equal(new HashSet<Tile> { tiles[0, 1], tiles[1, 0] }, new HashSet<Tile>(highlight.Take(2)));
		Assert.Equal(new HashSet<Tile> { tiles[0, 1], tiles[1, 0], tiles[0, 2], tiles[2, 0] }, new HashSet<Tile>(highlight));
	}

	[Fact]
	public void MoveToATileOutOfReachCostsNothingAndAClosedWayEndsTheTurn()
	{
		// y=0  H  .  .  .   hero with 2 points in a corridor
		BuildMap(4, 1);
		UserPlayer hero = Unit<UserPlayer>("Player", tiles[0, 0], 2);
		mapManager.highlightTilesAt(hero.onTile.indexList, hero.resultParams.MovementRange);

		// Beyond the highlighted range: no path, no cost.
		hero.actionsManager.AddAction(new Move(hero, tiles[3, 0]));
		Assert.Equal(0, hero.actionsManager.actionsBuffer[0].actionPoints);
		Assert.Equal(2, hero.actionPoints);

		// Highlighted, but an enemy has stepped into the corridor since: no path at all.
		Unit<Player>("Enemy", tiles[1, 0]);
		Assert.Null(TilePathFinder.FindPath(hero.onTile, tiles[2, 0]));
		hero.actionsManager.AddAction(new Move(hero, tiles[2, 0]));
		Assert.Equal(0, hero.actionsManager.actionsBuffer[1].actionPoints);
		Assert.Equal(0, hero.actionPoints);
	}

	[Fact]
	public void AttackPathEndsOnTheNearestTileWithinRangeOfAVisibleTarget()
	{
		// y=0  A  .  .  .  T   attacker, target 4 units away
		BuildMap(5, 1);
		Player attacker = Unit<Player>("Enemy", tiles[0, 0]);
		UserPlayer target = Unit<UserPlayer>("Player", tiles[4, 0]);
		target.HitPosition = new GameObject("Hit").transform;
		target.HitPosition.SetParent(target.transform);
		target.HitPosition.localPosition = new Vector3(0, 1.5f, 0);
		TurnManager.instance.AddPlayer(attacker);

		Assert.Equal(new[] { tiles[1, 0], tiles[2, 0] }, TilePathFinder.FindBestAttackPath(target, 2));
		Assert.False(TilePathFinder.doesPlayerSeenFromTile(tiles[1, 0], target, 2));

		target.invisibility = true;
		Assert.Null(TilePathFinder.FindBestAttackPath(target, 2));
	}
}
