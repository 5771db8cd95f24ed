/*
 * Purchase outcomes: Purchased 0 (the default), Failed 1, Deferred 2, Restored 3.
 */
using UnityEngine;

public enum InAppPurchaseState {
	Purchased,   
	Failed,    
	Deferred,
	Restored
}
