/*
 * Equips up to two weapons named in the model, slot 1 and then slot 2, into the current
 * character's player inventory, then reloads the weapon the inventory reports as current. For each
 * name, the record comes from the item manager for non-main players and tutorial runs, and from
 * the last played character's saved inventory otherwise. With a record, the FireArm on the
 * manager's prefab for the record's systemName gets enchant, grade, type, names and inventory data
 * before equipping. Without one, the prefab is fetched by the raw name and only its names are set.
 * Both slots follow the same steps.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class EquipWeaponCommand : BaseCommand
{
	private CharacterBuildModel charBuildModel;

	[Inject]
	public I_ItemManager itemManager { get; private set; }

	public override void Execute()
	{
		charBuildModel = (CharacterBuildModel)eventData.data;
		// A null or empty name skips this slot entirely.
		if (charBuildModel.weaponName_1 != null && charBuildModel.weaponName_1 != string.Empty)
		{
			CharacterItemModel characterItemModel = null;
			if (charBuildModel.mainPlayer)
			{
                if (charBuildModel.isTutorial)
                {
                    characterItemModel = itemManager.GetItem(charBuildModel.weaponName_1);
                }
                else
                {
                    // Main players outside the tutorial read the item from their saved inventory,
                    // so the grade and enchant copied below are the saved values.
                    characterItemModel = SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem(charBuildModel.weaponName_1);
                }
			}
			else
			{
				characterItemModel = itemManager.GetItem(charBuildModel.weaponName_1);
			}
			if (characterItemModel != null)
			{
				// The prefab is looked up by the record's systemName, not by the name stored in
				// weaponName_1.
				GameObject weaponPrefab = itemManager.getWeaponPrefab(characterItemModel.systemName);
                if (weaponPrefab != null)
				{
                    // In networked play the enchant level is forced to 1 instead of the record's
                    // value.
                    if (NetworkingDataCacheModel.instance.isNetworking)
                    {
                        weaponPrefab.GetComponent<FireArm>().EnchantLvl = 1;
                    }
                    else
                    {
                        weaponPrefab.GetComponent<FireArm>().EnchantLvl = characterItemModel.EnchantLvl;
                    }

                    weaponPrefab.GetComponent<FireArm>().GradeLvl = characterItemModel.grade;
                    weaponPrefab.GetComponent<FireArm>().weaponType = characterItemModel.weaponType;
                    weaponPrefab.GetComponent<FireArm>().itemName = charBuildModel.weaponName_1;
                    weaponPrefab.GetComponent<FireArm>().prefabName = characterItemModel.itemPrefabName;
                    // Runs after enchant, grade, type and both names are in place on the FireArm.
                    weaponPrefab.GetComponent<FireArm>().InitInventoryData();
                    charBuildModel.currentGO.GetComponent<Player>().playerInventory.Equip<Weapons>(weaponPrefab.GetComponent<Weapons>());
                }
			}
			else
			{
				// Without a record, the prefab is fetched by the raw weapon name; grade, enchant,
				// type and InitInventoryData are not touched, so the prefab keeps whatever it
				// already holds.
				GameObject weaponPrefab2 = itemManager.getWeaponPrefab(charBuildModel.weaponName_1);
				weaponPrefab2.GetComponent<FireArm>().itemName = charBuildModel.weaponName_1;
                weaponPrefab2.GetComponent<FireArm>().prefabName = itemManager.GetItem(charBuildModel.weaponName_1).itemPrefabName;
                charBuildModel.currentGO.GetComponent<Player>().playerInventory.Equip<Weapons>(weaponPrefab2.GetComponent<Weapons>());
			}
		}
		// Slot 2 repeats the slot 1 steps with weaponName_2, after slot 1 has been equipped.
		if (charBuildModel.weaponName_2 != null && charBuildModel.weaponName_2 != string.Empty)
		{
			CharacterItemModel characterItemModel2 = null;
			if (charBuildModel.mainPlayer)
			{
                if (charBuildModel.isTutorial)
                {
                    characterItemModel2 = itemManager.GetItem(charBuildModel.weaponName_2);
                }
                else
                {
                    characterItemModel2 = SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem(charBuildModel.weaponName_2);
                }                
			}
			else
			{
				characterItemModel2 = itemManager.GetItem(charBuildModel.weaponName_2);
			}
			if (characterItemModel2 != null)
			{
				GameObject weaponPrefab3 = itemManager.getWeaponPrefab(characterItemModel2.systemName);
                if (weaponPrefab3 != null)
                {
                    if (NetworkingDataCacheModel.instance.isNetworking)
                    {
                        weaponPrefab3.GetComponent<FireArm>().EnchantLvl = 1;
                    }
                    else
                    {
                        weaponPrefab3.GetComponent<FireArm>().EnchantLvl = characterItemModel2.EnchantLvl;
                    }

                    weaponPrefab3.GetComponent<FireArm>().GradeLvl = characterItemModel2.grade;
                    weaponPrefab3.GetComponent<FireArm>().weaponType = characterItemModel2.weaponType;
                    weaponPrefab3.GetComponent<FireArm>().itemName = charBuildModel.weaponName_2;
                    weaponPrefab3.GetComponent<FireArm>().prefabName = characterItemModel2.itemPrefabName;
                    weaponPrefab3.GetComponent<FireArm>().InitInventoryData();
                    charBuildModel.currentGO.GetComponent<Player>().playerInventory.Equip<Weapons>(weaponPrefab3.GetComponent<Weapons>());
                }
			}
			else
			{
				GameObject weaponPrefab4 = itemManager.getWeaponPrefab(charBuildModel.weaponName_2);
				weaponPrefab4.GetComponent<FireArm>().itemName = charBuildModel.weaponName_2;
                weaponPrefab4.GetComponent<FireArm>().prefabName = itemManager.GetItem(charBuildModel.weaponName_2).itemPrefabName;
                charBuildModel.currentGO.GetComponent<Player>().playerInventory.Equip<Weapons>(weaponPrefab4.GetComponent<Weapons>());
			}
		}
		// Recharge runs once, after both slots, on whichever weapon the inventory now holds as
		// current.
		if (charBuildModel.currentGO.GetComponent<Player>().playerInventory.currentWeapon != null)
		{
			charBuildModel.currentGO.GetComponent<Player>().playerInventory.currentWeapon.GetComponent<FireArm>().Recharge();
		}
	}
}
