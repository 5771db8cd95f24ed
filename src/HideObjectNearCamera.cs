/*
 * Fades the material by the main camera's distance to a point raised half the collider's height,
 * opaque from five units out.
 */
using UnityEngine;

public class HideObjectNearCamera : MonoBehaviour {

    private Vector3 checkPoint;
    private Material mat;

    void Start()
    {
        checkPoint = transform.position + new Vector3(0, GetComponent<Collider>().bounds.extents.y, 0);

        mat = GetComponent<Renderer>().material;
    }

    void Update()
    {
        float diff = Vector3.Distance(Camera.main.transform.position, checkPoint);

        if (diff < 5)
        {
            Log.Write(diff.ToString());
            if (diff < 2)
                diff = 2;
            // Distance 3.5 gives alpha 0.5; anything under 2 is clamped to alpha 0.
            mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, (diff - 2) / 3);
        }
        else
            mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, 1);
    }
}
