/*
 * Holds shop screen state: the buy button, item images, pushed shop item views and the active item
 * and group. With no constructor, the lists start null.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShopModel {
	#region LastScreenState
	public enum LastScreenState{
		City,Inventory,None
	}
	public LastScreenState _lastScreenState = LastScreenState.None;
	#endregion LastScreenState

	public UnityEngine.UI.Button buy;
	public List<UnityEngine.UI.Image> itemsImages;
	public List<ShopItemView> pushed;

	public CharacterItemModel activeItem;
	public string activeGroup;
}
