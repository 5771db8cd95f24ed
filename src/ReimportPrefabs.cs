/*
 * A component that only holds an array of prefab objects set in the Inspector.
 */
using UnityEngine;

public class ReimportPrefabs : MonoBehaviour {

    public GameObject[] prefabs;
}
