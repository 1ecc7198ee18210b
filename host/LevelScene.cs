using Rekt.Challenges;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// A level's scene: the level with its challenges, the named points the game finds (Positions), the
	/// multiplayer spawn points, the introduction's falling camera, and the ground that holds the cars up.
	/// </summary>
	public static class LevelScene
	{
		public static void Build(LevelName name)
		{
			var level = new GameObject(name.ToString(), typeof(Level), typeof(ChallengeManager), typeof(ArenaEffectsManager), typeof(Ground), typeof(MenuCameraMovement));
			SceneWiring.Set(level.GetComponent<Level>(), "challengeManager", level.GetComponent<ChallengeManager>());

			Point(level, "CarMenuFallingSpawn", new Vector3(0f, 6f, 0f), 200f);
			Point(level, "CarMenuStandingSpawn", new Vector3(0f, 0.5f, 0f), 200f);
			Point(level, "CarGameSpawn", new Vector3(0f, 0.5f, -20f), 0f);
			Point(level, "UnlockBoxSpawn", new Vector3(3f, 0.5f, 0f), 0f);
			Point(level, "CameraMenuCar", new Vector3(0f, 2f, 8f), 180f);
			Point(level, "CameraMenuWheels", new Vector3(2f, 1f, 4f), 210f);

			// A jump pad ahead of the game spawn, and a rail 2 m up, straight ahead beyond where the pad's jumps come down
			GameObject pad = SceneWiring.Child(level, "JumpPad", typeof(BoxCollider), typeof(JumpPad));
			pad.transform.localPosition = new Vector3(0f, 0f, -7f);
			pad.transform.localScale = new Vector3(4f, 1f, 4f);
			pad.GetComponent<BoxCollider>().isTrigger = true;
			GameObject rail = SceneWiring.Child(level, "Rail", typeof(BoxCollider), typeof(Rail));
			rail.layer = LayerMask.NameToLayer("Rail");
			rail.transform.localPosition = new Vector3(0f, 2f, 53f);
			rail.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 40f);
			SceneWiring.Set(rail.GetComponent<Rail>(), "myCollider", rail.GetComponent<BoxCollider>());
			SceneWiring.Set(rail.GetComponent<Rail>(), "transforms", new[] { Point(rail, "RailStart", new Vector3(0f, 0f, -20f), 0f), Point(rail, "RailEnd", new Vector3(0f, 0f, 20f), 0f) });

			// Free roam's clocks, on the curve a car bearing left from the game spawn drives
			foreach (Vector3 position in new[] { new Vector3(-18f, 1f, -1f), new Vector3(-36f, 1f, -1.5f), new Vector3(-54f, 1f, -12f) })
			{
				GameObject clock = SceneWiring.Child(level, "Clock", typeof(SphereCollider), typeof(Collectible));
				clock.layer = LayerMask.NameToLayer("Ignore Raycast");
				clock.transform.localPosition = position;
				clock.GetComponent<SphereCollider>().isTrigger = true;
				clock.GetComponent<SphereCollider>().radius = 2f;
			}

			var center = SceneWiring.Child<MultiplayerSpawnCenter>(level, "MultiplayerSpawnCenter");
			center.MultiplayerSpawn = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				center.MultiplayerSpawn[i] = Point(center.gameObject, "MultiplayerSpawn" + i, new Vector3(i * 4f - 6f, 0.5f, 10f), 0f);
			}
			MultiplayerScene.AddArena(level);
			LevelObjects.Add(level);

			GameObject introduction = SceneWiring.Child(level, "Introduction", typeof(Introduction));
			Transform carSpawn = Point(introduction, "CarSpawn", new Vector3(0f, 30f, 30f), 0f);
			GameObject fallingCam = SceneWiring.Child(introduction, "FallingCam", typeof(Camera), typeof(FallingCam));
			fallingCam.transform.localPosition = new Vector3(0f, 30f, 24f);
			SceneWiring.Set(introduction.GetComponent<Introduction>(), "carSpawnTransform", carSpawn);

			SceneWiring.FillAll(new[] { level });
			SceneWiring.ApplyData(new[] { level });
		}

		private static Transform Point(GameObject parent, string name, Vector3 position, float yaw)
		{
			Transform point = SceneWiring.Child(parent, name).transform;
			point.localPosition = position;
			point.localRotation = Quaternion.Euler(0f, yaw, 0f);
			return point;
		}
	}
}
