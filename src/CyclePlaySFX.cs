/*
 * Repeatedly plays one SFXManager sound key on this object's transform, starting only when a key
 * is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

#pragma warning disable 0168

public class CyclePlaySFX : MonoBehaviour
{
#region Fields

[SerializeField]
private string key;
[SerializeField]
private bool sound3D = false;
[SerializeField]
private float timeCycle = 1f;
[SerializeField]
private float maxDistance = 500f;

#endregion

#region Methods

// Use this for initialization
void Start () 
{
    if(!string.IsNullOrEmpty(key)) {
        // A negative interval becomes zero, which plays the sound every frame; a negative
        // maxDistance resets to 500.
        if(timeCycle < 0) timeCycle = 0f;
        if(maxDistance < 0) maxDistance = 500f;
        StartCoroutine(Cycle());
    }
}

IEnumerator Cycle()
{
    while(true) {

        SFXManager.PlaySFX(key, transform);
        
        // E.g. timeCycle 1.5 plays at once, then every 1.5 seconds.
        if(timeCycle > 0) yield return new WaitForSeconds(timeCycle);
        else yield return null;
    }
}

void Destroy()
{
    StopCoroutine(Cycle());
}

#endregion
}
