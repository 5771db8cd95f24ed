using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// A battle on a level built in code, as its scene would hold it (level scenes are not written: the test registers it
/// under the mission's scene name), started as a player starts one: a saved hero in the city, the missions screen, the
/// inventory's "To battle" (E_LoadLevel). Only scene objects are built here; the hero, the enemy and their weapons come
/// from the game's declared prefabs. The level (6 x 3 tiles):
///   y=2  .  .  .  .  .  .
///   y=1  S  .  c  E  .  .     S the start point, c a crate (half cover, its tile blocked), E the enemy
///   y=0  .  .  .  .  .  .
/// The enemy waits, as EnemyData, for the hero to enter the zone around the start; killing him is the objective
/// (KillEnemyEvent, WinCondition_Dialog).
public abstract class BattleTest : CityTest
{
	protected const string EnemyName = "Raider";
	protected Tile[,] tiles;
	/// When set before StartBattle, an ally the level spawns beside the hero at (0,2), as a rebel point with HelperData.
	protected CharacterBuildModel ally;

	protected UserPlayer Hero { get { return TurnManager.instance.GetMainPlayer().GetComponent<UserPlayer>(); } }
	protected Player Enemy { get { return GameObject.Find(EnemyName).GetComponent<Player>(); } }

	/// Saves a sniper of level 3 with a pistol, a sniper rifle, a medkit and a grenade, starts the game to the city, and
	/// goes to battle as a player does: missions, the chapter's second mission, the inventory's "To battle" (E_LoadLevel).
	protected void StartBattle(int hp = 100, int maxHP = 100, int mission = 2)
	{
		User user = new User();
		CharacterBuildModel hero = new CharacterBuildModel
		{
			characterName = "Rhea", lvl = 3, maxLvlToPlay = 3, className = ClasesStateEnum.Sniper, MaxHP = maxHP, HP = hp,
			weaponName_1 = "pistol_phys_01", weaponName_2 = "sniper_energo_02", armorName = "",
			skill1 = Skills.Sniper_T1, skill2 = Skills.Sniper_T2, skill3 = Skills.Sniper_T3,
		};
		hero.activeItems.AddRange(new[] { "Aid", "GrenadeAssaultActiveItem" });
		user.characters.Add(hero);
		CharacterInventoryModel inventory = new CharacterInventoryModel();
		foreach (string weapon in new[] { "pistol_phys_01", "sniper_energo_02" })
			inventory.AddItem(new CharacterItemModel { systemName = weapon });
		foreach (string item in new[] { "AidItem", "assault_grenade" })
			inventory.AddItem(new CharacterItemModel { systemName = item, item_type = CharacterItemModel.ItemType.activeItem });
		user.inventory.Add(inventory);
		user.dailyRewardKey = UpdateDailyRewards.GetKeyPlayerPrefsDateNow;
		SaveLoadDelete._user = user;
		SaveLoadDelete.Save(user.name);
		// Saved just now: no HP has come back since.
		SaveLoadDelete.LastSavedDate = System.DateTime.UtcNow;
		SaveLoadDelete._user = new User();
		PlayerPrefs.SetInt("TutorialPlayGame", 1);
		PlayerPrefs.Save();
		Start(null);
		Assert.Equal("Rhea", TextAt("UICityScreen/characterName"));

		// The battle's rolls (hits, damage, the raider's action points) come out the same each run.
		Random.InitState(1);
		Engine.RegisterScene("Chapter1Level" + mission, 3, BuildLevel);
		Click("UICityScreen/missions");
		Click("UISelectMission/Scrollpanel/content/ChapterComponent(Clone)/missions" + (mission - 1));
		Click("UIInventory/select");
		Assert.True(Engine.RunUntil(() => TurnManager.instance.GetMainPlayer() != null && TurnManager.instance.GetCurrPlayer() == Hero
			&& GameObject.Find(EnemyName) != null, 20f), "the hero's first turn");
	}

