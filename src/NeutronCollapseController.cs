/*
 * Waits waitTime seconds after this component starts, 5.5 by default, then activates loopFx once.
 * It never turns it off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NeutronCollapseController : MonoBehaviour
{
    [SerializeField]
    private GameObject loopFx;
    [SerializeField]
    private float waitTime = 5.5f;

    void Start()
    {
        StartCoroutine(WaitForLoop(waitTime));
    }

    private IEnumerator WaitForLoop(float time)
    {
        yield return new WaitForSeconds(time);

        loopFx.SetActive(true);
    }
}
