/*
 * Edit-mode component that only holds a prefab reference set in the inspector.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditTile : MonoBehaviour {
		public GameObject onTilePrefab;
	
}
