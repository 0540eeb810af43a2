/*
 * Loads a tab-separated translation table and looks texts up by key and language. The first line
 * that is neither empty nor starts with # is the header, naming the languages from its second
 * column on. Each later line maps its first column, the key, to the whole row, so a language's
 * index in languages plus one is its column. Until initialize runs the table is empty, and
 * translate returns every key unchanged.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The game's texts in the languages it ships (Texts/translations.txt beside the game's assembly) and the language in use.
// On a language change every listener gets OnLanguageChanged.
public class Localizations
{
	protected static Localizations instance;

	public List<GameObject> listeners = new List<GameObject>();

	protected List<string> languages = new List<string>();

	protected Dictionary<string, string[]> texts = new Dictionary<string, string[]>();

	public static Localizations Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Localizations();
			}
			return instance;
		}
	}

	public string currentLanguage { get; set; }

	public string mcLanguage { get; protected set; }

	public void initialize()
	{
		// Clearing lets initialize be called again without mixing in old rows.
		languages.Clear();
		texts.Clear();
		string path = Path.Combine(Path.GetDirectoryName(typeof(Localizations).Assembly.Location), "Texts", "translations.txt");
		foreach (string line in File.ReadAllLines(path))
		{
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] columns = line.Split('\t');
			if (languages.Count == 0)
			{
				for (int i = 1; i < columns.Length; i++)
				{
					languages.Add(columns[i]);
				}
			}
			else
			{
				// A duplicate key keeps the row read last.
				texts[columns[0]] = columns;
			}
		}
		mcLanguage = SystemLanguageCode(Application.systemLanguage);
		// A system language that is missing from the header falls back to "en".
		currentLanguage = CheckValidLanguage(mcLanguage);
	}

	public string CheckValidLanguage(string language)
	{
		return languages.Contains(language) ? language : "en";
	}

	public void changeLanguage(string language)
	{
		currentLanguage = language;
		foreach (GameObject listener in listeners)
		{
			listener.SendMessage("OnLanguageChanged", SendMessageOptions.DontRequireReceiver);
		}
	}

	// the text of "{key}" in the current language, in English where that language has none, the key itself when unknown
	public string translate(string key)
	{
		string[] columns;
		// "{menu}" and "menu" find the same row.
		if (!texts.TryGetValue(key.Trim('{', '}'), out columns))
		{
			return key;
		}
		// Example: with header "key, en, it" and "it" current, the index is 1 and the column 2. An
		// unknown language gives index -1, so column 0, which is the key column.
		int column = languages.IndexOf(currentLanguage) + 1;
		if (column == 0 || column >= columns.Length || columns[column].Length == 0)
		{
			// If "en" is also missing from the header, the column is 0 and the key without braces
			// is returned.
			column = languages.IndexOf("en") + 1;
		}
		return columns[column];
	}

	protected string SystemLanguageCode(SystemLanguage language)
	{
		switch (language)
		{
		case SystemLanguage.Italian:
			return "it";
		case SystemLanguage.French:
			return "fr";
		case SystemLanguage.German:
			return "de";
		case SystemLanguage.Spanish:
			return "es";
		case SystemLanguage.Japanese:
			return "jp";
		case SystemLanguage.Czech:
			return "cs";
		default:
			return "en";
		}
	}
}
