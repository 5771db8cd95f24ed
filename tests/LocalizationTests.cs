using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// LocalizationManager: the table of XML/Localization.csv, the language chosen on the options screen
/// (E_ReinitLocalization) and the table update of the city screen (E_UpdateLocalizationData).
public class LocalizationTests : CityTest
{
	[Fact]
	public void LanguageChosenOnTheOptionsScreenIsShownAndKeptForTheNextStart()
	{
		StartInCity();
		Click("UICityScreen/option");
		Assert.Equal("English", TextAt("UIOptionScreen/languageText"));

		Click("UIOptionScreen/nextLanguage");
		Assert.Equal("Russian", TextAt("UIOptionScreen/languageText"));
		Click("UIOptionScreen/back");
		Engine.Run(1f);

		Assert.Null(GameObject.Find("UIOptionScreen"));
		Assert.Equal("Уровень: 3", TextAt("UICityScreen/characterLevel"));
		LocalizationManager first = LocalizationManager.instance;
		SaveLoadDelete._user = new User();
		CharacterBuildModel.instance = null;
		Start(null);
		Assert.NotSame(first, LocalizationManager.instance);
		Assert.Equal("Russian", LocalizationManager.instance.GetLanguage());
		Assert.Equal("Уровень: 3", TextAt("UICityScreen/characterLevel"));
	}

	[Fact]
	public void KeysIgnoreCaseAndSpacesAMissingKeyGivesTextWithTheKeyAndAnUnknownLanguageGivesTheFirst()
	{
		LocalizationManager texts = new LocalizationManager();

		Assert.Equal("English", texts.GetLanguage());
		Assert.Equal(new[] { "English", "Russian" }, texts.availableLanguages);
		Assert.Equal("Back", texts.GetLocalizationText("UI.Back"));
		Assert.Equal("Back", texts.GetLocalizationText("ui. back"));
		Assert.Contains("ui.no.such.key", texts.GetLocalizationText("ui.no.such.key"));
		texts.LocalizationReinit(null, "Russian");
		Assert.Equal("Назад", texts.GetLocalizationText("ui.back"));
		texts.LocalizationReinit(null, "Klingon");
		Assert.Equal("English", texts.GetLanguage());
		Assert.Equal("Back", texts.GetLocalizationText("ui.back"));
	}

	[Fact]
	public void CityUpdateFetchesTheTableFromItsAddressSavesItAndReportsTheKeysTheTestListLacks()
	{
		string table = Path.Combine(data, "table.csv");
		File.WriteAllText(table, "Key,English,Russian\nbutton.ok,OK,ОК\nui.extra,Extra,Экстра\n");
		Setting("UICityScreenView.localizationURL", "file://" + table);
		// The update is an editor tool: it saves into the project's Resources folder, which the editor has.
		Directory.CreateDirectory(Path.Combine(data, "Resources/XML"));
		StartInCity();

		Click("UICityScreen/updateLocalization");
		Assert.Equal("Attention", TextAt("UICanvasPopUp/title"));
		Click("UICanvasPopUp/ok");
		// The fetch answers in real time while frames count game time.
		Stopwatch clock = Stopwatch.StartNew();
		while (LocalizationManager.instance.wwwlocalization == null || !LocalizationManager.instance.wwwlocalization.isDone)
		{
			Assert.True(clock.ElapsedMilliseconds < 10000, "the table was not fetched");
			Engine.Frame();
			Thread.Sleep(5);
		}
		Engine.Run(1f);

		Assert.Equal(File.ReadAllBytes(table), LocalizationManager.instance.wwwlocalization.bytes);
		string saved = Path.Combine(Application.dataPath, "Resources/XML/Localization.csv");
		Assert.True(File.Exists(saved), "SaveLocalizationCommand saved no " + saved);
		Assert.Equal(File.ReadAllBytes(table), File.ReadAllBytes(saved));
		Assert.Equal("Loc Test", TextAt("UICanvasPopUp/title"));
		// The report is on the table loaded at the start, the shipped one: every key of the test list is
		// found, and it names the keys that the code reads but the list lacks.
		Assert.Equal("NOT FOUND key: push.event.subscription-NOT In Test! ui.achivement.dontmiss-NOT In Test! "
			+ "pvp.error.attention-NOT In Test! pvp.error.disconnect-NOT In Test! ui.starts-NOT In Test! ", TextAt("UICanvasPopUp/description"));
	}
}
