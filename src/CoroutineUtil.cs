/*
 * Yields once per frame until the given number of real-time seconds has passed, whatever
 * Time.timeScale is.
 */
using System.Collections;
using UnityEngine;

public static class CoroutineUtil
{
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }
}
