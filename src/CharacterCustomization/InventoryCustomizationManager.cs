/*
 * Puts inventory items into slots and takes them out again while keeping the linked character
 * manager's body meshes in step. Adding an item puts away the character's meshes on the same body
 * part and applies the item's first view material to the character's slot. Clearing reverses both.
 * Colour, texture, material, group and random setup do nothing here.
 */
using System;
using UnityEngine;

namespace CharacterCustomization
{
	public class InventoryCustomizationManager : CustomizationManager
	{
		[SerializeField]
		private CharacterCustomizationManager characterManaget;

		[SerializeField]
		private CharacterMesh characterMesh = CharacterMesh.Destroy;

		/// <summary>
		/// Hide deactivates same-part meshes, and the hair object for head items. Destroy removes
		/// the meshes and rebuilds them when the slot is cleared.
		/// </summary>
		public enum CharacterMesh
		{
			Hide = 0,
			Destroy
		}

		public override void SetSlotColor (string slot, Color color)
		{

		}

		public override void SetSlotTexture (string slot, Texture2D texture)
		{

		}

		public override void SetSlotMaterial(string slot, Material material)
		{

		}

		public override void SetSlotGroupMaterial(UIGroupSlot group)
		{

		}

		public override void SetSlotItem(string slot, ItemCustomization item)
		{
			if (string.IsNullOrEmpty(slot) || item == null)
				return;

			try
			{
				// Acts only when the slot holds a different item, so setting the same item again
				// changes nothing.
				if (config[slot].Item != item)
				{
					if (item.Part != "None")
					{
						//Скрываем все предметы с одинаковой частью тела и удаляем и добавляем снова в сокет.
						var itemsPart = characterManaget.GetItemsPart(item.Part);

						if (itemsPart != null)
						{
							for(var i = 0; i < itemsPart.Length; i ++)
							{
								if(characterMesh == CharacterMesh.Destroy)
								{
									SkinnedMeshTools.DestroyMesh(itemsPart[i].SkinnedMesh);
								}
								else
								{
									// In Hide mode a head item also hides the character's hair
									// object, if one is assigned.
									if(item.Part == "Head" && characterManaget.hairGO)
                                    {
                                        characterManaget.hairGO.SetActive(false);
                                    }
                                    itemsPart[i].SkinnedMesh.gameObject.SetActive(false);
								}
							}
						}
					}

					// Any previous item in the slot is removed before the new one is added.
					if (config[slot].Item != null)
					{
						RemoteItem(config[slot].Item);
					}

					AddItem(item);

					if (item.View.Materials.Length > 0)
					{
						characterManaget.SetSlotMaterial(item.Slot, item.View.Materials[0]);
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged and not rethrown, so steps already done before the failure
				// stay in effect.
				Log.Write("Ошибка при попытке задать элемент для слота:  " + ex.Message);
			}
		}

		public override void SlotClear(string slot)
		{
			if (string.IsNullOrEmpty(slot))
				return;

			try
			{
				var item = config[slot].Item;
			
				if (item != null)
				{
					//Скрываем все предметы с одинаковой частью тела и удаляем и добавляем снова в сокет			
					if (item.Part != "None")
					{
						var itemSmall = characterManaget.GetItemsPart(item.Part);

						if (itemSmall != null)
						{						
							for (var i = 0; i < itemSmall.Length; i++)
							{
								if(characterMesh == CharacterMesh.Destroy)
								{
									// Destroy mode rebuilds each mesh under this object; Hide mode
									// reactivates it.
									SkinnedMeshTools.InstanciateMesh(gameObject, itemSmall[i]);
								}
								else
								{
									if(item.Part == "Head" && characterManaget.hairGO)
                                    {
                                        characterManaget.hairGO.SetActive(true);
                                    }
                                    itemSmall[i].SkinnedMesh.gameObject.SetActive(true);
								}
							}
						}
					}		
								
					//Возвращаем именсходный материал в слот.
					if (item.View.Materials.Length > 0)
					{
						// Restores the slot's last material recorded by the character manager,
						// undoing the material applied when the item was set.
						characterManaget.SetSlotMaterial(slot, characterManaget.Config[slot].LastMaterial);
					}

					RemoteItem(item);
				}
			}
			catch (Exception ex)
			{
				Log.Write("Ошибка при попытке очистить слот:  " + ex.Message);
			}
		}

		protected override void RandomConfig()
		{
			
		}

		public override void UnloadReference()
		{
			// Slots are cleared first, while config and the character manager are still set, since
			// clearing uses both.
			SlotClearAll();
			dataBase = null;
			config = null;
			keyConfig = null;
			characterManaget = null;
			GC.Collect();
		}
	}
}
