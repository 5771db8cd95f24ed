using UnityEngine;

/// <summary>
/// Puts the step's arrows on its canvas, turned by their rotation, and into destroyItems.
/// </summary>
public class UITutorialArrowAddCommand : BaseCommand
{
	public override void Execute()
	{
		UITutorialModel model = eventData.data as UITutorialModel;
		foreach (TutorialArrowData data in model.arrowItems)
		{
			GameObject arrow = Instantiate(Resources.Load("Prefabs/UI/Tutorial/TutorialArrow"), Vector3.zero, Quaternion.identity) as GameObject;
			arrow.transform.SetParent(model.canvas.transform, false);
			arrow.GetComponent<RectTransform>().anchoredPosition = data.position;
			arrow.transform.localRotation = Quaternion.Euler(0f, 0f, data.rotation);
			model.destroyItems.Add(arrow);
		}
	}
}
