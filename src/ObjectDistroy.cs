/*
 * A component exposing one serialized float, time, defaulting to 1.
 */
using UnityEngine;

public class ObjectDistroy : MonoBehaviour
{
    [SerializeField]
    private float time = 1;

    void Awake()
    {

    }

}
