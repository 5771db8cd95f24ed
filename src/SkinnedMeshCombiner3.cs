/*
 * Component whose Start does nothing; it holds no state.
 */
using UnityEngine;

public class SkinnedMeshCombiner3 : MonoBehaviour
{
    void Start()
    {
       

    }

   
}
