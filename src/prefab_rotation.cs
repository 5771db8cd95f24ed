/*
 * Rotates the object every frame around its local axes, at rotation degrees per second times
 * speed.
 */
using UnityEngine;

public class prefab_rotation : MonoBehaviour
{
    public Vector3 rotation;
    public float speed;

    void Update()
    {
        transform.Rotate((rotation.x * Time.deltaTime) * speed, (rotation.y * Time.deltaTime) * speed, (rotation.z * Time.deltaTime) * speed);
    }
}
