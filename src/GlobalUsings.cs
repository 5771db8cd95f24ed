// Lets the game classes that do not derive from UnityEngine.Object (skills, buffs, items, commands) call
// Instantiate, Destroy, DestroyImmediate and FindObjectsOfType unqualified.
global using static UnityEngine.Object;
