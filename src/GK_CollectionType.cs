/*
 * Two collection scopes with explicit values: FRIENDS 0 and GLOBAL 1.
 */
using UnityEngine;

public enum GK_CollectionType {
    FRIENDS = 0,
    GLOBAL = 1
}
