/*
 * Merges the SkinnedMeshRenderers under a root into one skinned mesh, with a packed main-texture
 * atlas and a packed _Illum atlas. For each renderer it adds one CombineInstance per submesh,
 * collects the UVs, bakes the material colour into a copy of the main texture, finds bone
 * transforms by name under the root, and destroys the source object. It then builds the mesh,
 * packs both atlases at up to 1024 pixels, remaps each renderer's UVs into its atlas rectangle,
 * unloads the customization managers and removes this component. A second overload hands the work
 * to SkinnedMeshTools.Combine and rebinds the Animator.
 */
using System.Collections.Generic;
using System.Linq;
using CharacterCustomization;
using UnityEngine;

public class CombineMesher : MonoBehaviour
{
    [SerializeField] Material finalMaterial;

    [SerializeField]
    CombineTo combineTo;

    public enum CombineTo
    {
        Non,
        Awake,
        Start
    }

    Animator animator;

    void Awake()
    {
    }

    void Start()
    {
    }
    

    public void Combine(Transform root)
    {
        InventoryCustomizationManager inversoryManager = GetComponent<InventoryCustomizationManager>();
        CharacterCustomizationManager charManager = GetComponent<CharacterCustomizationManager>();

        float time = Time.realtimeSinceStartup;
        List<CombineInstance> cmbInst = new List<CombineInstance>();
        // finalMaterial from the inspector is the template for the result; when it is unset, the
        // first renderer's shared material is used instead.
        Material mat = finalMaterial;
        List<Transform> bones = new List<Transform>();
        Transform[] arrTRansformed = root.GetComponentsInChildren<Transform>();
        List<Texture2D> texture = new List<Texture2D>();
        List<Texture2D> illumText = new List<Texture2D>();
        int widthTexture = 0;
        int heigthTexture = 0;
        int UVsixe = 0;
        List<Vector2[]> UV = new List<Vector2[]>();
        // разбиваем группу скиннов на смешы и добавляем их в масив
        foreach (SkinnedMeshRenderer smr in root.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            if (mat == null)
                mat = smr.sharedMaterial;

            List<Vector2> smrUV = new List<Vector2>();
            for (int sub = 0; sub < smr.sharedMesh.subMeshCount; sub++)
            {
                CombineInstance ci = new CombineInstance();
                ci.mesh = smr.sharedMesh;
                ci.subMeshIndex = sub;
                cmbInst.Add(ci);
                // Each instance copies all of the mesh's vertices, so its UVs repeat as often.
                smrUV.AddRange(smr.sharedMesh.uv);
            }
            // Adds one UV array per renderer, in the same order as the textures, so index i in UV,
            // in texture and in the packed rects all refer to the same renderer. UVsixe totals all
            // entries to size the final UV array.
            UV.Add(smrUV.ToArray());
            UVsixe += smrUV.Count;

            // перепаковывание текстур    
            if (smr.sharedMaterial.mainTexture != null)
            {
                widthTexture += smr.GetComponent<Renderer>().sharedMaterial.mainTexture.width;
                heigthTexture += smr.GetComponent<Renderer>().sharedMaterial.mainTexture.height;

                int w = smr.GetComponent<Renderer>().sharedMaterial.mainTexture.width;
                int h = smr.GetComponent<Renderer>().sharedMaterial.mainTexture.height;

                Texture2D tt = new Texture2D(w, h);
                Color clr = smr.GetComponent<Renderer>().sharedMaterial.color;

                // Multiplies every pixel by the material colour to bake the tint into the copy;
                // for example, a white pixel with colour (1, 0.5, 0.5) becomes about (255, 128,
                // 128).
                Color32[] pix = ((Texture2D)smr.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex")).GetPixels32();
                for (int i = 0; i < pix.Length; i++)
                {
                    pix[i] *= clr;
                }
                tt.SetPixels32(pix);
                tt.Apply();
                tt.Compress(true);
                texture.Add(tt);
            }
            else
            {
                // Keeps the texture list aligned with UV: a renderer without a main texture gets a
                // single pixel of its material colour.
                Texture2D tt = new Texture2D(1, 1);
                tt.SetPixel(0, 0, smr.GetComponent<Renderer>().sharedMaterial.color);
                tt.Apply();
                texture.Add(tt);
            }

            Texture2D illTT = null;
            if (smr.sharedMaterial.HasProperty("_Illum") && smr.sharedMaterial.GetTexture("_Illum") != null)
            {
                illTT = new Texture2D(smr.sharedMaterial.GetTexture("_Illum").width, smr.sharedMaterial.GetTexture("_Illum").height);
                illTT.SetPixels32((smr.sharedMaterial.GetTexture("_Illum") as Texture2D).GetPixels32());
                illTT.Apply();
                illTT.Compress(true);
                illumText.Add(illTT);
            }
            else
            {
                // Without an _Illum texture, a placeholder filled with white at zero alpha still
                // goes into illumText, so its entries stay in renderer order.
                illTT = new Texture2D(widthTexture, heigthTexture);
                for (int y = 0; y < illTT.height; y++)
                {
                    for (int x = 0; x < illTT.width; x++)
                    {
                        Color color = new Color(1f, 1f, 1f, 0f);
                        illTT.SetPixel(x, y, color);
                    }
                }
                illTT.Apply();
                illTT.Compress(true);
                illumText.Add(illTT);

                Log.Write("No trxture");
            }

            //перебиваем кости и заменяем их ссилки
            foreach (Transform bone in smr.bones)
            {
                // Matches each bone by name against the transforms under root, taking the first
                // match. Bones are appended in each renderer's order, so the combined list follows
                // renderer order just as the submeshes do.
                foreach (Transform tt in arrTRansformed)
                {
                    if (tt.name != bone.name)
                        continue;
                    else
                    {
                        bones.Add(tt);
                        break;
                    }
                }
            }

            // Keeps the root's own renderer because it becomes the target below. Every other
            // source object is destroyed at once, and unused assets are unloaded after each one.
            if (smr.gameObject != root.gameObject)
                DestroyImmediate(smr.gameObject);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        //оздаем меш
        SkinnedMeshRenderer r = root.gameObject.GetComponent<SkinnedMeshRenderer>();

        if (!r)
        {
            r = root.gameObject.AddComponent<SkinnedMeshRenderer>();
        }

        r.sharedMesh = new Mesh();
        // Passing true for mergeSubMeshes yields a single submesh for the one material, and
        // passing false for useMatrices keeps the vertices as stored in each shared mesh.
        r.sharedMesh.CombineMeshes(cmbInst.ToArray(), true, false);
        r.bones = bones.ToArray();

        //упаковываем текстуру
        Texture2D tx = new Texture2D(1024, 1024, TextureFormat.RGBA32, true);
        Texture2D illTx = new Texture2D(1024, 1024, TextureFormat.RGBA32, true);
        // PackTextures places each input in its own rectangle, returned in 0..1 UV space and in
        // input order, with no padding and at most 1024 pixels per side, shrinking the textures to
        // fit.
        Rect[] rects = tx.PackTextures(texture.ToArray(), 0, 1024);
        Rect[] rectIllum = illTx.PackTextures(illumText.ToArray(), 0, 1024);

        //создаем UV
        Vector2[] newUV = new Vector2[UVsixe];
        int crntUV = 0;
        for (int i = 0; i < UV.Count; i++)
        {
            Vector2[] uv = UV[i];
            for (int e = 0; e < uv.Length; e++)
            {
                Vector2 uvv = uv[e];
                // Maps each UV into its renderer's atlas rectangle; for example, a rect spanning x
                // 0.5..1.0 and u 0.2 give 0.5 + 0.2 × 0.5 = 0.6. Mathf.Lerp clamps, so UVs outside
                // 0..1 land on the rectangle's edges.
                newUV[crntUV].x = Mathf.Lerp(rects[i].xMin, rects[i].xMax, uvv.x);
                newUV[crntUV].y = Mathf.Lerp(rects[i].yMin, rects[i].yMax, uvv.y);
                crntUV++;
            }
        }

        //устанавливаем UV и текстуру для новуго меша
        r.sharedMaterial = new Material(mat);
        r.sharedMaterial.mainTexture = tx;
        r.sharedMaterial.SetTexture("_Illum", illTx);
        r.sharedMesh.uv = newUV;

        Log.Write("combine meshes takes : " + (Time.realtimeSinceStartup - time) * 1000 + " ms");

        // Both managers drop their configs here, and the component then destroys itself, so its
        // fields are not kept after the merge.
        if (inversoryManager != null)
        {
            inversoryManager.UnloadReference();
        }

        if (charManager != null)
        {
            charManager.UnloadReference();
        }

        //освобождаем память
        tx = null;
        illTx = null;
        newUV = null;
        rects = null;
        cmbInst = null;
        DestroyImmediate(this);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Creates a child at the world origin and combines the renderers found under root into it
    /// through SkinnedMeshTools.Combine, using finalMaterial's shader. It returns whatever that
    /// call returns.
    /// </summary>
    public Transform Combine(Transform root, Transform skinnedTarget, SkinnedMeshRenderer[] skinnedItem)
    {
        GameObject skinnedMesh = new GameObject("Skinned Mesh");

        skinnedMesh.transform.parent = transform;
        skinnedMesh.transform.position = Vector3.zero;
        skinnedMesh.transform.rotation = Quaternion.identity;

        Transform skinnedMesh_1 = SkinnedMeshTools.Combine(transform, skinnedMesh.transform, root.GetComponentsInChildren<SkinnedMeshRenderer>(), finalMaterial.shader);
        // Rebind makes the Animator pick up the new skinned hierarchy; animator is looked up here.
        animator = GetComponentInChildren<Animator>();
        animator.Rebind();

        return skinnedMesh_1;
    }
}
