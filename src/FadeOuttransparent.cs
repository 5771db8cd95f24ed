/*
 * Once FadeOutPlay is called, waits delay seconds, then lowers the renderer's tint color alpha
 * each frame by deltaTime/speed until it reaches zero; speed 2 fades full alpha in about two
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class FadeOuttransparent : MonoBehaviour {
    public float delay;
    public float speed = 1f;

    public void FadeOutPlay()
    {
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(delay);
        Color c = GetComponent<Renderer>().material.GetColor("_TintColor");
        while (GetComponent<Renderer>().material.GetColor("_TintColor").a > 0)
        {
            c.a -= Time.deltaTime * (1/speed);
            GetComponent<Renderer>().material.SetColor("_TintColor", c);
            yield return null;
        }
    }
}
