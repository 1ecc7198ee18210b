using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's levels: which are open from the start, which can be played in multiplayer, and their images.
/// </summary>
[CreateAssetMenu(fileName = "LevelDataLibrary", menuName = "REKT/LevelDataLibrary", order = 1)]
public class LevelDataLibrary : ScriptableObject
{
	[Serializable]
	public class LevelData
	{
		public LevelName id;
		public bool unlockedByDefault;
		public bool singlePlayer = true;
		public bool multiplayer = true;
		public Sprite image;
	}

	public List<LevelData> Levels = new List<LevelData>();

	/// <summary>The level that single-player games are played in: the selected one when it can be, else the first open one.</summary>
	public LevelName GetSinglePlayerLevelToLoad()
	{
		LevelData selected = Find(PlayerData.SelectedLevel);
		if (selected != null && selected.singlePlayer && PlayerData.LevelUnlocked(selected.id))
		{
			return selected.id;
		}
		return Levels.Find(level => level.singlePlayer && level.unlockedByDefault).id;
	}

	public bool IsMultiplayerOnly(LevelName level)
	{
		LevelData data = Find(level);
		return data != null && !data.singlePlayer;
	}

	/// <summary>Marked for multiplayer and unlocked (Random never is: the setup offers it by itself).</summary>
	public bool IsAvailableInMultiplayer(LevelName level)
	{
		LevelData data = Find(level);
		return data != null && data.multiplayer && PlayerData.LevelUnlocked(level);
	}

	public Sprite GetImage(LevelName level)
	{
		LevelData data = Find(level);
		return data != null ? data.image : null;
	}

	private LevelData Find(LevelName level)
	{
		return Levels.Find(data => data.id == level);
	}
}
