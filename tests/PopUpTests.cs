/*
 * Each test dispatches a show event through MainContextView and runs one engine frame so the
 * pop-up exists, then reads its children by path and presses a button or Escape. The callback
 * passed in with each PopUpModel stores the reply in answer, which is read only after the pop-up
 * is answered. The warning test instead runs engine time to check that the pop-up removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The common pop-up (E_UIPopUpShow, UIPopUpView) and the warning pop-up (E_ShowWarning, UIWarningPopUpView).
public class PopUpTests : CityTest
{
	/// <summary>
	/// Null until a pop-up's callback fires; xUnit builds a new test-class instance for each test,
	/// so every test starts with it unset.
	/// </summary>
	PopUpReturnModel answer;

	void Show(PopUpModel.PopUpType type)
	{
		MainContextView.DispatchStrangeEvent(EventGlobal.E_UIPopUpShow, new PopUpModel(type, "Leave?", "Progress is kept.", r => answer = r));
		Engine.Frame();
	}

	[Fact]
	public void YesNoPopUpShowsItsTextsAndAnswersThePressedButtonThenCloses()
	{
		StartInCity();

		Show(PopUpModel.PopUpType.PopUpYesNo);

		Assert.Equal("Leave?", TextAt("UICanvasPopUp/title"));
		Assert.Equal("Progress is kept.", TextAt("UICanvasPopUp/description"));
		Assert.Equal("Yes", TextAt("UICanvasPopUp/yes/Text"));
		Assert.Equal("No", TextAt("UICanvasPopUp/no/Text"));
		// A yes/no pop-up hides the ok button and the edit box, so looking them up by path returns
		// null.
		Assert.Null(GameObject.Find("UICanvasPopUp/ok"));
		Assert.Null(GameObject.Find("UICanvasPopUp/editBox"));
		Assert.Null(answer);
		Click("UICanvasPopUp/no");
		Assert.Equal(PopUpReturnModel.PopUpReturn.PopUpPressNo, answer.status);
		Assert.Null(GameObject.Find("UICanvasPopUp"));
	}

	[Fact]
	public void EditBoxPopUpAnswersYesWithTheTypedText()
	{
		StartInCity();

		Show(PopUpModel.PopUpType.PopUpEditBox);
		InputField box = Assert.Single(Find("UICanvasPopUp/editBox").GetComponents<InputField>());
		box.text = "Alex";
		// Setting text alone does not raise onEndEdit, so the test invokes it the way ending an
		// edit would.
		box.onEndEdit.Invoke("Alex");
		Click("UICanvasPopUp/yes");

		Assert.Equal(PopUpReturnModel.PopUpReturn.PopUpPressYes, answer.status);
		Assert.Equal("Alex", answer.text);
		Assert.Null(GameObject.Find("UICanvasPopUp"));
	}

	[Fact]
	public void BackButtonDeclinesAYesNoPopUpAndConfirmsAnOkPopUp()
	{
		StartInCity();

		Show(PopUpModel.PopUpType.PopUpYesNo);
		// Escape gives the cancelling answer: No for a yes/no pop-up and Ok for an ok-only one.
		Engine.PressKey(KeyCode.Escape);
		Engine.Frame();
		Assert.Equal(PopUpReturnModel.PopUpReturn.PopUpPressNo, answer.status);
		Assert.Null(GameObject.Find("UICanvasPopUp"));

		Show(PopUpModel.PopUpType.PopUpOk);
		Assert.Equal("OK", TextAt("UICanvasPopUp/ok/Text"));
		Assert.Null(GameObject.Find("UICanvasPopUp/yes"));
		Engine.PressKey(KeyCode.Escape);
		Engine.Frame();
		Assert.Equal(PopUpReturnModel.PopUpReturn.PopUpPressOk, answer.status);
		Assert.Null(GameObject.Find("UICanvasPopUp"));
	}

	[Fact]
	public void WarningShowsItsTextInItsColourAndGoesAwayByItself()
	{
		StartInCity();

		MainContextView.DispatchStrangeEvent(EventGlobal.E_ShowWarning, new WarningPopUpModel("Not enough action points", Color.yellow, Color.black));
		Engine.Frame();

		Text text = Assert.Single(Find("UICanvasPopUp/description").GetComponents<Text>());
		Assert.Equal("Not enough action points", text.text);
		Assert.Equal(Color.yellow, text.color);
		// After 2 s the warning is still shown, and after 3.5 s in all it is gone, so it lasts
		// somewhere between the two.
		Engine.Run(2f);
		Assert.NotNull(GameObject.Find("UICanvasPopUp"));
		Engine.Run(1.5f);
		Assert.Null(GameObject.Find("UICanvasPopUp"));
	}
}
