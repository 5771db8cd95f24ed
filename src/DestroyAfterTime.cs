/*
 * Destroys its own GameObject time seconds after Start runs.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {
    public float time = 1;
    void Start()
    {
        Destroy(this.gameObject, time);
    }
}
