using UnityEngine;


/// <summary>
/// Shows the victory screen. If no UIVictory object exists, it instantiates the prefab and stores
/// its Canvas in the static convas. Otherwise it re-enables that stored canvas.
/// </summary>
public class UIVictoryShowCommand : BaseCommand
{
	/// <summary>
	/// Shared by all runs of this command. It refers to the canvas of the last screen this command
	/// created.
	/// </summary>
	public static Canvas convas = null;

	public override void Execute()
	{
		var UIMainUI = GameObject.Find ("UIVictory");
		if(!UIMainUI)
		{
			var prefab = Resources.Load("Prefabs/UI/UIVictory", typeof( GameObject )) as GameObject;
			if(!prefab)
				Debug.LogError("Resources.Load  prefab == NULL");
			else
			{
				GameObject goLayerItem = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				goLayerItem.transform.position = Vector3.one;
				goLayerItem.name = "UIVictory";

				convas = goLayerItem.GetComponent<Canvas>();
				if(mediationBinder != null)
				{
					// The UIVictoryView is looked up only to log when it is missing.
					UIVictoryView view = goLayerItem.GetComponent<UIVictoryView>();
					if(view)
					{
					}
					else
						Debug.LogError("ViewUIUIShop == NULL");
				}
			}
		}
		else
		{
			if(convas != null)
				convas.enabled = true;
			else
				Debug.LogError("convas UIVictory == NULL");
		}

	}
}
