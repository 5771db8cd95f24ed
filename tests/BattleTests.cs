/*
 * Each test plays a battle started by BattleTest's StartBattle. StartBattle saves a hero, goes
 * from the city screen to the mission, and waits for the hero's first turn. The test then taps
 * tiles, clicks flower-panel buttons and runs the engine until the actions finish. Finally it
 * checks tiles, action points, HP, the reloaded save, or which screen is shown. The shared fields
 * tiles and ally come from BattleTest, and ally is read only while the mission scene is built, so
 * it must be set before StartBattle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : BattleTest
{
	[Fact]
	public void HeroStandsOnHisTileWithTheActionPointsBalanceGives()
	{
		StartBattle();
		Assert.Same(tiles[0, 1], Hero.onTile);
		// The start point stands on tiles[0, 1], and the hero's tile marks itself as occupied.
		Assert.True(tiles[0, 1].character);
		// Balance's Default.Character.actionPointsMax, shown on the hero's bar.
		Assert.Equal(10, Hero.actionPoints);
		Assert.Equal("10", TextAt("MainCanvas/Menu/UserBar/actionPointText"));
	}

	[Fact]
	public void HelperBarShowsTheAllyNotTheEnemyThatCameAfterHim()
	{
		// This ally reaches the level because BuildLevel turns a non-null ally into a rebel start
		// point at (0,2).
		ally = new CharacterBuildModel { name = "Ally", className = ClasesStateEnum.Stormtrooper, weaponName_1 = "pistol_phys_01", weaponName_2 = "", armorName = "" };
		StartBattle();
		Player helper = GameObject.Find("Ally").GetComponent<Player>();
		// The level's players in turn order: the hero, the ally, then the raider who came when the hero entered the zone.
		Assert.Equal(new[] { Hero, helper, Enemy }, TurnManager.instance.GetPlayersList());
		// The expected text uses the ally's own HP and MaxHP, so a bar that had picked up the
		// raider would show different figures.
		Assert.Equal(helper.resultParams.HP + "/" + helper.resultParams.MaxHP, TextAt("MainCanvas/Menu/HelperBar/HP"));
	}

	[Fact]
	public void MoveGoesAroundTheCrateAndCostsItsPath()
	{
		StartBattle();
		int points = Hero.actionPoints;
		Tap(tiles[4, 1]);
		// The crate blocks (2,1), so the straight four-step line is closed. Going round it through
		// row 0 or row 2 takes six steps to reach (4,1), and the button shows 6 points for that
		// path.
		Assert.Equal("6", TextAt("MainCanvas/Menu/FlowerPanel/MoveButton/ActionPoints"));
		Click("MainCanvas/Menu/FlowerPanel/MoveButton");
		RunActions();
		Assert.Same(tiles[4, 1], Hero.onTile);
		Assert.Equal(points - 6, Hero.actionPoints);
	}

	[Fact]
	public void AttackShowsAChanceLoweredByHalfCoverThenDamages()
	{
		StartBattle();
		Tap(Enemy.onTile);
		// The sniper rifle's 67% at 3 of its 7 range, less the crate's fifth.
		Assert.Equal("54%", TextAt("Cursore(Clone)/ACC/Text"));
		int hp = Enemy.resultParams.HP;
		// The hit roll comes out 0.25, under the chance.
		Random.InitState(1);
		Click("MainCanvas/Menu/FlowerPanel/AttackButton");
		RunActions();
		Assert.True(Enemy.resultParams.HP < hp);
	}

	[Fact]
	public void ClassSkillIsCastThenRefusedWhileItCoolsDown()
	{
		StartBattle();
		// The first class skill's Lep is its button in the flower panel.
		Skill aimedShot = Hero.playerSkills[0].skill;
		int hp = Enemy.resultParams.HP, points = Hero.actionPoints;
		Tap(Enemy.onTile);
		Click(aimedShot.Lep);
		RunActions();
		Assert.True(Enemy.resultParams.HP < hp);
		Assert.Equal(points - aimedShot.actionPoints, Hero.actionPoints);
		// Right after the cast, the skill's remaining cooldown is its full cooldown.
		Assert.Equal(aimedShot.cooldown, Hero.playerSkills[0].cooldown);

		Tap(Enemy.onTile);
		// The button is flagged as cooling down, and clicking it queues nothing.
		Assert.True(aimedShot.Lep.GetComponent<Lep>().cooldown);
		Click(aimedShot.Lep);
		Assert.Empty(Hero.actionsManager.actionsBuffer);
	}

	[Fact]
	public void MedkitAndGrenadeTakeEffectAndLeaveTheSave()
	{
		StartBattle(hp: 60);
		int heroHp = Hero.resultParams.HP, hp = Enemy.resultParams.HP;
		Tap(Hero.onTile);
		Click(ItemButton("Aid"));
		RunActions();
		Assert.True(Hero.resultParams.HP > heroHp);

		Tap(Enemy.onTile);
		Click(ItemButton("GrenadeAssaultActiveItem"));
		RunActions();
		Assert.True(Enemy.resultParams.HP < hp);

		// Replacing _user and loading from disk checks what was saved, not what is held in memory.
		SaveLoadDelete._user = new User();
		SaveLoadDelete.Load("User1");
		Assert.Empty(SaveLoadDelete._user.characters[0].activeItems);
		// Both items were spent, so only the two weapons remain in the saved inventory.
		Assert.Equal(new[] { "pistol_phys_01", "sniper_energo_02" }, SaveLoadDelete._user.inventory[0].item_lists.Select(i => i.systemName));
	}

	[Fact]
	public void MedkitHealsAHeroWithEmptyHands()
	{
		StartBattle(hp: 60);
		Engine.Run(1f);
		int heroHp = Hero.resultParams.HP;
		// Empty hands: no weapon in hand, which UseDevice reads as the Non animation type.
		Hero.playerInventory.currentWeapon = null;
		Tap(Hero.onTile);
		Click(ItemButton("Aid"));
		RunActions();
		Assert.True(Hero.resultParams.HP > heroHp);
	}

	[Fact]
	public void WeaponPanelSwitchesToTheOtherSlotsWeaponAndBack()
	{
		StartBattle();
		// The hero's draw at the start has played out.
		Engine.Run(1f);
		Assert.Equal("sniper_energo_02", Hero.playerInventory.currentWeapon.itemName);
		// Each click swaps to the weapon in the other slot, so two clicks come back to the start.
		Click("MainCanvas/Menu/WeapponPanel");
		RunActions();
		Assert.Equal("pistol_phys_01", Hero.playerInventory.currentWeapon.itemName);
		// The controls come back a moment after the switch.
		Engine.Run(1f);
		Click("MainCanvas/Menu/WeapponPanel");
		RunActions();
		Assert.Equal("sniper_energo_02", Hero.playerInventory.currentWeapon.itemName);
	}

	[Fact]
	public void ParallelWorldMiniGameTappedOnTheSkillsColourRunsTheSkill()
	{
		// The extra HP lets the hero live through the raider's two turns that the skips hand over.
		StartBattle(hp: 400, maxHP: 400);
		// Two turns' unspent action points charge the Parallel World meter to its 12.
		Skip();
		Skip();
		// The first skip banks the 10 unspent points, as the next test shows. The second skip
		// would add 10 more, but the meter stops at 12.
		Assert.Equal(12, MenuView.instance.paraleleWorldPoints);
		int hp = Enemy.resultParams.HP;
		Tap(Enemy.onTile);
		Click("MainCanvas/Menu/ParalelWorldButton");
		Engine.Run(0.5f);
		// The Parallel World's first skill, Pw_T1, on the raider.
		Click(Hero.playerSkills[0].skill.Lep);
		Assert.True(Engine.RunUntil(() => GameObject.Find("ParalelWorlsMiniGame") != null, 5f), "the mini-game");
		// A player taps each bubble of Pw_T1's colour, pink, as it comes.
		HashSet<QuickTimeEnergy> tapped = new HashSet<QuickTimeEnergy>();
		Assert.True(Engine.RunUntil(() =>
		{
			foreach (QuickTimeEnergy bubble in Object.FindObjectsOfType<QuickTimeEnergy>())
				if (bubble.thisSkillColorState == UIQuickTimeView.SkillColorState.pink && tapped.Add(bubble)) bubble.SendMessage("OnMouseDown");
			return GameObject.Find("ParalelWorlsMiniGame") == null;
		}, 30f), "the mini-game ends");
		RunActions();
		Assert.True(Enemy.resultParams.HP < hp);
	}

	[Fact]
	public void UnspentActionPointsFlyToAParallelWorldButtonLevelWithTheBar()
	{
		StartBattle();
		// The button stands to the right of the action points, at their height.
		MenuView.instance.ParalelWorldButton.transform.localPosition = new Vector3(300, 0, 0);
		Skip();
		// All ten unspent points reach the meter.
		Assert.Equal(10, MenuView.instance.paraleleWorldPoints);
	}

	[Fact]
	public void SkipPassesTheTurnToTheEnemyWhoseAIMovesOrShoots()
	{
		StartBattle();
		Tile enemyTile = Enemy.onTile;
		int turn = TurnManager.instance.GetTurnNumber();
		Skip();
		Assert.Equal(turn + 1, TurnManager.instance.GetTurnNumber());
		// The 100 is StartBattle's default HP. Either the raider shot the hero or he moved.
		Assert.True(Hero.resultParams.HP < 100 || Enemy.onTile != enemyTile);
	}

	[Fact]
	public void KillingTheEnemyMeetsTheObjectiveAndTheVictoryRewardsAreSavedAndShownInTheCity()
	{
		StartBattle(hp: 400, maxHP: 400);
		// Each turn, the hero fires as long as his points cover the current weapon's cost. At most
		// ten turns are played.
		for (int turn = 0; turn < 10 && Enemy.resultParams.HP > 0; turn++)
		{
			while (Enemy.resultParams.HP > 0 && Hero.actionPoints >= Hero.playerInventory.currentWeapon.ActionPoints)
			{
				Tap(Enemy.onTile);
				Click("MainCanvas/Menu/FlowerPanel/AttackButton");
				RunActions();
			}
			if (Enemy.resultParams.HP > 0) Skip();
		}
		Assert.True(Engine.RunUntil(() => GameObject.Find("UIVictory") != null, 10f), "the victory screen");
		Engine.Run(5f);
		string reward = TextAt("UIVictory/iridium");
		Assert.StartsWith("+", reward);
		// The reward reads "+N", and N must be positive.
		Assert.True(int.Parse(reward.Substring(1)) > 0, "the raider's kill is rated");
		SaveLoadDelete._user = new User();
		SaveLoadDelete.Load("User1");
		int iridium = SaveLoadDelete._user.characters[0].iridium;
		// The victory's iridium and the achievements it completes (first mission, survival, alone: 10 each) both stand.
		Assert.Equal(int.Parse(reward.Substring(1)) + 30, iridium);

		Click("UIVictory/Ok");
		Assert.True(Engine.RunUntil(() => GameObject.Find("UISelectMission") != null, 10f), "back to the missions");
		Engine.Run(1f);
		Click("UISelectMission/back");
		Assert.True(Engine.RunUntil(() => GameObject.Find("UICityScreen") != null, 10f), "the city screen");
		// The city counter shows the saved total.
		Assert.Equal(iridium.ToString(), TextAt("UICityScreen/irridiyCount"));
	}

	[Fact]
	public void TheHerosDeathShowsTheDefeatScreen()
	{
		StartBattle(hp: 10);
		// With 10 HP, at most five turns are handed to the raider before the check for defeat.
		for (int turn = 0; turn < 5 && !GameManager.instance.loose; turn++) Skip();
		Assert.True(Engine.RunUntil(() => GameObject.Find("UIDefeat") != null, 10f), "the defeat screen");
		Assert.Equal(0, Hero.resultParams.HP);
	}

	[Fact]
	public void FirstMissionsCameraHelpShowsItsHintsInTurnThenHandsOverToTheMoveStep()
	{
		// Mission 1 registers the level as Chapter1Level1 and clicks the chapter's missions0
		// entry.
		StartBattle(mission: 1);
		Engine.Run(1f);
		Assert.Equal("Drag the screen to move the camera.", TextAt("TutorialScreen/tutorialText"));
		Engine.Run(3f);
		// Three seconds after the first hint, the rotation hint has replaced it.
		Assert.Equal("Use two fingers to rotate the camera.", TextAt("TutorialScreen/tutorialText"));
		Assert.True(Engine.RunUntil(() => GameObject.Find("TutorialScreen") == null, 10f), "the camera help ends");
		Assert.Equal("Tap a highlighted tile to move your character there.", TextAt("UITutorialCanvas/TutorialText(Clone)"));
	}
}
