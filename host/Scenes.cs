using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>Registers the builders of the scenes and of the prefabs the game loads by path.</summary>
	public static class Scenes
	{
		public static void Register()
		{
			SceneManager.RegisterScene(FirstScene.Name, FirstScene.Build);
			foreach (LevelName level in System.Enum.GetValues(typeof(LevelName)))
			{
				SceneManager.RegisterScene(level.ToString(), () => LevelScene.Build(level));
			}
			CarPrefab.Register();
			MultiplayerScene.Register();
			LevelObjects.Register();
		}
	}
}
