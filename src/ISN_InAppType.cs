/*
 * Purchase kinds: Consumable is 0 and the default, NonConsumable is 1.
 */
using UnityEngine;


public enum ISN_InAppType  {
	Consumable,
	NonConsumable
}
