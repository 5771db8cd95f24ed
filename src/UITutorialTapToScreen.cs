using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Ends the step: with waitTapToScreen it first waits for a click on the canvas's full-screen
/// TapToScreen button. Then the step's PlayerPrefs key is set to 1, its items are destroyed, the
/// canvas too when destroyCanvas, the control block is lifted and finishCallback is called.
/// </summary>
public class UITutorialTapToScreen : BaseCommand
{
	private UITutorialModel model;
	private Button tapButton;
	private UnityAction tap;

	public override void Execute()
	{
		model = eventData.data as UITutorialModel;
		if (!model.waitTapToScreen)
		{
			Finish();
			return;
		}

		tapButton = model.canvas.transform.Find("TapToScreen").GetComponent<Button>();
		tapButton.gameObject.SetActive(true);
		tapButton.GetComponentInChildren<Text>().text = texts.GetLocalizationText("ui.tutorial.taptoscreen");
		tap = OnTap;
		tapButton.onClick.AddListener(tap);
		Retain();
	}

	private void OnTap()
	{
		tapButton.onClick.RemoveListener(tap);
		tapButton.gameObject.SetActive(false);
		Finish();
		Release();
	}

	private void Finish()
	{
		PlayerPrefs.SetInt(model.PlayerPrefs, 1);
		PlayerPrefs.Save();
		model.Done = true;

		foreach (GameObject item in model.destroyItems)
			GameObject.Destroy(item);
		model.destroyItems.Clear();
		// Deactivated at once, so a step dispatched from finishCallback makes its own canvas
		// instead of finding this one before the end of the frame.
		if (model.destroyCanvas && model.canvas != null)
		{
			model.canvas.SetActive(false);
			GameObject.Destroy(model.canvas);
		}

		if (model.blockControll && ControlBlocker.instance != null)
			ControlBlocker.instance.tutorialBlock = false;
		if (model.finishCallback != null)
			model.finishCallback();
	}
}
