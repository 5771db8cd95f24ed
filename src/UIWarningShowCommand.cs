/*
 * Creates a new warning popup on every call and places it first among root siblings. When a UI
 * camera exists, it switches the Canvas to camera space behind default-ordered canvases. Then it
 * triggers AWAKE on the view and initialises the view from the WarningPopUpModel payload; a
 * missing view or null payload only logs.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.api;

public class UIWarningShowCommand : BaseCommand
{       
    public override void Execute()
    {                
        UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UICanvasWarningPopUp", typeof(GameObject));
        if (prefab == null)
        {
            Log.Error("Resources.Load  prefab == NULL");
        }
        else
        {
            var tipsGameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            tipsGameObject.transform.position = Vector3.one;
            // Shares the popup's name, so UIPopUpHideCommand's Find can return this object too.
            tipsGameObject.name = "UICanvasPopUp";
            tipsGameObject.transform.SetAsFirstSibling();
            
            UIWarningPopUpView view = tipsGameObject.GetComponent<UIWarningPopUpView>();

            GameObject mainCamera = GameObject.Find("UIMain Camera");
            if (mainCamera != null)
            {
                Camera cam = mainCamera.GetComponent<Camera>();
                Canvas canvasComponent = tipsGameObject.GetComponent<Canvas>();
                if (canvasComponent != null && cam != null)
                {
                    // Set before the camera because worldCamera has no effect while the Canvas is
                    // in ScreenSpaceOverlay mode.
                    canvasComponent.renderMode = RenderMode.ScreenSpaceCamera;
                    canvasComponent.worldCamera = cam;
                    // -1 draws it behind canvases on the same sorting layer that keep the default
                    // order of 0.
                    canvasComponent.sortingOrder = -1;
                }
            }
            
            
            if (view)
            {
                mediationBinder.Trigger(MediationEvent.AWAKE, view);
                // A direct cast: a payload of another type throws, and only null reaches the error
                // branch.
                WarningPopUpModel model = (WarningPopUpModel) eventData.data;
                if (model != null)
                {
                    view.InitWarningPopUp(model);
                }
                else
                {
                    Log.Error("eventData.data == NULL");
                }
            }
            else
            {
                Log.Error("View == NULL");
            }
        }
        Log.Write("PopUpShowCommand");
    }


}
