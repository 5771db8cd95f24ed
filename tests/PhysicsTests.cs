using UnityEngine;
using Xunit;

/// What the battle asks of physics, on a level's ground as the game's queries see it: tiles with a flat collider on
/// layer 10 (the layer MapManager.Vector3ToTile casts for), units with a capsule, props and walls with a box.
public class PhysicsTests : GameTest
{
	Tile[,] tiles;

	/// columns x rows tiles at (x, 0, y) under MapGrid.
	void BuildMap(int columns, int rows)
	{
		new MapManager();
		Transform grid = new GameObject("MapGrid").transform;
		tiles = new Tile[columns, rows];
		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				GameObject tile = Box("Tile", new Vector3(x, 0, y), new Vector3(1, 0.1f, 1));
				tile.layer = 10;
				tile.transform.SetParent(grid);
				tiles[x, y] = tile.AddComponent<Tile>();
			}
		}
	}

	/// A unit with a man-high capsule, its eyes and hit point 1.5 above its feet.
	static T Unit<T>(string tag, Vector3 position) where T : Player
	{
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.transform.position = position;
		go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		go.AddComponent<ActionsManager>();
		go.AddComponent<Animator>();
		go.AddComponent<NavMeshAgent>();
		T unit = go.AddComponent<T>();
		unit.LookFromPosition = unit.HitPosition = new GameObject("Eyes").transform;
		unit.HitPosition.SetParent(go.transform);
		unit.HitPosition.localPosition = new Vector3(0, 1.5f, 0);
		unit.resultParams.visionRange = 10;
		unit.onTile = MapManager.instance.Vector3ToTile(position);
		return unit;
	}

	[Fact]
	public void AUnitStandsOnTheNearestTileAndSeesATargetTillAWallStandsBetween()
	{
		// y=1  H  .  |  .  E     H hero, E enemy, | a wall put up later
		// y=0  .  .  .  .  .
		BuildMap(5, 2);
		UserPlayer hero = Unit<UserPlayer>("Player", new Vector3(0.2f, 0, 1.1f));
		Player enemy = Unit<Player>("Enemy", tiles[4, 1].transform.position);

		Assert.Same(tiles[0, 1], hero.onTile);
		Assert.Same(tiles[4, 1], enemy.onTile);
		tiles[0, 1].impassible = true;
		Assert.Same(tiles[0, 1], MapManager.instance.Vector3ToTile(new Vector3(0.3f, 0, 1)));
		Assert.Same(tiles[1, 1], MapManager.instance.Vector3ToTile(new Vector3(0.3f, 0, 1), false));

		Assert.True(hero.CanSeeTargetFromTile(hero.onTile, enemy));
		Assert.True(TilePathFinder.doesPlayerSeenFromTile(tiles[1, 1], enemy, 3));
		Box("Untagged", new Vector3(2, 1, 1), new Vector3(0.2f, 2, 1));
		Assert.False(hero.CanSeeTargetFromTile(hero.onTile, enemy));
		Assert.False(enemy.CanSeeTargetFromTile(enemy.onTile, hero));
		Assert.False(TilePathFinder.doesPlayerSeenFromTile(tiles[1, 1], enemy, 3));
	}

	[Fact]
	public void CoverIsFullBehindATallPropHalfBehindALowOneAndNoneBehindAnUntaggedWall()
	{
		// y=2  .  #  .     # untagged wall
		// y=1  W  H  c     W tall prop, c low crate, H hero
		// y=0  .  .  .
		BuildMap(3, 3);
		UserPlayer hero = Unit<UserPlayer>("Player", tiles[1, 1].transform.position);
		Box("Props", new Vector3(0, 1, 1), new Vector3(1, 2, 1));
		Box("DestroyableObject", new Vector3(2, 0.5f, 1), new Vector3(1, 1, 1));
		Box("Untagged", new Vector3(1, 1, 2), new Vector3(1, 2, 1));

		Assert.Equal(Shield.full_shield_def, Shield.GetEvasion(hero.transform, tiles[0, 1].transform));
		Assert.Equal(Shield.half_shield_def, Shield.GetEvasion(hero.transform, tiles[2, 1].transform));
		Assert.Equal(0f, Shield.GetEvasion(hero.transform, tiles[1, 2].transform));
		Assert.Equal(0f, Shield.GetEvasion(hero.transform, tiles[1, 0].transform));
	}

	[Fact]
	public void AWinZoneWinsWhenTheMainPlayerWalksInAndNotForAnotherUnit()
	{
		// y=0  H  E  Z     H hero (the main player), E enemy, Z the win zone
		BuildMap(3, 1);
		TurnManager.instance.Init();
		new GameObject("GameManager").AddComponent<GameManager>();
		GameObject zone = new GameObject("Zone");
		zone.transform.position = tiles[2, 0].transform.position;
		BoxCollider trigger = zone.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(1, 3, 1);
		zone.AddComponent<WinCondition_EnterZone>();
		UserPlayer hero = Unit<UserPlayer>("Player", tiles[0, 0].transform.position);
		Player enemy = Unit<Player>("Enemy", tiles[1, 0].transform.position);
		TurnManager.instance.SetMainPlayer(hero.gameObject);
		Engine.Frame();

		enemy.transform.position = zone.transform.position;
		Engine.Frame();
		Assert.False(GameManager.instance.wined);

		hero.transform.position = zone.transform.position + new Vector3(-0.4f, 0, 0);
		Engine.Frame();
		Assert.True(GameManager.instance.wined);
	}
}
