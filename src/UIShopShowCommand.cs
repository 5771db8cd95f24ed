/*
 * Shows the shop screen. When no UIShop object exists, it instantiates Prefabs/UI/UIShop and
 * records its Canvas in the static convas. Otherwise it re-enables that recorded canvas. No world
 * camera is assigned.
 */
using UnityEngine;


public class UIShopShowCommand : BaseCommand
{
	/// <summary>
	/// Separate from UIShopShowCommandSubscription.convas, so this command can only re-enable a
	/// canvas it created itself.
	/// </summary>
	public static Canvas convas = null;

	public override void Execute()
	{
		Log.Write("UIShopShowCommand Start");

		var UI = GameObject.Find ("UIShop");
		if(!UI)
		{
			var prefab = Resources.Load("Prefabs/UI/UIShop", typeof( GameObject )) as GameObject;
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
					// The view lookup only reports a missing UIShopView and changes nothing on it.
					UIShopView view = goLayerItem.GetComponent<UIShopView>();

					if(view)
					{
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
