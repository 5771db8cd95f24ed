/*
 * Merges every enabled child mesh into one mesh on this object at start. The diffuse textures are
 * packed into one atlas, each mesh's UVs are moved into its region of that atlas, and the meshes
 * are combined in world space while the children are switched off. All merged parts then share one
 * Standard material.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combiner : MonoBehaviour {
	Texture2D packedTextureDifuse;
	Texture2D packedTextureLight;
	Texture2D packedTextureNormal;


	// Use this for initialization
	void Start () {
		var newMat = new Material(Shader.Find("Standard"));

		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		List<MeshFilter> meshActiveList = new List<MeshFilter>() ;
		foreach (MeshFilter meshFilter in meshFilters) {
			if(meshFilter.gameObject.GetComponent<MeshRenderer>() != null && 
			     meshFilter.gameObject.GetComponent<MeshRenderer>().enabled == true)
			{
				Log.Write(meshFilter.gameObject.name);
				meshActiveList.Add(meshFilter);
			}
		}
		MeshFilter[] meshFilterArray = meshActiveList.ToArray();

		Texture2D [] textureArray = new Texture2D [meshFilterArray.Length];
		Texture2D [] textureArrayLight = new Texture2D [meshFilterArray.Length];
		Texture2D [] textureArrayNormal = new Texture2D [meshFilterArray.Length];
		// Entries line up by index with meshFilterArray, so texture i and packingResult[i] both
		// belong to mesh i.
		for(int i =0; i < meshFilterArray.Length; i++)
		{
			if(meshFilterArray[i].gameObject.GetComponent<Renderer>() != null)
			{
				textureArray[i] = (Texture2D) meshFilterArray[i].gameObject.GetComponent<Renderer>().material.GetTexture("_MainTex");
			}
		}

		packedTextureDifuse = new Texture2D(2048,2048);
		// Returns one rect per texture in 0–1 UV space, with no padding and an atlas of at most
		// 2048 pixels.
		Rect[] packingResult = packedTextureDifuse.PackTextures (textureArray, 0, 2048);
		newMat.SetTexture ("_MainTex", packedTextureDifuse);

		for(int i =0; i < meshFilterArray.Length; i++)
		{
			meshFilterArray[i].gameObject.GetComponent<Renderer>().material = newMat;
			Log.Write(i.ToString());
			Log.Write("Length = " + meshFilterArray.Length);

			var meshUVs = meshFilterArray[i].mesh.uv;
			var newUVs = new Vector2[meshUVs.Length];
			for (int j = 0; j < meshUVs.Length; j++) {
				// Scales and offsets each UV into its rect; with rect x 0.5, y 0, width 0.5,
				// height 0.5, UV (1, 1) becomes (1, 0.5).
				newUVs[j] = new Vector2((meshUVs[j].x * packingResult[i].width) + packingResult[i].x, (meshUVs[j].y * packingResult[i].height) + packingResult[i].y);
			}
			meshFilterArray[i].mesh.uv = newUVs;
		}

		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>();

		MeshFilter[] filters = meshFilterArray;

		CombineInstance[] combine = new CombineInstance[filters.Length];
		for(int i = 0; i < filters.Length; i++)
		{
			combine[i].mesh = filters[i].sharedMesh;
			// Vertices are baked in world space, which is why this object is moved to the origin
			// at the end.
			combine[i].transform = filters[i].transform.localToWorldMatrix;
			filters[i].gameObject.active = false;
		}
		transform.GetComponent<MeshFilter> ().mesh = new Mesh();
		transform.GetComponent<MeshFilter> ().mesh.CombineMeshes (combine);
		transform.gameObject.active = true;
		transform.GetComponent<MeshRenderer>().sharedMaterial =  newMat;

		gameObject.transform.position = Vector3.zero;
	}
}
