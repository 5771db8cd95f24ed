using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short warning line in the model's colours, without buttons. It closes itself after showTime
/// seconds of unscaled time, or on the back button.
/// </summary>
public class UIWarningPopUpView : BaseView
{
	public Text description;
	public Outline descriptionOutline;
	public float showTime = 3f;

	public void LoadView()
	{
	}

	public void InitWarningPopUp(WarningPopUpModel model)
	{
		description.text = model.description;
		description.color = model.colorText;
		descriptionOutline.effectColor = model.colorOutLine;
	}

	void Update()
	{
		showTime -= Time.unscaledDeltaTime;
		if (showTime < 0)
		{
			Destroy(gameObject);
		}
	}

	public void RemoveView()
	{
	}

	public void onAppBackButton()
	{
		Destroy(gameObject);
	}
}
