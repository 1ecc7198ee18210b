using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key for one part of the game; a later entry of a key replaces an earlier one. A key without a text comes back as the key itself.
/// </summary>
public class LocalizationModel
{
	private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

	public LocalizationModel(IEnumerable<LanguageData.Entry> entries)
	{
		foreach (LanguageData.Entry entry in entries)
		{
			texts[entry.key] = entry.text;
		}
	}

	public bool HasText(string key)
	{
		return texts.ContainsKey(key);
	}

	public string GetText(string key)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}

	public string GetText(string key, out bool found)
	{
		found = texts.ContainsKey(key);
		return GetText(key);
	}

	public string GetFormattedText(string key, params object[] args)
	{
		return string.Format(GetText(key), args);
	}

	/// <summary>One of the variants of a text, which are separated by the separator.</summary>
	public string GetRandomText(string key, char separator)
	{
		string[] variants = GetText(key).Split(separator);
		return variants[UnityEngine.Random.Range(0, variants.Length)];
	}
}

/// <summary>
/// The challenges' titles and descriptions, by challenge identifier.
/// </summary>
public class ChallengesLocalizationModel : LocalizationModel
{
	public ChallengesLocalizationModel(IEnumerable<LanguageData.Entry> entries) : base(entries)
	{
	}

	public string GetTitle(string identifier)
	{
		return GetText(identifier + "-title");
	}

	public string GetDescription(string identifier)
	{
		return GetText(identifier + "-description");
	}
}
