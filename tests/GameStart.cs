using System.IO;
using Host;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>Starts the game through the host's scenes on a save made of the given PlayerPrefs JSON.</summary>
	public static class GameStart
	{
		public static readonly string SaveFile = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.json");

		public static GameHost WithSave(string json, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
		{
			File.WriteAllText(SaveFile, json);
			return Restart(platform);
		}

		/// <summary>From the menu through the briefing's Play and the countdown to the drive of a run.</summary>
		public static GameHost Drive(GameHost host)
		{
			foreach (string command in new[] { "click startButton", "wait 4", "click playButton", "wait 5" })
			{
				host.Execute(command);
			}
			return host;
		}

		/// <summary>Starts again on the save as the last run left it.</summary>
		public static GameHost Restart(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
		{
			PlayerPrefs.FilePath = SaveFile;
			var host = new GameHost(platform);
			host.Execute("wait 3");
			return host;
		}
	}
}
