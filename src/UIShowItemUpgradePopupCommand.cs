/*
 * Locates the popup by name. On creation it loads the prefab, stores its Canvas statically without
 * assigning a camera, and calls only InitView, and only when a mediation binder exists. On the
 * existing path it does not check the binder: it reinitialises the view, then re-enables the
 * stored Canvas, logging if that Canvas was never set.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.api;

/// <summary>
/// Opens the item upgrade popup and initialises it with the item payload, whether a new
/// instance is created or an existing one is shown again.
/// </summary>
public class UIShowItemUpgradePopupCommand : BaseCommand
{    
	/// <summary>
	/// Set only by the creation branch; the re-show branch relies on it to make the popup visible
	/// again.
	/// </summary>
	public static Canvas convas = null;    
    public override void Execute()
    {
        
        GameObject _UIItenUpgradePopUp = GameObject.Find("UIItenUpgradePopUp");

        if (_UIItenUpgradePopUp == null)
        {
            UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UIItenUpgradePopUp", typeof(GameObject));
            if (prefab == null)
            {
                Debug.LogError("Resources.Load  prefab == NULL");
                return;
            }
            
            var tipsGameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            tipsGameObject.transform.position = Vector3.one;
            // This name is what both this command's Find and the hide command look for.
            tipsGameObject.name = "UIItenUpgradePopUp";
            convas = tipsGameObject.GetComponent<Canvas>();
            
            if (mediationBinder != null)
            {
                UIItenUpgradePopUpView viewMakerInit = tipsGameObject.transform.GetComponent<UIItenUpgradePopUpView>();
                if (viewMakerInit)
                {
                    // A direct cast: a payload of another type throws, while null only logs.
                    ItemTransferModel model = (ItemTransferModel) eventData.data;
                    if (model != null)
                    {
                        viewMakerInit.InitView(model);
                    }
                    else
                    {
                        Log.Write("ItemModel == null");
                    }
                }
                else
                {
                    Debug.LogError("UIItenUpgradePopUp == NULL");
                }
                
            }
        }
        else
        {
            
            // Re-showing an existing popup calls InitView and LoadView again with the current payload.
            UIItenUpgradePopUpView existingView = _UIItenUpgradePopUp.GetComponent<UIItenUpgradePopUpView>();
            if (existingView)
            {
                ItemTransferModel existingModel = (ItemTransferModel) eventData.data;
                if (existingModel != null)
                {
                    existingView.InitView(existingModel);
                    existingView.LoadView();
                }
            }
            // The view is refreshed before its Canvas is re-enabled, so the popup appears with the
            // new item data.
            if (convas != null)
            {
                convas.enabled = true;
            }
            else
            {
                Debug.LogError("convas UIItenUpgradePopUp == NULL");
            }
        }

    }
}
