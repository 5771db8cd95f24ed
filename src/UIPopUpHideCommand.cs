/*
 * Destroys the object found by the name UICanvasPopUp. Its Canvas is not disabled first, so it
 * stays visible until Unity removes it at the end of the frame. The view lookup only logs when the
 * component is missing. The warning command gives its instance the same name, so Find may return a
 * warning popup.
 */
using UnityEngine;
using System;

public class UIPopUpHideCommand : BaseCommand
{
    public override void Execute()
    {                              
        GameObject o = GameObject.Find("UICanvasPopUp");
        if (o == null)
        {
            Log.Error("GameObject.Find UICanvasPopUp == NULL");
        }
        else
        {
            if (mediationBinder != null)
            {
                UIPopUpView view = o.GetComponent<UIPopUpView>();
                if (view)
                {
                    
                }
                else
                {
                    Log.Error("View == NULL");
                }                    
            }
            UnityEngine.Object.Destroy(o);
        }
        Log.Write("PopUpHideCommand");
    }

}