	void BuildLevel()
	{
		Transform grid = new GameObject("MapGrid").transform;
		tiles = new Tile[6, 3];
		for (int x = 0; x < 6; x++)
		{
			for (int y = 0; y < 3; y++)
			{
				GameObject go = Box("Tile", new Vector3(x, 0, y), new Vector3(1, 0.1f, 1));
				go.layer = 10;
				go.AddComponent<MeshRenderer>();
				go.transform.SetParent(grid);
				Tile tile = go.AddComponent<Tile>();
				tile.indexList = tile.gridPosition = new Vector2(x, y);
				if (y + 1 < 3) tile.neighborUp = new Vector2(x, y + 1);
				if (y > 0) tile.neighborDown = new Vector2(x, y - 1);
				if (x > 0) tile.neighborLeft = new Vector2(x - 1, y);
				if (x + 1 < 6) tile.neighborRight = new Vector2(x + 1, y);
				tiles[x, y] = tile;
			}
		}

		GameObject start = new GameObject("PlayerStart");
		start.tag = "info_player_point";
		start.transform.position = tiles[0, 1].transform.position;
		start.transform.rotation = Quaternion.Euler(0, 90, 0);
		start.AddComponent<PlayerPosition>();
		if (ally != null)
		{
			GameObject rebel = new GameObject("AllyStart");
			rebel.tag = "info_player_point";
			rebel.transform.position = tiles[0, 2].transform.position;
			rebel.AddComponent<PlayerPosition>().InfoPlayer = PlayerPosition.info_player.info_player_rebel;
			HelperData helper = rebel.AddComponent<HelperData>();
			helper.helperBuildModel = ally;
			helper.HelperParams = new ParamsStruct();
		}

		Box("Props", new Vector3(2, 0.5f, 1), Vector3.one).name = "Crate";
		tiles[2, 1].impassible = true;

		// The enemy waits, as EnemyData, for the hero to step into the zone around the start point (a trigger on the
		// Ignore Raycast layer, so sight passes through it).
		GameObject zone = Box("Untagged", tiles[0, 1].transform.position, new Vector3(3, 3, 3));
		zone.name = "StartZone";
		zone.layer = 2;
		zone.GetComponent<BoxCollider>().isTrigger = true;
		zone.AddComponent<ColliderAreaEvent>();
		EnemyData enemy = zone.AddComponent<EnemyData>();
		enemy.prefabName = "CH_man_enemy_01";
		enemy.enemyName = EnemyName;
		enemy.indexPosition = new Vector2(3, 1);
		enemy.rotation = new Vector3(0, 270, 0);
		enemy.weaponName = "pistol_phys_01";
		zone.AddComponent<DialogSpawnEnemies>();

		GameObject objective = new GameObject("Objective");
		objective.AddComponent<KillEnemyEvent>().EnemiesToKill = new List<string> { EnemyName };
		objective.AddComponent<WinCondition_Dialog>();

		GameObject manager = Engine.SceneObject("GameManager");
		manager.AddComponent<GameManager>();
		manager.AddComponent<SkillsManager>();
		new GameObject("LevelLogic").AddComponent<LevelParams>();
		new GameObject("ControlBlocker").AddComponent<ControlBlocker>();

		GameObject rig = Engine.SceneObject("CameraRig");
		GameObject camera = Engine.SceneObject("Main Camera", rig.transform);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		rig.AddComponent<CameraController>();

		new GameObject("UIMain Camera").AddComponent<Camera>();
		GameObject canvas = Engine.SceneObject("MainCanvas");
		canvas.AddComponent<Canvas>();
		MenuView menu = Engine.SceneObject("Menu", canvas.transform).AddComponent<MenuView>();
		ActivePanelController flower = menu.FlowerPanel.AddComponent<ActivePanelController>();
		flower.Midbutton.AddComponent<Lep>();
		flower.sideButtonPrefab.AddComponent<Lep>();
		menu.UserBar.AddComponent<UserPlayerHPBar>();
		menu.HelperBar.AddComponent<UserPlayerHPBar>()._userOrHelper = UserPlayerHPBar.UserorHelper.HELPER;
	}

	/// A tap on the tile, as the camera's input handler passes it on: the flower panel opens for it.
	protected void Tap(Tile tile)
	{
		tile.Down(true, true);
		Engine.Run(0.5f);
	}

	/// A click on a button of the flower panel that the game made for this tap (a skill's or an item's).
	protected static void Click(GameObject button)
	{
		Assert.True(button.activeInHierarchy, button.name + " is shown");
		Assert.Single(button.GetComponents<Button>()).onClick.Invoke();
		Engine.Frame();
	}

	/// The flower panel's button of the hero's active item (its icon is the item's).
	protected static GameObject ItemButton(string itemName)
	{
		return ActivePanelController.instance.LerpsGroup.GetComponentsInChildren<Lep>().Select(l => l.gameObject)
			.Single(b => b.transform.Find("Icon").GetComponent<Image>().sprite.name == itemName);
	}

	/// Runs the game until the hero's queued actions are done.
	protected void RunActions()
	{
		Assert.True(Engine.RunUntil(() => !Hero.actionsManager.executingCommand && Hero.actionsManager.actionsBuffer.Count == 0, 30f), "the hero's actions end");
	}

	/// Ends the hero's turn with the flower panel's skip button and runs the game until his next turn, or the battle's end.
	protected void Skip()
	{
		Tap(Hero.onTile);
		Click("MainCanvas/Menu/FlowerPanel/Cap");
		Assert.True(Engine.RunUntil(() => GameManager.instance.loose || TurnManager.instance.GetCurrPlayer() != Hero, 5f), "the turn passes");
		Assert.True(Engine.RunUntil(() => GameManager.instance.loose || TurnManager.instance.GetCurrPlayer() == Hero, 60f), "the hero's next turn");
	}
}
