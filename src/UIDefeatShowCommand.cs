/*
 * Shows the defeat screen. When none is active it loads the prefab, instantiates it, names it,
 * keeps its Canvas statically and assigns the UI camera. When one exists it re-enables that stored
 * Canvas. Errors go to Debug.LogError rather than the Log class used elsewhere.
 */
using UnityEngine;
using System;

public class UIDefeatShowCommand : BaseCommand
{        
    
	public static Canvas convas = null;
    
    public override void Execute()
    {
        
        GameObject _UIDefeat = GameObject.Find("UIDefeat");

        if (_UIDefeat == null)
        {
            UnityEngine.Object prefab = Resources.Load("Prefabs/UI/UIDefeat", typeof(GameObject));
            if (prefab == null)
            {
                Debug.LogError("Resources.Load  prefab == NULL");
                return;
            }
            
            var tipsGameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            tipsGameObject.transform.position = Vector3.one;
            tipsGameObject.name = "UIDefeat";
            convas = tipsGameObject.GetComponent<Canvas>();

            // The worldCamera is set only when an object named UIMain Camera is active and has a
            // Camera; otherwise the Canvas keeps the prefab's setting.
            if (GameObject.Find("UIMain Camera") != null && GameObject.Find("UIMain Camera").GetComponent<Camera>() != null)
            {
                convas.worldCamera = GameObject.Find("UIMain Camera").GetComponent<Camera>();
            }
            
            if (mediationBinder != null)
            {
                // The view is fetched only to confirm the prefab carries UIDefeatView; nothing
                // else is done with it.
                UIDefeatView viewMakerInit = tipsGameObject.GetComponent<UIDefeatView>();
                if (viewMakerInit)
                {
                    
                }
                else
                {
                    Debug.LogError("ViewUIDefeat == NULL");
                }
                
            }
        }
        else
        {
            
            if (convas != null)
            {
                convas.enabled = true;
            }
            else
            {
                Debug.LogError("convas UIDefeat == NULL");
            }
        }

    }
}
