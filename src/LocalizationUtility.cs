using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One table of localized texts. currentLanguage names the table, a TextAsset at
/// Resources/Localization/&lt;currentLanguage&gt; holding one "key = value" per line; lines starting
/// with // and blank lines are skipped, and \n in a value becomes a line break.
/// </summary>
[System.Serializable]
public class LocalizationUtility
{
	public string currentLanguage;

	[System.NonSerialized]
	private string loadedLanguage;
	[System.NonSerialized]
	private Dictionary<string, string> texts;

	/// <summary>
	/// The text for key, or the key itself when the table or the key is missing.
	/// </summary>
	public string Get(string key)
	{
		// The table is (re)loaded on the first lookup after currentLanguage changes.
		if (texts == null || loadedLanguage != currentLanguage) Load();

		string text;
		if (key != null && texts.TryGetValue(key, out text)) return text;
		return key;
	}

	private void Load()
	{
		loadedLanguage = currentLanguage;
		texts = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(currentLanguage)) return;

		TextAsset asset = Resources.Load("Localization/" + currentLanguage) as TextAsset;
		if (asset == null) {
			Debug.LogWarning("Localization table not found: Localization/" + currentLanguage);
			return;
		}

		foreach (string rawLine in asset.text.Split('\n')) {
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;

			int separator = line.IndexOf('=');
			if (separator <= 0) continue;

			// A key given twice keeps its last value.
			string key = line.Substring(0, separator).Trim();
			texts[key] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
		}
	}
}
