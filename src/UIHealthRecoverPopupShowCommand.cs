/*
 * Shows the health recovery popup. A new instance is loaded from Resources, named, and its Canvas
 * stored in the static field, without any camera assignment, unlike most screens here. An existing
 * instance has that stored Canvas re-enabled. The view lookup only checks that the component is
 * present.
 */
using UnityEngine;
using strange.extensions.mediation.api;

public class UIHealthRecoverPopupShowCommand : BaseCommand
{       
	/// <summary>
	/// Static, so a later call's re-enable branch can reach the Canvas of the instance created
	/// earlier.
	/// </summary>
	public static Canvas convas = null;    
    public override void Execute()
    {                
        
        GameObject _UIHealthRecoveryPopUp = GameObject.Find("UIHealthRecoveryPopUp");

        if (_UIHealthRecoveryPopUp == null)
        {
            // With no System import in this file, Object here resolves to UnityEngine.Object.
            Object prefab = Resources.Load("Prefabs/UI/UIHealthRecoveryPopUp", typeof(GameObject));
            if (prefab == null)
            {
                Debug.LogError("Resources.Load  prefab == NULL");
                return;
            }
            
            var tipsGameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            tipsGameObject.transform.position = Vector3.one;
            // The name must match the string the hide command passes to GameObject.Find.
            tipsGameObject.name = "UIHealthRecoveryPopUp";
            convas = tipsGameObject.GetComponent<Canvas>();

            if (mediationBinder != null)
            {
                UIHealthRecoverPopupView viewMakerInit = 
                    tipsGameObject.transform.GetComponent<UIHealthRecoverPopupView>();
                if (viewMakerInit)
                {
                    
                }
                else
                {
                    Debug.LogError("UIHealthRecoveryPopUp == NULL");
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
                Debug.LogError("convas UIHealthRecoveryPopUp == NULL");
            }
        }

    }
}
