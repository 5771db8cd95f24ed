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
	}

	[Fact]
	public void MoveGoesAroundTheCrateAndCostsItsPath()
	{
		StartBattle();
		int points = Hero.actionPoints;
		Tap(tiles[4, 1]);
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
		Assert.Equal("60%", TextAt("Cursore(Clone)/ACC/Text"));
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
		Skill aimedShot = Hero.playerSkills[0].skill;
		int hp = Enemy.resultParams.HP, points = Hero.actionPoints;
		Tap(Enemy.onTile);
		Click(aimedShot.Lep);
		RunActions();
		Assert.True(Enemy.resultParams.HP < hp);
		Assert.Equal(points - aimedShot.actionPoints, Hero.actionPoints);
		Assert.Equal(aimedShot.cooldown, Hero.playerSkills[0].cooldown);

		Tap(Enemy.onTile);
		Assert.True(aimedShot.Lep.GetComponent<Lep>().cooldown);
		Click(aimedShot.Lep);
		Assert.Empty(Hero.actionsManager.actionsBuffer);
	}

	[Fact]
	public void MedkitAndGrenadeTakeEffectAndLeaveTheSave()
	{
		StartBattle(hp: 60);
		int hp = Enemy.resultParams.HP;
		Tap(Hero.onTile);
		Click(ItemButton("Aid"));
		RunActions();
		Assert.True(Hero.resultParams.HP > 60);

		Tap(Enemy.onTile);
		Click(ItemButton("GrenadeAssaultActiveItem"));
		RunActions();
		Assert.True(Enemy.resultParams.HP < hp);

		SaveLoadDelete._user = new User();
		SaveLoadDelete.Load("User1");
		Assert.Empty(SaveLoadDelete._user.characters[0].activeItems);
		Assert.Equal(new[] { "pistol_phys_01", "sniper_energo_02" }, SaveLoadDelete._user.inventory[0].item_lists.Select(i => i.systemName));
	}
}
