/*
 * Static helpers that attach skinned item meshes to a character rig and merge several skinned
 * renderers into one. InstanciateMesh clones an item prefab, parents its renderers under the rig
 * and remaps each renderer's bones by name through FindBone. FindBone walks the rig depth-first
 * and also accepts the part of a node's name after a ':'. The Combine overloads turn every
 * sub-mesh into a CombineInstance, collect matching rig bones for each renderer, destroy the
 * source objects and rebuild one SkinnedMeshRenderer on a target. The four-argument overload also
 * packs albedo, normal, emission and specular textures into atlases through AtlasCreate and remaps
 * the UVs into them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CharacterCustomization
{
    public class SkinnedMeshTools : Object
    {
        /// <summary>
        /// Returns the clone, or null when the item's prefab has no SkinnedMeshRenderer on itself
        /// or on any child. item.SkinnedMesh ends up holding the last renderer processed, so with
        /// several renderers only the last one is recorded.
        /// </summary>
        public static GameObject InstanciateMesh( GameObject rParent, ItemCustomization item )
        {
            GameObject rChild = (GameObject)Instantiate( item.ItemObject );

            if( rChild == null )
                return null;

            // Renderers on the root object come first, and its children are searched only when the
            // root has none, so a renderer on the root hides any renderers below it.
            SkinnedMeshRenderer[] meshes = rChild.GetComponents<SkinnedMeshRenderer>();

            if( meshes == null || meshes.Length == 0 )
                meshes = rChild.GetComponentsInChildren<SkinnedMeshRenderer>();

            if( meshes == null || meshes.Length == 0 )
            {
                // With no renderer there is nothing to attach, so the clone is removed and null is
                // returned.
                DestroyObject( rChild );
                return null;
            }

            for( int i = 0; i < meshes.Length; ++i )
            {
                SkinnedMeshRenderer mesh = meshes[i];
                item.SkinnedMesh = mesh;

                // Both the renderer's object and the clone's root move under rParent; for a
                // renderer on the root these are the same transform. The local reset of rChild
                // runs once per renderer and gives the same result each time.
                mesh.gameObject.transform.parent = rParent.transform;
                rChild.transform.parent = rParent.transform;
                rChild.transform.localPosition = Vector3.zero;
                rChild.transform.localRotation = Quaternion.identity;
                rChild.transform.localScale = Vector3.one;

                // Bones with no match under rParent keep their old transform, so the new array
                // keeps the old length and bone indices in the mesh stay valid.
                List<Transform> newBones = new List<Transform>( mesh.bones.Length );
                for( int j = 0; j < mesh.bones.Length; j++ )
                {
                    // Matching is by name through FindBone, and the first depth-first hit among
                    // rParent's children wins.
                    Transform bone = FindBone( rParent.transform, mesh.bones[j].name );
                    newBones.Add( bone != null ? bone : mesh.bones[j] );
                }

                // Assign bones
                mesh.bones = newBones.ToArray();
                // The root bone has no fallback: if its name is not found under rParent, rootBone
                // becomes null.
                mesh.rootBone = FindBone( rParent.transform, mesh.rootBone.name );
            }

            // rChild is kept when it carries a renderer itself. Otherwise Destroy is deferred to
            // the end of the frame, so the returned reference is still usable this frame and is
            // destroyed object afterwards.
            if( rChild.GetComponent<SkinnedMeshRenderer>() == null )
                Destroy( rChild );

            return rChild;
        }

        /// <summary>
        /// Merges the given renderers into skinnedTarget's SkinnedMeshRenderer, adding one if it is
        /// absent, and returns skinnedTarget. Each source renderer's game object is destroyed, and
        /// bones are looked up by exact name among root and all its descendants. The four texture
        /// lists get one entry per renderer, null where a texture or property is missing, so entry
        /// j lines up with uvList[j].
        /// </summary>
        public static Transform Combine(Transform root, Transform skinnedTarget, SkinnedMeshRenderer[] skinnedItem, Shader shader)
        {
            float time = Time.realtimeSinceStartup;

            List<CombineInstance> combineInstances = new List<CombineInstance>();
            List<Material> materials = new List<Material>();
            Material newMaterial = null;
            List<Transform> bones = new List<Transform>();

            Transform[] transforms = root.GetComponentsInChildren<Transform>();

            List<Texture2D> AlbedoTextures = new List<Texture2D>();
            List<Texture2D> NormalTextures = new List<Texture2D>();
            List<Texture2D> EmissionTextures = new List<Texture2D>();
            List<Texture2D> SpecularTextures = new List<Texture2D>();

            int textureSizeW = 0;
            int textureSizeH = 0;
            int uvCount = 0;

            List<Vector2[]> uvList = new List<Vector2[]>();

            foreach (SkinnedMeshRenderer smr in skinnedItem)
            {
                if (newMaterial == null)
                    newMaterial = Instantiate(smr.sharedMaterial) as Material;

                List<Vector2> smrUV = new List<Vector2>();
                // Each sub-mesh becomes its own CombineInstance; because mergeSubMeshes is true
                // below, they all end up as one sub-mesh in the result.
                for (int sub = 0; sub < smr.sharedMesh.subMeshCount; sub++)
                {
                    CombineInstance ci = new CombineInstance();

                    ci.mesh = smr.sharedMesh;
                    ci.subMeshIndex = sub;

                    combineInstances.Add(ci);
                    // Each instance copies all of the mesh's vertices, so its UVs repeat as often.
                    smrUV.AddRange(smr.sharedMesh.uv);
                }

                // uvList gets one block per renderer, in the same order as the CombineInstances,
                // so the blocks together follow the combined mesh's vertex order. Example: a mesh
                // with 100 vertices and 2 sub-meshes adds 200 UVs here.
                uvList.Add(smrUV.ToArray());
                uvCount += smrUV.Count;

                // Renderer.material makes a per-renderer material instance on first access. A main
                // texture that is not a Texture2D turns into null through the cast, and
                // AtlasCreate then treats it as missing.
                if (smr.GetComponent<Renderer>().material.mainTexture != null)
                {
                    AlbedoTextures.Add(smr.GetComponent<Renderer>().material.mainTexture as Texture2D);
                }
                else
                    AlbedoTextures.Add(null);

                // HasProperty only checks the shader, so a property that exists but has no texture
                // set still adds null.
                if (smr.GetComponent<Renderer>().material.HasProperty("_BumpMap"))
                {
                    NormalTextures.Add(smr.GetComponent<Renderer>().material.GetTexture("_BumpMap") as Texture2D);
                }
                else
                    NormalTextures.Add(null);

                if (smr.GetComponent<Renderer>().material.HasProperty("_Illum"))
                {
                    EmissionTextures.Add(smr.GetComponent<Renderer>().material.GetTexture("_Illum") as Texture2D);
                }
                else
                    EmissionTextures.Add(null);

                if (smr.GetComponent<Renderer>().material.HasProperty("_SpecMap"))
                {
                    SpecularTextures.Add(smr.GetComponent<Renderer>().material.GetTexture("_SpecMap") as Texture2D);
                }
                else
                    SpecularTextures.Add(null);

                // Bones are appended renderer by renderer in source order. Names must match
                // exactly here, without FindBone's handling of ':'.
                foreach (Transform bone in smr.bones)
                    foreach (Transform transform in transforms)
                    {
                        if (transform.name != bone.name) continue;
                        else
                        {
                            bones.Add(transform);
                            break;
                        }
                    }

                // The source object is destroyed at the end of the frame, after its mesh, UVs and
                // textures have been read into the lists.
                Destroy(smr.gameObject);
            }
            //add a skinnedMeshRenderer to our object
            SkinnedMeshRenderer renderer = skinnedTarget.gameObject.GetComponent<SkinnedMeshRenderer>();

            if (!renderer)
                renderer = skinnedTarget.gameObject.AddComponent<SkinnedMeshRenderer>();


            //merge all the mesh according to the combineInstances array
            renderer.sharedMesh = new Mesh();
            // mergeSubMeshes true yields one sub-mesh, and useMatrices false keeps each source
            // mesh's vertices without applying any transform.
            renderer.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, false);

            //assign our new mesh bone list to this skinedmeshrender
            renderer.bones = bones.ToArray();

            // A fresh material built from shader replaces the per-renderer ones. All four atlases
            // use AtlasCreate's default starting size of 256x256.
            renderer.material = new Material(shader);
            Vector2[] newUV;
            Vector2[] unusedUV;
            //atlas all textures in one
            renderer.material.mainTexture = AtlasCreate(AlbedoTextures.ToArray(), out newUV, uvList, uvCount);
            // The UVs applied to the mesh come from the albedo atlas; all four are laid out from
            // the same uvList.
            renderer.material.SetTexture("_BumpMap", AtlasCreate(NormalTextures.ToArray(), out unusedUV, uvList, uvCount));
            renderer.material.SetTexture("_Illum", AtlasCreate(EmissionTextures.ToArray(), out unusedUV, uvList, uvCount));
            renderer.material.SetTexture("_SpecMap", AtlasCreate(SpecularTextures.ToArray(), out unusedUV, uvList, uvCount));

            //assign new uv array to our final renderer
            renderer.sharedMesh.uv = newUV;

            // Elapsed time in milliseconds since this call began, measured in real time so the
            // time scale does not affect it.
            Log.Write(string.Format("combine meshes takes : {0} ms", (Time.realtimeSinceStartup - time) * 1000.0f));

            return skinnedTarget;
        }


        /// <summary>
        /// Merges every SkinnedMeshRenderer under root, including one on root itself, into a
        /// renderer on root and returns root. Renderers on other objects are destroyed, while the
        /// one on root is kept and gets its mesh and bones replaced. Only renderers with a main
        /// texture add to textures, and a 1024x512 texture is packed from them.
        /// </summary>
        public static Transform Combine(Transform root)
        {
            float time = Time.realtimeSinceStartup;

            List<CombineInstance> combineInstances = new List<CombineInstance>();
            List<Material> materials = new List<Material>();
            Material newMaterial = null;
            List<Transform> bones = new List<Transform>();

            Transform[] transforms = root.GetComponentsInChildren<Transform>();

            List<Texture2D> textures = new List<Texture2D>();

            int textureSizeW = 0;
            int textureSizeH = 0;
            int uvCount = 0;

            List<Vector2[]> uvList = new List<Vector2[]>();

            foreach (SkinnedMeshRenderer smr in root.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                for (int sub = 0; sub < smr.sharedMesh.subMeshCount; sub++)
                {
                    CombineInstance ci = new CombineInstance();

                    ci.mesh = smr.sharedMesh;
                    ci.subMeshIndex = sub;

                    combineInstances.Add(ci);
                }

                uvList.Add(smr.sharedMesh.uv);
                // Unlike the four-argument overload, each renderer's UV block is added once, not
                // once per sub-mesh.
                uvCount += smr.sharedMesh.uv.Length;

                if (smr.GetComponent<Renderer>().material.mainTexture != null)
                {
                    textures.Add(smr.GetComponent<Renderer>().material.mainTexture as Texture2D);
                    textureSizeW += smr.GetComponent<Renderer>().material.mainTexture.width;
                    textureSizeH += smr.GetComponent<Renderer>().material.mainTexture.height;
                }

                foreach (Transform bone in smr.bones)
                    foreach (Transform transform in transforms)
                    {
                        if (transform.name != bone.name) continue;
                        else
                        {
                            bones.Add(transform);
                            break;
                        }
                    }

                // The renderer on root survives so that it can receive the combined mesh below.
                if (smr.gameObject != root.gameObject)
                    Destroy(smr.gameObject);
            }
            //add a skinnedMeshRenderer to our object
            SkinnedMeshRenderer renderer = root.gameObject.GetComponent<SkinnedMeshRenderer>();

            if (!renderer)
                renderer = root.gameObject.AddComponent<SkinnedMeshRenderer>();


            //merge all the mesh according to the combineInstances array
            renderer.sharedMesh = new Mesh();
            renderer.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, false);

            //assign our new mesh bone list to this skinedmeshrender
            renderer.bones = bones.ToArray();

            //atlas all textures in one
            Texture2D atlasTexture = new Texture2D(1024, 512);
            // PackTextures returns one Rect per packed texture, in 0..1 atlas coordinates, with
            // zero padding.
            Rect[] uvArray = atlasTexture.PackTextures(textures.ToArray(), 0);

            Vector2[] newUV = new Vector2[uvCount];
            int j = 0;
            Log.Write(string.Format("combine meshes takes : {0} ms", (Time.realtimeSinceStartup - time) * 1000.0f));
            return root;
        }


        /// <summary>
        /// Searches the descendants of rParent but not rParent itself, one child after another, and
        /// returns the first depth-first match or null. Example: looking for "Spine" under a rig
        /// whose first child is "Armature" finds "Armature/Rig:Spine" through FindChildBone's ':'
        /// rule.
        /// </summary>
        public static Transform FindBone(Transform rParent, string rBoneName)
        {
            Transform tFound = null;

            for (int i = 0; i < rParent.transform.childCount; ++i)
            {
                tFound = FindChildBone(rParent.transform.GetChild(i), rBoneName);
                if (tFound != null)
                    return tFound;
            }

            return tFound;
        }

        /// <summary>
        /// A node matches when its full name equals rBoneName, or when the text after its first ':'
        /// does, so "Rig:Spine" matches "Spine". Otherwise the search recurses into its children in
        /// order.
        /// </summary>
        private static Transform FindChildBone(Transform rParent, string rBoneName)
        {
            if (rParent.name == rBoneName)
                return rParent;

            int nPart = rParent.name.IndexOf(':');

            if (nPart >= 0)
            {
                string rModifedName = rParent.name.Substring(nPart + 1);

                if (rModifedName == rBoneName)
                    return rParent;
            }

            for (int i = 0; i < rParent.transform.childCount; ++i)
            {
                Transform tFound = FindChildBone(rParent.transform.GetChild(i), rBoneName);

                if (tFound != null)
                    return tFound;
            }

            return null;
        }

        /// <summary>
        /// Destroys the renderer's whole game object at once, with allowDestroyingAssets set to
        /// true. A null renderer only writes a log line.
        /// </summary>
        public static void DestroyMesh(SkinnedMeshRenderer mesh)
        {
            if ((mesh != null) && (mesh.gameObject != null))
            {
                DestroyImmediate(mesh.gameObject, true);
            }
            else Log.Write("Ошибка при уничтожении SkinnedMeshRender");
        }

        /// <summary>
        /// Packs the non-null textures into a new texture and writes, for each renderer's UV block,
        /// its UVs scaled into that texture's packed rectangle. textures, uvList and the blocks in
        /// atlasUVs are parallel by index, and uvCount must equal the total length of uvList.
        /// Example: xMin 0.5, xMax 1 and a source u of 0.25 give 0.5 + 0.25 * 0.5 = 0.625.
        /// </summary>
        private static Texture2D AtlasCreate(Texture2D[] textures, out Vector2[] atlasUVs, List<Vector2[]> uvList, int uvCount, int wight = 256, int height = 256)
        {
            Texture2D newTexture = new Texture2D(wight, height);

            // Null entries keep their place in textures but are left out of the atlas.
            List<Texture2D> packed = new List<Texture2D>();
            // rectIndex maps a texture slot to its Rect in uvs, or to -1 for null. Example:
            // textures {A, null, B} give rectIndex {0, -1, 1}.
            int[] rectIndex = new int[textures.Length];
            for (int t = 0; t < textures.Length; t++)
            {
                rectIndex[t] = textures[t] != null ? packed.Count : -1;
                if (textures[t] != null)
                    packed.Add(textures[t]);
            }

            //Create new texture.
            Rect[] uvs = newTexture.PackTextures(packed.ToArray(), 0);

            // Entries not written below stay (0,0), because a new Vector2 array starts zeroed.
            atlasUVs = new Vector2[uvCount];

            int uvIndex = 0;

            // Texture j belongs to UV block uvList[j]; a block without a texture keeps zero UVs.
            for (int j = 0; j < textures.Length; j++)
            {
                if (rectIndex[j] < 0)
                {
                    // A skipped block still moves uvIndex forward, so later blocks land at their
                    // own offsets.
                    uvIndex += uvList[j].Length;
                    continue;
                }

                foreach (Vector2 uv in uvList[j])
                {
                    atlasUVs[uvIndex].x = Mathf.Lerp(uvs[rectIndex[j]].xMin, uvs[rectIndex[j]].xMax, uv.x);
                    atlasUVs[uvIndex].y = Mathf.Lerp(uvs[rectIndex[j]].yMin, uvs[rectIndex[j]].yMax, uv.y);

                    uvIndex++;
                }
            }

            return newTexture;
        }
    }

}
