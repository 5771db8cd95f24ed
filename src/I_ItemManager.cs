using UnityEngine;

/// <summary>
/// Item manager interface.
/// </summary>
public interface I_ItemManager {
	///<summary>
	/// Gets the item.
	///</summary>
	CharacterItemModel GetItem(string systemName);

	///<summary>
	/// Gets the item.
	///</summary>
	CharacterItemModel GetItem(int id);

	///<summary>
	/// Gets the active item object.
	///</summary>
	GameObject GetActiveItemObject(string activeItemName);

	///<summary>
	/// Gets the armor.
	///</summary>
	Armor getArmor(string name);

	///<summary>
	/// Gets the weapon prefab.
	///</summary>
	GameObject getWeaponPrefab(string name);

	///<summary>
	/// Gets the active item.
	///</summary>
	ActiveItem GetActiveItem(string activeItemName, Player player);
}
