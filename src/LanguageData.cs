using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of one language, per model: the game's texts, car names, stunt names and challenges.
/// The asset's name is the language's name.
/// </summary>
public class LanguageData : ScriptableObject
{
	[Serializable]
	public class Entry
	{
		public string key;
		public string text;
	}

	public List<Entry> localization = new List<Entry>();
	public List<Entry> cars = new List<Entry>();
	public List<Entry> stunts = new List<Entry>();
	public List<Entry> challenges = new List<Entry>();
}
