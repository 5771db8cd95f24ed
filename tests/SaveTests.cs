/*
 * Sets up a User with a character and an inventory in SaveLoadDelete's static _user, saves it
 * under a name, swaps in an empty User and loads it back. Then it checks that every field survives
 * the round trip and that the save file exists.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	[Fact]
	public void SavedUserLoadsBackWithItsCharactersMoneyAndInventory()
	{
		User user = new User();
		user.name = "Tester";
		user.money = 1234;
		CharacterBuildModel hero = new CharacterBuildModel();
		// The embedded quotes check that the name comes back unchanged.
		hero.name = "Hero \"One\"";
		hero.lvl = 7;
		hero.className = ClasesStateEnum.Sniper;
		hero.activeItems.Add("aid_1");
		hero.hairColor = new Color(0.25f, 0.5f, 0.75f, 1f);
		user.characters.Add(hero);
		CharacterInventoryModel inventory = new CharacterInventoryModel();
		// Two adds with the same systemName merge into one entry with items_count 2.
		inventory.AddItem(new CharacterItemModel { systemName = "pistol_1", item_type = CharacterItemModel.ItemType.weappons });
		inventory.AddItem(new CharacterItemModel { systemName = "pistol_1" });
		user.inventory.Add(inventory);
		SaveLoadDelete._user = user;

		SaveLoadDelete.Save("Tester");
		// Replacing _user before Load means the asserts read loaded data, not the original object.
		// NotSame confirms this.
		SaveLoadDelete._user = new User();
		SaveLoadDelete.Load("Tester");

		User loaded = SaveLoadDelete._user;
		Assert.NotSame(user, loaded);
		Assert.Equal("Tester", loaded.name);
		Assert.Equal(1234, loaded.money);
		CharacterBuildModel back = Assert.Single(loaded.characters);
		Assert.Equal("Hero \"One\"", back.name);
		Assert.Equal(7, back.lvl);
		Assert.Equal(ClasesStateEnum.Sniper, back.className);
		Assert.Equal(new[] { "aid_1" }, back.activeItems);
		Assert.Equal(0.5f, back.hairColor.g);
		CharacterItemModel item = Assert.Single(Assert.Single(loaded.inventory).GetItems());
		Assert.Equal("pistol_1", item.systemName);
		Assert.Equal(2, item.items_count);
		// The save lands in the data folder as User_ plus the user name plus .gd.
		Assert.True(File.Exists(Path.Combine(data, "User_Tester.gd")));
	}
}
