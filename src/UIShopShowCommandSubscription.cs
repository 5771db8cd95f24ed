/*
 * Shows the same UIShop prefab under the same object name as UIShopShowCommand. On a freshly
 * created shop, it also sets the view's showSubscription flag.
 */
using UnityEngine;

public class UIShopShowCommandSubscription : BaseCommand
{
	/// <summary>
	/// Independent of UIShopShowCommand.convas. If the shop was created by that command, this stays
	/// null and the else branch only logs an error.
	/// </summary>
	public static Canvas convas = null;
	
	public override void Execute()
	{
        Log.Write("UIShopShowCommandSubscription Start");
		
		var UI = GameObject.Find ("UIShop");
		if(!UI)
		{
            var prefab = Resources.Load("Prefabs/UI/UIShop", typeof(GameObject)) as GameObject;
			if(!prefab)
				Log.Error("Resources.Load  prefab == NULL");
			else
			{
				GameObject goLayerItem = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				goLayerItem.transform.position = Vector3.one;
				goLayerItem.name = "UIShop";
				convas = goLayerItem.GetComponent<Canvas>();
				
				if(mediationBinder != null)
				{
					UIShopView view = goLayerItem.GetComponent<UIShopView>();
					
					if(view)
					{
                        // Set only when the shop is newly instantiated. An already existing UIShop
                        // keeps whatever flag its view had.
                        view.showSubscription = true;
					}
					else
						Log.Error("ViewUIUIShop == NULL");
				}
			}
		}
		else
		{
			if(convas != null)
				convas.enabled = true;
			else
				Log.Error("convas UIShop == NULL");
		}
		
		Log.Write("UIShop");
	}
}
