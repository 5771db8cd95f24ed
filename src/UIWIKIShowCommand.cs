/*
 * Shows the wiki screen. When no UIWiki object exists, it instantiates the prefab and records its
 * root Canvas in the static convas. When one exists, it re-enables the recorded canvas, logging an
 * error if none was recorded.
 */
using UnityEngine;

public class UIWIKIShowCommand : BaseCommand
{
    /// <summary>
    /// Static and shared across runs. It is filled only by the instantiate branch of this command.
    /// </summary>
    public static Canvas convas = null;

    public override void Execute()
    {
        var UIMainUI = GameObject.Find("UIWiki");
        if (!UIMainUI)
        {
            var prefab = Resources.Load("Prefabs/UI/UIWiki", typeof(GameObject)) as GameObject;
            if (!prefab)
                Debug.LogError("Resources.Load  prefab == NULL");
            else
            {
                GameObject goLayerItem = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

                goLayerItem.transform.position = Vector3.one;
                goLayerItem.name = "UIWiki";

                convas = goLayerItem.GetComponent<Canvas>();
                if (mediationBinder != null)
                {
                    // The UIWIKIView lives on the first child, not on the root. GetChild(0) throws
                    // if the instance has no children.
                    UIWIKIView view = goLayerItem.transform.GetChild(0).GetComponent<UIWIKIView>();
                    if (view)
                    {
                    }
                    else
                        Debug.LogError("Wiki == NULL");
                }
            }
        }
        else
        {
            if (convas != null)
                convas.enabled = true;
            else
                Debug.LogError("convas UIWiki == NULL");
        }
    }
}
