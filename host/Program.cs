using System;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Starts the game and reads commands from standard input, one a line:
	/// wait, press, hold, move, click, key, screen, quit. --platform NAME picks the runtime platform.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
			for (int i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--platform")
				{
					platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true);
				}
			}
			var host = new GameHost(platform);
			string line;
			while (!host.Quit && (line = Console.ReadLine()) != null)
			{
				string output = host.Execute(line);
				if (output != null)
				{
					Console.Write(output.EndsWith("\n") ? output : output + "\n");
				}
			}
			PlayerPrefs.Save();
			return 0;
		}
	}
}
