using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The tutorial steps (E_Tutorial* chains): the city step the city screen starts, and the canvas a
/// step keeps for the next one. The context comes from the start with a saved character (city screen).
public class TutorialTests : GameTest
{
	const string CityText = "This is the city. From here you go to missions, the shop and your inventory.";

	/// Starts the game to the city screen of a character saved by the game's save code.
	void StartInCity(params string[] stepsDone)
	{
		SaveLoadDelete._user.characters.Add(new CharacterBuildModel { characterName = "Rhea", lvl = 1, className = ClasesStateEnum.Sniper, MaxHP = 100, HP = 100 });
		SaveLoadDelete._user.inventory.Add(new CharacterInventoryModel());
		SaveLoadDelete.Save(SaveLoadDelete._user.name);
		SaveLoadDelete._user = new User();
		PlayerPrefs.SetInt("TutorialPlayGame", 1);
		foreach (string step in stepsDone) PlayerPrefs.SetInt(step, 1);
		PlayerPrefs.Save();
		Program.Start(data, null);
		Assert.NotNull(GameObject.Find("UICityScreen"));
	}

	static void Tap(GameObject canvas)
	{
		Assert.Single(canvas.transform.Find("TapToScreen").GetComponents<Button>()).onClick.Invoke();
		Engine.Frame();
	}

	static string[] Texts(GameObject canvas)
	{
		return canvas.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
	}

	[Fact]
	public void CityStepShowsItsTextUntilTappedThenIsDoneForGood()
	{
		StartInCity();

		GameObject canvas = GameObject.Find("UITutorialCanvas");
		Assert.NotNull(canvas);
		Assert.Contains(CityText, Texts(canvas));
		Assert.Equal(0, PlayerPrefs.GetInt("TutorialCity", 0));

		Tap(canvas);

		Assert.Null(GameObject.Find("UITutorialCanvas"));
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCity", 0));

		UITutorialModel again = new UITutorialModel("TutorialCity", 13);
		bool finished = false;
		again.finishCallback = () => finished = true;
		MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialCity, again);
		Engine.Frame();

		Assert.Null(again.canvas);
		Assert.Null(GameObject.Find("UITutorialCanvas"));
		Assert.False(finished);
	}

	[Fact]
	public void StepThatKeepsItsCanvasHandsItToTheNextStepAndClearsItsOwnItems()
	{
		StartInCity("TutorialCity");
		Assert.Null(GameObject.Find("UITutorialCanvas"));
		// The shape of StartLevelCommand's battle steps: each keeps the canvas and starts the next.
		UITutorialModel cooldown = new UITutorialModel("TutorialCooldown", 9);
		UITutorialModel timeEvent = new UITutorialModel("TutorialTimeEvent", 8);
		timeEvent.destroyCanvas = false;
		timeEvent.finishCallback = () => MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialCooldown, cooldown);

		MainContextView.DispatchStrangeEvent(EventGlobal.E_TutorialTimeEvent, timeEvent);
		Engine.Frame();
		GameObject canvas = GameObject.Find("UITutorialCanvas");
		Assert.Same(canvas, timeEvent.canvas);
		GameObject firstImage = Assert.Single(timeEvent.destroyItems);
		Assert.Equal("TutorialTimeEvent", firstImage.GetComponent<Image>().sprite.name);

		Tap(canvas);

		Assert.Equal(1, PlayerPrefs.GetInt("TutorialTimeEvent", 0));
		Assert.True(canvas.activeInHierarchy);
		Assert.Same(canvas, cooldown.canvas);
		Assert.False(firstImage != null, "the first step's image is destroyed");
		Assert.Equal("TutorialCooldown", Assert.Single(cooldown.destroyItems).GetComponent<Image>().sprite.name);

		Tap(canvas);

		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCooldown", 0));
		Assert.Null(GameObject.Find("UITutorialCanvas"));
	}
}
