using System;
using Rekt.Challenges;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The level objects a run meets, one of each, most along the east lane (z -16.5, the line a car takes after
	/// turning right out of the game spawn): the cone gate, the race's checkpoints and the letters (placed by
	/// their challenges), the checkpoint obstacle, the achievement trigger, the UFO's landing spot and the death
	/// zone at the lane's end. The Christmas gifts spawn over the ground.
	/// </summary>
	public static class LevelObjects
	{
		private const int IgnoreRaycastLayer = 2;
		private const float Lane = -16.5f;

		public static void Register()
		{
			Resources.RegisterPrefab("Race/Checkpoint", () => Box(null, "Checkpoint", Vector3.zero, new Vector3(12f, 8f, 1f), typeof(Level).Assembly.GetType("Waypoint")).gameObject);
			Resources.RegisterPrefab("Race/Track", () =>
			{
				var track = new GameObject("Track", typeof(RaceTrackData));
				track.GetComponent<RaceTrackData>().maxTime = 10f;
				track.GetComponent<RaceTrackData>().minTime = 6f;
				track.GetComponent<RaceTrackData>().steps = 3;
				Row(track, 35f, 0f, (point, i) => point.transform.rotation = Quaternion.Euler(0f, 90f, 0f));
				return track;
			});
			Resources.RegisterPrefab("Letters/Positions", () => Row(new GameObject("Positions"), 45f, 1f, (point, i) => { }));
			Resources.RegisterPrefab("Letters/Template", () => Row(new GameObject("Template"), 45f, 1f, (point, i) =>
			{
				SphereCollider letter = Sphere(point, 1.5f, typeof(Collectible), typeof(LetterMove));
				SceneWiring.Set(letter.GetComponent<Collectible>(), "subject", Collectible.Type.Letter);
				SceneWiring.Set(letter.GetComponent<Collectible>(), "action", ChallengeActionType.CollectCoins);
				letter.GetComponent<LetterMove>().sequence = i;
			}));
		}

		public static void Add(GameObject level)
		{
			// A gate to drift through, its cones at its sides
			GameObject gate = Box(level, "ConeGate", new Vector3(24f, 2f, -16f), new Vector3(3f, 4f, 10f), typeof(ConeGate)).gameObject;
			foreach (float z in new[] { -5.5f, 5.5f })
			{
				GameObject cone = Box(gate, "Cone", new Vector3(-2.5f, -1.45f, z), new Vector3(0.6f, 1f, 0.6f), typeof(Rigidbody), typeof(CheckBreakables)).gameObject;
				cone.GetComponent<BoxCollider>().isTrigger = false;
				cone.GetComponent<Rigidbody>().useGravity = false;
			}

			var obstacle = SceneWiring.Child<CheckPointObstacle>(level, "CheckPointObstacle");
			foreach (float x in new[] { 90f, 95f })
			{
				Box(obstacle.gameObject, "ObstacleCheckPoint", new Vector3(x, 2f, Lane), new Vector3(1f, 4f, 10f), typeof(ObstacleCheckPoint));
			}
			Box(level, "AchievementTrigger", new Vector3(100f, 2f, Lane), new Vector3(1f, 4f, 10f), typeof(AchievementTrigger)).GetComponent<AchievementTrigger>().achievement = Achievement.SecretSpot;
			BoxCollider deathZone = Box(level, "DeathZone", new Vector3(116f, 2f, Lane), new Vector3(4f, 4f, 12f), typeof(DeathZone));
			deathZone.gameObject.layer = 0;
			deathZone.gameObject.tag = "BlockSpawnpoint";

			UFOPickup ufo = PlayerLoop.BuildAsset(() =>
			{
				SphereCollider pickup = Sphere(null, 3f, typeof(UFOPickup));
				pickup.transform.position = new Vector3(108f, 20f, Lane);
				GameObject beam = SceneWiring.Child(pickup.gameObject, "Beam", typeof(MeshRenderer));
				beam.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
				return SceneWiring.Set(pickup.GetComponent<UFOPickup>(), "beam", beam.GetComponent<Renderer>());
			});
			SceneWiring.Set(level.GetComponent<Level>(), "ufoPrefab", ufo);
			SceneWiring.Set(level.GetComponent<Level>(), "ufoLandHeight", 1.5f);

			var gifts = SceneWiring.Child<ChristmasGiftSpawner>(level, "ChristmasGiftSpawner");
			SceneWiring.Set(gifts, "groundMask", (LayerMask)1);
			SceneWiring.Set(gifts, "giftPrefab", PlayerLoop.BuildAsset(() => Sphere(null, 1f, typeof(CollectibleGift)).GetComponent<CollectibleGift>()));
		}

		/// <summary>Three points 20 m apart along the lane from x, at the height y.</summary>
		private static GameObject Row(GameObject parent, float x, float y, Action<GameObject, int> make)
		{
			for (int i = 0; i < 3; i++)
			{
				GameObject point = SceneWiring.Child(parent, "Point" + i);
				point.transform.localPosition = new Vector3(x + i * 20f, y, Lane);
				make(point, i);
			}
			return parent;
		}

		/// <summary>A trigger box on the Ignore Raycast layer, which the spawners' ground rays pass through.</summary>
		private static BoxCollider Box(GameObject parent, string name, Vector3 position, Vector3 size, params Type[] components)
		{
			var box = new GameObject(name, components).AddComponent<BoxCollider>();
			if (parent != null)
			{
				box.transform.SetParent(parent.transform, false);
			}
			box.transform.localPosition = position;
			box.size = size;
			box.isTrigger = true;
			box.gameObject.layer = IgnoreRaycastLayer;
			return box;
		}

		/// <summary>A trigger sphere on the Ignore Raycast layer, on the object given or on a new one.</summary>
		private static SphereCollider Sphere(GameObject parent, float radius, params Type[] components)
		{
			GameObject go = parent ?? new GameObject(components[0].Name);
			foreach (Type type in components)
			{
				go.AddComponent(type);
			}
			var sphere = go.AddComponent<SphereCollider>();
			sphere.radius = radius;
			sphere.isTrigger = true;
			go.layer = IgnoreRaycastLayer;
			return sphere;
		}
	}
}
