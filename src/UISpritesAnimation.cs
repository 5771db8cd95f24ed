/*
 * Loops the sprites on this object's Image for as long as it stays enabled. Playback starts on
 * enable only when sprites exist, PlayOnStart is set and an Image is found, and it stops on
 * disable.
 */
using UnityEngine;

public class UISpritesAnimation : MonoBehaviour
{
    public Sprite[] sprites;

    public bool PlayOnStart = true;
    public float frame = 32f;

    public UnityEngine.UI.Image image { get; private set; }
    public int lastindex { get; private set; }

    private void OnEnable()
    {
        image = gameObject.GetComponent<UnityEngine.UI.Image>();
        if (sprites.Length > 0 && PlayOnStart && image != null)
        {
            StartCoroutine(AnimTexture());
        }
    }

    private void OnDisable()
    {
        // Stop all Coroutines.
        StopAllCoroutines();
    }

    private System.Collections.IEnumerator AnimTexture()
    {
        while (true)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                lastindex = i;
                image.sprite = sprites[i];
                // frame is frames per second: 32 gives 1/32 = 0.03125 s per sprite, in scaled
                // time.
                yield return new WaitForSeconds(1 / frame);
            }
        }
    }
}
