/*
 * On Start, spawns the assigned particle prefab at this object's position plus offsetPosition,
 * unrotated, only when a Dialog component is also attached.
 */
using UnityEngine;

public class ParticleDialog : MonoBehaviour
{

    [SerializeField]
    private GameObject particleGO;
    [SerializeField]
    private Vector3 offsetPosition;



    void Start()
    {
        if (GetComponent<global::Dialog>() != null && particleGO != null)
        {
            GameObject go = Instantiate(particleGO, transform.position + offsetPosition, Quaternion.identity) as GameObject;
        }
    }

}
