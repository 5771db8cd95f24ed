/*
 * Plays the configured sound once on Start, attached to this object's transform.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

#pragma warning disable 0168

public class PlaySFXToGameObject : MonoBehaviour
{
#region Fields

[SerializeField]
private string keySound;

#endregion

#region Methods

// Use this for initialization
void Start ()  
{
    SFXManager.PlaySFX(keySound, transform);
}

#endregion
}
