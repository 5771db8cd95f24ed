/*
 * Equips the armor named in the model onto its current character object. The item record is looked
 * up first in the last played character's saved inventory, then in the item manager. The
 * customization slots are cleared, and the gender-specific prefab from Resources then supplies
 * slot items and an Armor component. That Armor is graded, enchanted, initialized and handed to
 * the player's inventory. An empty armorName only clears the slots.
 */
using strange.extensions.command.impl;
using CharacterCustomization;
using UnityEngine;

public class EquipArmorCommand : BaseCommand
{
	private CharacterBuildModel charBuildModel;

	[Inject]
	public I_ItemManager itemManager { get; private set; }

	public override void Execute()
	{
		charBuildModel = (CharacterBuildModel)eventData.data;
		InventoryCustomizationManager inventoryCustomization = charBuildModel.currentGO.GetComponent<InventoryCustomizationManager>();
		if (charBuildModel.armorName != string.Empty)
		{
			CharacterItemModel characterItemModel = null;
			// The saved inventory is consulted only when a user with a non-empty inventory exists
			// and the entry at lastPlayedCharacterId is present.
			if (SaveLoadDelete._user != null && SaveLoadDelete._user.inventory != null 
				&& SaveLoadDelete._user.inventory.Count > 0 && SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId] != null)
			{
				characterItemModel = SaveLoadDelete._user.inventory[SaveLoadDelete._user.lastPlayedCharacterId].GetItem(charBuildModel.armorName);
			}
			if (characterItemModel == null)
			{
				characterItemModel = itemManager.GetItem(charBuildModel.armorName);
			}
			// Slots are cleared even when no record is found, so an unknown armor name leaves the
			// character with no armor items shown.
			inventoryCustomization.SlotClearAll();
			if (characterItemModel != null)
			{
				string prefabName = string.Empty;
				
				if (charBuildModel.gender == GenderState.Man)
				{
                    prefabName = characterItemModel.itemPrefabNameMan;
				}
				else
				{
                    prefabName = characterItemModel.itemPrefabNameWoman;

                }
				// The prefab path joins Prefabs/Armors/Prefabs with the gender's prefab name, and
				// the settings below are written to this loaded prefab's Armor component, which is
				// also what gets equipped.
				GameObject armorPrefab = Resources.Load("Prefabs/Armors/Prefabs/" + prefabName, typeof(GameObject)) as GameObject;
                if (armorPrefab != null)
                {
                    inventoryCustomization.SetSlotItemGroup(armorPrefab.GetComponent<GroupCustomizationMonoBehavior>().Items);
                    armorPrefab.GetComponent<Armor>().GradeLvl = characterItemModel.grade;
                    // In networked play the enchant level is forced to 1 instead of the record's
                    // own value.
                    if(NetworkingDataCacheModel.instance.isNetworking)
                    {
                        armorPrefab.GetComponent<Armor>().EnchantLvl = 1;
                    }
                    else
                    {
                        armorPrefab.GetComponent<Armor>().EnchantLvl = characterItemModel.EnchantLvl;
                    }

					// Init runs after grade and enchant are set, just before the Armor is
					// equipped.
					armorPrefab.GetComponent<Armor>().Init();
                    charBuildModel.currentGO.GetComponent<Player>().playerInventory.Equip<Armor>(armorPrefab.GetComponent<Armor>());
                }
			}
		}
		else
		{
			inventoryCustomization.SlotClearAll();
		}
	}
}
