/*
 * Hides the active panel's tooltip immediately. When the payload is a Lep, it starts a coroutine
 * through the injected executor. That coroutine waits for the end of the frame, then clears
 * clampingLep on that Lep and on any Lep attached to the panel's Midbutton.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using UnityEngine;

public class UIHideClampingLepCommand : BaseCommand
{
    /// <summary>
    /// Kept in a field because the coroutine runs after Execute returns and still needs the
    /// payload.
    /// </summary>
    private Lep model;
    [Inject]
    public IExecutor coroutineExecutor { get; private set; }

    public override void Execute()
    {
        if (ActivePanelController.instance != null && ActivePanelController.instance.toolTip != null)
        {
            ActivePanelController.instance.toolTip.gameObject.SetActive(false);
        }

        model = eventData.data as Lep;
        if (model != null)
        {      
           coroutineExecutor.Execute(Wait());
        }
    }

    IEnumerator Wait()
    {
        // WaitForEndOfFrame resumes after the current frame has rendered, so both flags are
        // cleared only at that point.
        yield return new WaitForEndOfFrame();
        model.clampingLep = false;

        if (ActivePanelController.instance.Midbutton != null)
        {
            Lep l = ActivePanelController.instance.Midbutton.GetComponent<Lep>();
            if (l != null)
            {
                l.clampingLep = false;
            }
        }
    }
}
