using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the step's canvas in model.canvas: the one a previous step left (destroyCanvas off), else
/// a new one from the prefab. The step's objects and images go on it and into destroyItems.
/// </summary>
public class UILoadTutorialConvasCommand : BaseCommand
{
	public override void Execute()
	{
		UITutorialModel model = eventData.data as UITutorialModel;
		model.canvas = GameObject.Find("UITutorialCanvas");
		if (model.canvas == null)
		{
			UnityEngine.Object prefab = Resources.Load("Prefabs/UI/Tutorial/UITutorialCanvas", typeof(GameObject));
			if (prefab == null)
			{
				Log.Error("Resources.Load  prefab == NULL");
				Fail();
				return;
			}
			model.canvas = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			model.canvas.name = "UITutorialCanvas";
		}

		foreach (TutorialObjectData data in model.objectItems)
		{
			GameObject obj = Instantiate(Resources.Load("Prefabs/UI/Tutorial/" + data.name), Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.SetParent(model.canvas.transform, false);
			obj.GetComponent<RectTransform>().anchoredPosition = data.position;
			model.destroyItems.Add(obj);
		}
		foreach (TutorialImagetData data in model.imageItems)
		{
			GameObject image = Instantiate(Resources.Load("Prefabs/UI/Tutorial/TutorialImage"), Vector3.zero, Quaternion.identity) as GameObject;
			image.transform.SetParent(model.canvas.transform, false);
			image.GetComponent<RectTransform>().anchoredPosition = data.position;
			image.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/Tutorial/" + data.name);
			model.destroyItems.Add(image);
		}
	}
}
