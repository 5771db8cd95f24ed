/*
 * Disables the Canvas of the scene object named UIWiki and destroys that object, or logs an error
 * when it is absent.
 */
using UnityEngine;

public class UIWIKIHideCommand : BaseCommand 
{
	public override void Execute()
	{
		var UIMainUI = GameObject.Find ("UIWiki");
		if(!UIMainUI)
			Debug.LogError("GameObject.Find UIWiki == NULL");
		else
		{
			UIMainUI.GetComponent<Canvas> ().enabled = false;
         GameObject.Destroy(UIMainUI);
		}		
	}		
}
