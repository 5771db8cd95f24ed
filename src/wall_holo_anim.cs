/*
 * Scrolls the main texture of a shared material sideways. Only one instance claims the master
 * role, so the shared offset moves once per frame.
 */
using UnityEngine;

public class wall_holo_anim : MonoBehaviour
{
    private Material animatedMaterial;
    static bool animMasterTaken = false;
    private bool animMaster;

    void Awake()
    {
        // Awake on scene objects runs before any Start, so the flag is reset and the first Start
        // afterwards becomes master.
        animMasterTaken = false;
    }

    void Start()
    {
        if (!animMasterTaken)
        {
            animMasterTaken = true;
            animMaster = true;
            animatedMaterial = GetComponent<MeshRenderer>().sharedMaterial;
        }
    }

    void Update()
    {
        if (animMaster && animatedMaterial != null)
        {
            // The offset grows 0.1 per second and wraps to 0 after passing 1, a cycle of about 10
            // seconds.
            animatedMaterial.SetTextureOffset("_MainTex", animatedMaterial.GetTextureOffset("_MainTex") + new Vector2(Time.deltaTime / 10f, 0));

            if (animatedMaterial.GetTextureOffset("_MainTex").x > 1)
                animatedMaterial.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
        }
    }
}
