/*
 * Plays a short bloom flash on the camera: CameraFlare resets and enables bloom, then the Flare
 * coroutine raises the intensity, holds it for the given time, lowers it and switches bloom off
 * again.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class CameraEffects : MonoBehaviour
{
    public static CameraEffects instance;
    public BloomOptimized bloomComponent;
    private float FlareSpeed = 20;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        bloomComponent.enabled = false;
    }

    public void CameraFlare(float time, float intensity)
    {
        bloomComponent.intensity = 0;
        bloomComponent.enabled = true;

        // Stops any flare already running, so a new call starts again from zero and two coroutines
        // never set the intensity at once.
        StopAllCoroutines();
        StartCoroutine(Flare(time, intensity));
    }

    IEnumerator Flare(float time, float intensity)
    {
        float t = 0;
        while (t<1)
        {
            // At speed 20 each ramp lasts about 0.05 s; at 60 fps t rises by about 0.33 per frame,
            // so full intensity comes after three frames.
            t += Time.deltaTime * FlareSpeed;
            bloomComponent.intensity = Mathf.Lerp(0, intensity, t);

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(time);

        while (t > 0)
        {
            t -= Time.deltaTime * FlareSpeed;
            bloomComponent.intensity = Mathf.Lerp(0, intensity, t);

            yield return new WaitForEndOfFrame();
        }

        bloomComponent.intensity = 0;
        bloomComponent.enabled = false;
    }
    
}
