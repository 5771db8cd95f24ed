/*
 * Pulses the glow intensity of the shared material between from and to, at speed units per second.
 * It first rises, then falls and rises in turn, with a 0.2 s pause at each end.
 */
using UnityEngine;
using System.Collections;

public class GlowPulsating : MonoBehaviour
{
    private Material currMat;
    /// <summary>
    /// Static, so every instance shares it: each Start clears it, and after the 0.2 s wait the
    /// first coroutine to resume sets it while the rest exit, leaving one animator.
    /// </summary>
    static bool onlyCourutine = false;
    public float from;
    public float to = 0.67f;
    public float speed = 1f;

    void Start()
    {
        onlyCourutine = false;

        // Because this is sharedMaterial, the changes reach every renderer that uses this
        // material, so a single coroutine drives them all.
        currMat = GetComponent<Renderer>().sharedMaterial;
        StartCoroutine(anim());
    }

    IEnumerator anim()
    {
        yield return new WaitForSeconds(.2f);

        if (onlyCourutine)
            yield break;

        onlyCourutine = true;

        while (currMat.GetFloat("_GlowIntensity") < to)
        {
            currMat.SetFloat("_GlowIntensity", currMat.GetFloat("_GlowIntensity") + Time.deltaTime * speed);
            yield return new WaitForEndOfFrame();
        }

        while (true)
        {
            if (currMat.GetFloat("_GlowIntensity") >= to)
            {
                while (currMat.GetFloat("_GlowIntensity") > from)
                {
                    currMat.SetFloat("_GlowIntensity", currMat.GetFloat("_GlowIntensity") - Time.deltaTime * speed);
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                if (currMat.GetFloat("_GlowIntensity") <= from)
                {
                    while (currMat.GetFloat("_GlowIntensity") < to)
                    {
                        currMat.SetFloat("_GlowIntensity", currMat.GetFloat("_GlowIntensity") + Time.deltaTime * speed);
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
            yield return new WaitForSeconds(.2f);
        }
    }
}
