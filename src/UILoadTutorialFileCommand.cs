using UnityEngine;
using SimpleJSON;

/// <summary>
/// Fills the model with the step's arrows, texts, objects and images from
/// Resources/XML/TutorialSteps/(the step's PlayerPrefs key). Positions are on the step's canvas;
/// a list or a value the file leaves out is empty or zero.
/// </summary>
public class UILoadTutorialFileCommand : BaseCommand
{
	public override void Execute()
	{
		UITutorialModel model = eventData.data as UITutorialModel;
		TextAsset file = Resources.Load<TextAsset>("XML/TutorialSteps/" + model.PlayerPrefs);
		if (file == null)
		{
			Log.Error("Resources.Load<TextAsset>(XML/TutorialSteps/" + model.PlayerPrefs + ") == NULL");
			return;
		}
		JSONNode node = JSONNode.Parse(file.text);

		foreach (JSONNode item in node["arrows"].Childs)
		{
			TutorialArrowData arrow = new TutorialArrowData();
			arrow.position = new Vector2(item["x"].AsFloat, item["y"].AsFloat);
			arrow.rotation = item["rotation"].AsFloat;
			model.arrowItems.Add(arrow);
		}
		foreach (JSONNode item in node["texts"].Childs)
		{
			TutorialTextData text = new TutorialTextData();
			text.text = item["text"].Value;
			text.position = new Vector2(item["x"].AsFloat, item["y"].AsFloat);
			model.textItems.Add(text);
		}
		foreach (JSONNode item in node["objects"].Childs)
		{
			TutorialObjectData obj = new TutorialObjectData();
			obj.name = item["name"].Value;
			obj.position = new Vector2(item["x"].AsFloat, item["y"].AsFloat);
			model.objectItems.Add(obj);
		}
		foreach (JSONNode item in node["images"].Childs)
		{
			TutorialImagetData image = new TutorialImagetData();
			image.name = item["name"].Value;
			image.position = new Vector2(item["x"].AsFloat, item["y"].AsFloat);
			model.imageItems.Add(image);
		}
	}
}
