using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Texts of the current language from Resources/XML/Localization.csv, or from the table fetched
/// by UpdateLocalizatiobData once it has come: a Key column, then one column per language. Keys
/// are kept lower case without spaces, as TestLocalizationCommand compares them; the header row
/// itself loads as the key "key".
/// </summary>
public class LocalizationManager
{
	public static LocalizationManager instance;

	/// <summary>
	/// The PlayerPrefs key of the chosen language, the one GlobalData keeps it under too.
	/// </summary>
	private const string LANGUAGE_PREFS_KEY = "Language";

	public Dictionary<string, string> localization = new Dictionary<string, string>();
	public List<string> availableLanguages = new List<string>();
	/// <summary>
	/// The table fetched by UpdateLocalizatiobData; SaveLocalizationCommand writes its bytes and
	/// LocalizationReinit loads it.
	/// </summary>
	public WWW wwwlocalization;

	private string language = string.Empty;

	public LocalizationManager()
	{
		instance = this;
		LocalizationReinit(null, PlayerPrefs.GetString(LANGUAGE_PREFS_KEY, string.Empty));
	}

	public string GetLanguage()
	{
		return language;
	}

	/// <summary>
	/// Keeps the choice across starts; the texts change on the next LocalizationReinit.
	/// </summary>
	public void SetLanguage(string _language)
	{
		language = _language;
		PlayerPrefs.SetString(LANGUAGE_PREFS_KEY, language);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reloads the table in the given language; a language the table lacks gives its first one.
	/// </summary>
	public void LocalizationReinit(System.Action callback, string _language)
	{
		TextAsset table = Resources.Load<TextAsset>("XML/Localization");
		if (table == null)
		{
			Log.Error("Resources.Load<TextAsset>(XML/Localization) == NULL");
			return;
		}
		List<List<string>> rows = ParseCsv(wwwlocalization != null && wwwlocalization.isDone && wwwlocalization.error == null ? wwwlocalization.text : table.text);
		availableLanguages = rows[0].GetRange(1, rows[0].Count - 1);
		int column = Mathf.Max(availableLanguages.IndexOf(_language), 0) + 1;
		language = rows[0][column];

		localization = new Dictionary<string, string>();
		foreach (List<string> row in rows)
		{
			localization[row[0].ToLower().Replace(" ", string.Empty)] = column < row.Count ? row[column] : string.Empty;
		}
		Log.Write("LocalizationReinit " + language + ": " + localization.Count + " keys");

		if (callback != null)
			callback();
	}

	/// <summary>
	/// A key the table lacks comes back as the normalized key itself.
	/// </summary>
	public string GetLocalizationText(string key)
	{
		string text;
		key = key.ToLower().Replace(" ", string.Empty);
		return localization.TryGetValue(key, out text) ? text : key;
	}

	/// <summary>
	/// Splits CSV text into rows of fields. A quoted field may hold commas, line breaks and doubled
	/// quotes.
	/// </summary>
	private static List<List<string>> ParseCsv(string csv)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < csv.Length; i++)
		{
			char c = csv[i];
			if (quoted)
			{
				if (c != '"')
					field.Append(c);
				else if (i + 1 < csv.Length && csv[i + 1] == '"')
					field.Append(csv[++i]);
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',' || c == '\n')
			{
				row.Add(field.ToString());
				field.Length = 0;
				if (c == '\n')
				{
					rows.Add(row);
					row = new List<string>();
				}
			}
			else if (c != '\r')
				field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
