/*
 * Handles a press on one quick-time element and flies it to the parallel-world marker. A press
 * plays a sound and then depends on the element's color. If the color matches the active color, it
 * adds a point. If the element is black, it takes a point away. In both of those cases the press
 * stops speedsterCourutine and starts the flight. Any other color destroys the element at once.
 * Mouse clicks and pointer events follow the same logic. The flight reparents the element to the
 * quick-time panel and moves it until it arrives, stalls or would overshoot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class QuickTimeEnergy : MonoBehaviour
{
    /// <summary>
    /// Public and never assigned in this class; when set, a scoring or black press stops it before
    /// the flight starts.
    /// </summary>
    public IEnumerator speedsterCourutine = null;
    public UIQuickTimeView.SkillColorState activeSkillColorState = UIQuickTimeView.SkillColorState.black;
    /// <summary>
    /// Compared with activeSkillColorState on each press to choose between scoring, penalty and
    /// removal.
    /// </summary>
    public UIQuickTimeView.SkillColorState thisSkillColorState = UIQuickTimeView.SkillColorState.black;
    // Use this for initialization
    void Start()
    {

    }

    void OnMouseDown()
    {
        SFXManager.PlaySFX("UIpressNeutral");
        if (thisSkillColorState == activeSkillColorState)
        {
            Log.Write("Той самий скілл YYYra-----------------------------");
            Log.Write(thisSkillColorState.ToString());
            // A matching color dispatches +1 to the quick-time point counter.
            MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldQuickTimeAddPoints, 1);
            if (speedsterCourutine != null)
            {
                StopCoroutine(speedsterCourutine);
                Log.Write("speedster cor is close");
            }
            else
            {
                Log.Write("speedster cor is null");
            }
            StartCoroutine(goToParralelWorldButton());
        }
        else if (thisSkillColorState == UIQuickTimeView.SkillColorState.black)
        {
            Log.Write("BLACK-----------------------------");
            if (speedsterCourutine != null)
            {
                StopCoroutine(speedsterCourutine);
                Log.Write("speedster cor is close");
            }
            else
            {
                Log.Write("speedster cor is null");
            }
            // A black element costs one point but still flies to the parallel world.
            MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldQuickTimeAddPoints, -1);
            StartCoroutine(goToParralelWorldButton());
            Log.Write(thisSkillColorState.ToString());

        }
        else
        {
            Log.Write(thisSkillColorState.ToString());
            // Any other color removes the element immediately with no score change.
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// Takes a press delivered as PointerEventData and gives the same three outcomes as
    /// OnMouseDown.
    /// </summary>
    public void OnPointerDownDelegate(PointerEventData data)
    {
        SFXManager.PlaySFX("UIpressNeutral");
        if (thisSkillColorState == activeSkillColorState)
        {
            Log.Write("Той самий скілл YYYra-----------------------------");
            Log.Write(thisSkillColorState.ToString());
            MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldQuickTimeAddPoints, 1);
            if (speedsterCourutine != null)
            {
                StopCoroutine(speedsterCourutine);
                Log.Write("speedster cor is close");
            }
            else
            {
                Log.Write("speedster cor is null");
            }
            StartCoroutine(goToParralelWorldButton());
        }
        else if (thisSkillColorState == UIQuickTimeView.SkillColorState.black)
        {
            Log.Write("BLACK-----------------------------");
            if (speedsterCourutine != null)
            {
                StopCoroutine(speedsterCourutine);
                Log.Write("speedster cor is close");
            }
            else
            {
                Log.Write("speedster cor is null");
            }
            MainContextView.DispatchStrangeEvent(EventGlobal.E_ParalelWorldQuickTimeAddPoints, -1);
            StartCoroutine(goToParralelWorldButton());
            Log.Write(thisSkillColorState.ToString());

        }
        else
        {
            Log.Write(thisSkillColorState.ToString());
            Destroy(this.gameObject);
        }
    }
    IEnumerator goToParralelWorldButton()
    {
        UIQuickTimeView quickTimepanel = UIQuickTimeView.FindObjectOfType<UIQuickTimeView>();
        gameObject.transform.SetParent(quickTimepanel.gameObject.transform);
        // Dropping the Rigidbody2D keeps physics from moving the element while this loop moves it.
        Destroy(gameObject.GetComponent<Rigidbody2D>());
        Vector3 _lastPos = gameObject.transform.position;
        // Runs until the element is within 2 units of the dummy (squared distance 4), or is
        // destroyed; Destroy takes effect at frame end, so the null check ends the loop on the
        // next pass.
        while (gameObject != null && (gameObject.transform.position - quickTimepanel.ParallelWorldDummy.transform.position).sqrMagnitude > 4)
        {
            float _curDist = Time.deltaTime * 2000;
            // The step is 2000 units per second; at 60 fps that is about 33.3 units, so the
            // element is destroyed once it is closer than one step rather than overshooting.
            if (_curDist * _curDist > (gameObject.transform.position - quickTimepanel.ParallelWorldDummy.transform.position).sqrMagnitude)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, quickTimepanel.ParallelWorldDummy.transform.position, Time.deltaTime * 2000);
                // Moving less than 1 unit in a frame counts as stalled, and the element is
                // removed.
                if ((_lastPos - gameObject.transform.position).sqrMagnitude < 1)
                {
                    Destroy(gameObject);
                }
                _lastPos = gameObject.transform.position;
            }
            yield return new WaitForEndOfFrame();
        }
        // Catches an element that reached the 2-unit radius without being destroyed inside the
        // loop.
        if (gameObject != null)
            Destroy(gameObject);
    }

}
