/*
 * Drives achievement updates end to end: each test starts the game in the city, sends E_Achivement
 * events through MainContextView, advances a frame, then checks the user's counters, the list of
 * done achievements, the hero's iridium and the warning popup. Saved checks what the save file
 * holds by loading it into a scratch user and putting the live one back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// E_Achivement with an UpdateAchiveData, through UpdateAchiveCommand to AchiveManager and the rules of
/// XML/Achivements ("crit": 3 critical hits, 10 iridium).
public class AchievementTests : CityTest
{
	/// <summary>
	/// achives_counter and done_achives key achievements by int, so the enum value is cast once
	/// here.
	/// </summary>
	const int Crit = (int)Achive.crit;

	/// <summary>
	/// Advances one frame after dispatching, so the caller's asserts run only after that frame.
	/// </summary>
	static void Dispatch(UpdateAchivementType type, Achive achive, int count = 0)
	{
		MainContextView.DispatchStrangeEvent(EventGlobal.E_Achivement, new UpdateAchiveData(type, achive, count));
		Engine.Frame();
	}

	/// <summary>
	/// Load fills SaveLoadDelete._user, so a fresh User goes there first and the live one is
	/// restored afterwards, leaving the running game untouched.
	/// </summary>
	static User Saved()
	{
		User current = SaveLoadDelete._user;
		SaveLoadDelete._user = new User();
		SaveLoadDelete.Load(current.name);
		User saved = SaveLoadDelete._user;
		SaveLoadDelete._user = current;
		return saved;
	}

	[Fact]
	public void CounterReachingItsRequiredCountGrantsTheAchievementItsRewardAndAWarningAndIsSaved()
	{
		StartInCity();

		// Two of the three hits needed: the count is kept but nothing is granted yet.
		Dispatch(UpdateAchivementType.IncrementCounter, Achive.crit, 2);
		Assert.Equal(2, SaveLoadDelete._user.achives_counter[Crit]);
		Assert.DoesNotContain(Crit, SaveLoadDelete._user.done_achives);
		Assert.Null(Object.FindObjectOfType<UIWarningPopUpView>());

		// Two plus one reaches the required 3, so the grant happens on this call.
		Dispatch(UpdateAchivementType.IncrementCounter, Achive.crit, 1);
		Assert.Equal(3, SaveLoadDelete._user.achives_counter[Crit]);
		Assert.Contains(Crit, SaveLoadDelete._user.done_achives);
		Assert.Equal(10, CharacterBuildModel.instance.iridium);
		Assert.Equal("Achievement: Critical hits", Object.FindObjectOfType<UIWarningPopUpView>().description.text);
		User saved = Saved();
		Assert.Equal(new[] { Crit }, saved.done_achives);
		Assert.Equal(3, saved.achives_counter[Crit]);
		Assert.Equal(10, saved.characters[0].iridium);
	}

	[Fact]
	public void ResetCounterStartsTheCountAgainButAGrantedAchievementIsNotGrantedTwice()
	{
		StartInCity();
		Dispatch(UpdateAchivementType.IncrementCounter, Achive.crit, 3);
		Assert.Equal(10, CharacterBuildModel.instance.iridium);

		Dispatch(UpdateAchivementType.ResetCounter, Achive.crit);
		Assert.Equal(0, SaveLoadDelete._user.achives_counter[Crit]);
		Assert.Contains(Crit, SaveLoadDelete._user.done_achives);

		// Reaching 3 again and then setting it directly both leave iridium at 10 and crit listed
		// once.
		Dispatch(UpdateAchivementType.IncrementCounter, Achive.crit, 3);
		Dispatch(UpdateAchivementType.SetAchivement, Achive.crit);
		Assert.Equal(10, CharacterBuildModel.instance.iridium);
		Assert.Equal(new[] { Crit }, SaveLoadDelete._user.done_achives);
	}

	[Fact]
	public void NothingIsCountedOrGrantedDuringTheTutorial()
	{
		StartInCity();
		// Set after the city start, so only the tutorial flag differs from the other tests.
		CharacterBuildModel.instance.isTutorial = true;

		Dispatch(UpdateAchivementType.IncrementCounter, Achive.crit, 3);
		Dispatch(UpdateAchivementType.SetAchivement, Achive.banker);

		Assert.Empty(SaveLoadDelete._user.achives_counter);
		Assert.Empty(SaveLoadDelete._user.done_achives);
		Assert.Equal(0, CharacterBuildModel.instance.iridium);
	}
}
