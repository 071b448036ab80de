// Replacement for the SmartLocalization store asset, written from Menu's calls: the texts of the
// languages in Languages.txt, which ships with the game; the language is English until changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SmartLocalization;

public class SmartCultureInfo {
	public string languageCode;
}

public class LanguageManager {

	private static LanguageManager instance;
	private readonly string[] keys;
	private readonly Dictionary<string, string[]> texts = new();
	private string language = "en";

	public static LanguageManager Instance => instance ??= new LanguageManager();

	private LanguageManager()
	{
		string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Languages.txt"));
		keys = lines[0].Split('\t');
		foreach (string[] row in lines.Skip(1).Select(l => l.Split('\t')))
			texts[row[0]] = row;
	}

	public SmartCultureInfo GetSupportedSystemLanguage()
	{
		string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		return new SmartCultureInfo { languageCode = code == "zh" ? "zh-CHS" : code };
	}

	public bool IsLanguageSupported(string code) => texts.ContainsKey(code);

	public void ChangeLanguage(string code)
	{
		if (IsLanguageSupported(code))
			language = code;
	}

	public string GetTextValue(string key) => texts[language][Array.IndexOf(keys, key)];
}
