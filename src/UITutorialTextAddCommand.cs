using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts the step's texts, localized from their keys, on its canvas and into destroyItems.
/// </summary>
public class UITutorialTextAddCommand : BaseCommand
{
	public override void Execute()
	{
		UITutorialModel model = eventData.data as UITutorialModel;
		foreach (TutorialTextData data in model.textItems)
		{
			GameObject text = Instantiate(Resources.Load("Prefabs/UI/Tutorial/TutorialText"), Vector3.zero, Quaternion.identity) as GameObject;
			text.transform.SetParent(model.canvas.transform, false);
			text.GetComponent<RectTransform>().anchoredPosition = data.position;
			text.GetComponent<Text>().text = texts.GetLocalizationText(data.text);
			model.destroyItems.Add(text);
		}
	}
}
