/*
 * Merges every SkinnedMeshRenderer under this object into one skinned mesh on the object itself,
 * both at Start and from the Combine context-menu entry. Each source renderer has its bone indices
 * offset, its bones appended and its transform baked into this object's local space, and then its
 * GameObject is removed. Bind poses are then built from the bones' current positions, so vertices
 * and skeleton agree. Start also rebinds the Animator, and Combine also assigns a Diffuse
 * material.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinnedMeshCombiner1 : MonoBehaviour
{
    private Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>();
        SkinnedMeshRenderer[] meshFilters = GetComponentsInChildren<SkinnedMeshRenderer>();
        List<Transform> transforms = new List<Transform>();
        List<BoneWeight> boneWeights = new List<BoneWeight>();
        List<CombineInstance> combine = new List<CombineInstance>();
        List<Texture2D> textures = new List<Texture2D>();
        int count = 0;
        foreach(SkinnedMeshRenderer smr in meshFilters)
        {
            count += smr.sharedMesh.subMeshCount;
        }
        int[] vertexCounts = new int[count];
        // Running count of bones gathered so far, used as the offset for the next renderer's bone
        // indices.
        int index = 0;
        for (int i = 0; i < meshFilters.Length; i++)
        {
            SkinnedMeshRenderer smr = meshFilters[i];
            BoneWeight[] meshBoneweight = smr.sharedMesh.boneWeights;
            foreach (BoneWeight bw in meshBoneweight)
            {
                BoneWeight weight = bw;
                // Moves indices past earlier renderers' bones. For example, if the first renderer
                // has 20 bones, the second renderer's index 3 becomes 23, where its bone lands in
                // transforms.
                weight.boneIndex0 += index;
                weight.boneIndex1 += index;
                weight.boneIndex2 += index;
                weight.boneIndex3 += index;
                boneWeights.Add(weight);
            }
            // Growing the offset and appending bones in the same order keeps the weight indices
            // and the transforms list aligned.
            index += smr.bones.Length;
            Transform[] meshBones = smr.bones;
            foreach(Transform bone in meshBones)
            {
                transforms.Add(bone);
            }
            if (smr.material.mainTexture != null)
            {
                textures.Add(smr.GetComponent<Renderer>().material.mainTexture as Texture2D);
            }
            CombineInstance ci = new CombineInstance();
            ci.mesh = smr.sharedMesh;
            vertexCounts[i] = ci.mesh.vertexCount;
            // The matrix into this object's local space is baked into the vertices, so the bind
            // poses below must match that space.
            ci.transform = transform.worldToLocalMatrix * smr.transform.localToWorldMatrix;
            combine.Add(ci);
            // Every source GameObject except this one is destroyed; this object's own renderer is
            // reused below.
            if (smr.gameObject != gameObject) Destroy(smr.gameObject); 
        }
        List<Matrix4x4> bindposes = new List<Matrix4x4>();
        for (int i = 0; i < transforms.Count; i++)
        {
            // Each bind pose is the bone's current pose relative to this object, the space the
            // vertices were baked into, so the merged mesh rests in its present pose.
            bindposes.Add(transforms[i].worldToLocalMatrix * transform.localToWorldMatrix);
        }
        SkinnedMeshRenderer smrNew = GetComponent<SkinnedMeshRenderer>();
        // Reuses this object's renderer or adds one, and gives it a fresh mesh.
        if (smrNew == null) smrNew = gameObject.AddComponent<SkinnedMeshRenderer>();
        smrNew.sharedMesh = new Mesh();
        // Submeshes are merged into one, and transforms are applied, as in Combine.
        smrNew.sharedMesh.CombineMeshes(combine.ToArray(), true, true);
        Material material = new Material(Shader.Find("Diffuse"));
        smrNew.bones = transforms.ToArray();
        // Weights and bind poses are assigned after merging so they follow the offset indices and
        // the order of the collected bones.
        smrNew.sharedMesh.boneWeights = boneWeights.ToArray();
        smrNew.sharedMesh.bindposes = bindposes.ToArray();
        smrNew.sharedMesh.RecalculateBounds();
        // Rebinds the Animator to the changed hierarchy; this needs an Animator on this object.
        animator.Rebind();

    }
    /// <summary>
    /// Same merge as Start, run from the context menu and usable outside play mode.
    /// </summary>
    [ContextMenu("Combine")]
    void Combine()
    {
        SkinnedMeshRenderer[] meshFilters = GetComponentsInChildren<SkinnedMeshRenderer>();
        List<Transform> transforms = new List<Transform>();
        List<BoneWeight> boneWeights = new List<BoneWeight>();
        List<CombineInstance> combine = new List<CombineInstance>();
        List<Texture2D> textures = new List<Texture2D>();
        int count = 0;
        foreach (SkinnedMeshRenderer smr in meshFilters)
        {
            count += smr.sharedMesh.subMeshCount;
        }
        int[] vertexCounts = new int[count];
        int index = 0;
        for (int i = 0; i < meshFilters.Length; i++)
        {
            SkinnedMeshRenderer smr = meshFilters[i];
            BoneWeight[] meshBoneweight = smr.sharedMesh.boneWeights;
            foreach (BoneWeight bw in meshBoneweight)
            {
                BoneWeight weight = bw;
                weight.boneIndex0 += index;
                weight.boneIndex1 += index;
                weight.boneIndex2 += index;
                weight.boneIndex3 += index;
                boneWeights.Add(weight);
            }
            index += smr.bones.Length;
            Transform[] meshBones = smr.bones;
            foreach (Transform bone in meshBones)
            {
                transforms.Add(bone);
            }
            if (smr.material.mainTexture != null)
            {
                textures.Add(smr.GetComponent<Renderer>().material.mainTexture as Texture2D);
            }
            CombineInstance ci = new CombineInstance();
            ci.mesh = smr.sharedMesh;
            vertexCounts[i] = ci.mesh.vertexCount;
            ci.transform = transform.worldToLocalMatrix * smr.transform.localToWorldMatrix;
            combine.Add(ci);
            // Destroy cannot be used outside play mode, so in edit mode the sources are removed
            // after merging with DestroyImmediate.
            if (Application.isPlaying && smr.gameObject != gameObject) Destroy(smr.gameObject);
        }
        List<Matrix4x4> bindposes = new List<Matrix4x4>();
        for (int i = 0; i < transforms.Count; i++)
        {
            bindposes.Add(transforms[i].worldToLocalMatrix * transform.localToWorldMatrix);
        }
        SkinnedMeshRenderer smrNew = GetComponent<SkinnedMeshRenderer>();
        if (smrNew == null) smrNew = gameObject.AddComponent<SkinnedMeshRenderer>();
        smrNew.sharedMesh = new Mesh();
        smrNew.sharedMesh.CombineMeshes(combine.ToArray(), true, true);
        Material material = new Material(Shader.Find("Diffuse"));
        smrNew.sharedMaterial = material;
        smrNew.bones = transforms.ToArray();
        smrNew.sharedMesh.boneWeights = boneWeights.ToArray();
        smrNew.sharedMesh.bindposes = bindposes.ToArray();
        smrNew.sharedMesh.RecalculateBounds();
        if (!Application.isPlaying)
        {
            foreach (SkinnedMeshRenderer smr in meshFilters)
            {
                // The null check skips renderers already destroyed along with an earlier source's
                // GameObject. This object is kept because it holds the merged mesh.
                if (smr != null && smr.gameObject != gameObject) DestroyImmediate(smr.gameObject);
            }
        }
    }
}
