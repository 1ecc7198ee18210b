/*
 * Registers a factory under each resource path, so that asking for Cars/DefaultCar builds a whole
 * car in code and the CarArt paths give empty named meshes. Build first puts the car's behaviours
 * on a root object. It then adds children for the engine, effects, stunt detectors, four
 * suspension and wheel pairs, axles, art meshes, collider parts and inactive templates. Each piece
 * is handed to the components that need it by field name through SceneWiring.Set.
 * SceneWiring.FillAll and ApplyData run only after all of this, so they see the finished
 * hierarchy. MeshObject serves both the art factories and Build.
 */
using Rekt.StuntDetectors;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The car prefab Resources/Cars/DefaultCar, and the blank art the car library points at (CarArt/...).
	/// </summary>
	public static class CarPrefab
	{
		/// <summary>
		/// Only binds paths to factories; nothing is built until a path is loaded, and each load
		/// calls its factory again.
		/// </summary>
		public static void Register()
		{
			Resources.RegisterPrefab("Cars/DefaultCar", Build);
			Resources.RegisterPrefab("CarArt/Body", () => MeshObject("Body"));
			Resources.RegisterPrefab("CarArt/Brakes", () => MeshObject("Brakes"));
			Resources.RegisterPrefab("CarArt/Collision", () =>
			{
				// The car's shape in four boxes: the wheels (radius 0.5 around the car's origin) carry the bottom 0.2 m clear.
				var collision = new GameObject("Collision");
				// Each tuple is name, centre y, centre z, height and length. For example, "rear"
				// spans y -0.2 to 0.4 and z -2.0 to -1.2 around its centre of 0.1 and -1.6.
				var parts = new[] { ("rear", 0.1f, -1.6f, 0.6f, 0.8f), ("under", -0.25f, 0f, 0.1f, 3.6f), ("front", 0.1f, 1.6f, 0.6f, 0.8f), ("mid", 0.25f, 0f, 0.9f, 2.4f) };
				foreach (var (part, y, z, height, length) in parts)
				{
					GameObject mesh = MeshObject(part);
					// The meshes have no vertices, so each part's box exists only as its bounds,
					// all 1.8 wide. This edit stays within the part because MeshObject gives every
					// object its own new Mesh.
					mesh.GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(new Vector3(0f, y, z), new Vector3(1.8f, height, length));
					// Passing false keeps the local placement, so the bounds stay relative to the
					// Collision root.
					mesh.transform.SetParent(collision.transform, false);
				}
				return collision;
			});
		}

		/// <summary>
		/// Makes a named object with an empty mesh of the same name. The car's looks report in
		/// GameHost.Screen reads these mesh names.
		/// </summary>
		private static GameObject MeshObject(string name)
		{
			var go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
			go.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
			return go;
		}

		private static GameObject Build()
		{
			// Every behaviour sits on the one root object, so any of them can reach the others
			// with GetComponent on the car.
			var car = new GameObject("DefaultCar", typeof(Rigidbody), typeof(VehicleParent), typeof(VehicleChanger), typeof(CarInput),
				typeof(StuntDetect), typeof(CarFX), typeof(GrindMovement), typeof(VelocityTracker), typeof(VehicleDebug),
				typeof(CarCollisionHandler), typeof(VehicleDamage), typeof(CarFMODAudio), typeof(FlipControl), typeof(VehicleAssist),
				typeof(SlipstreamController));
			car.tag = "Car";
			var vp = car.GetComponent<VehicleParent>();
			SceneWiring.Child(car, "Engine", typeof(GasMotor), typeof(ContinuousTransmission), typeof(SteeringControl));
			SceneWiring.Child(car, "StabilizeVisual", typeof(MeshRenderer), typeof(StabilizeVisual));
			SceneWiring.Child(car, "TireScreech", typeof(TireScreech));
			SceneWiring.Child(car, "StuntDetectors", typeof(StuntWheelsDetector), typeof(StuntJumpDetector), typeof(StuntDriftDetector),
				typeof(StuntFlipDetector), typeof(StuntGrindDetector));
			// TireVibration gets its own child object, and the VehicleParent's tireVibration field
			// is set to it by name.
			SceneWiring.Set(vp, "tireVibration", SceneWiring.Child<TireVibration>(car, "TireVibration"));
			vp.CarViewpoint = SceneWiring.Child(car, "CarViewpoint").transform;

			// Wheels: even indices are the front ones, odd the rear ones; 0 and 3 are on the left, 1 and 2 on the right
			var names = new[] { "FL", "RR", "FR", "RL" };
			// Each position matches the name at the same index. For example, index 1 (RR) is at x
			// 0.8, z -1.3: right side, rear.
			var positions = new[] { new Vector3(-0.8f, 0f, 1.3f), new Vector3(0.8f, 0f, -1.3f), new Vector3(0.8f, 0f, 1.3f), new Vector3(-0.8f, 0f, -1.3f) };
			vp.Wheels = new Wheel[4];
			var wheelRenderers = new Renderer[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject suspension = SceneWiring.Child(car, "suspension" + names[i], typeof(Suspension));
				suspension.transform.localPosition = positions[i];
				GameObject wheel = SceneWiring.Child(suspension, "Wheel", typeof(Wheel), typeof(TireMarkCreate), typeof(SphereCollider));
				wheel.layer = LayerMask.NameToLayer("Wheels");
				// The wheel sphere is a trigger and pushes nothing. Ground.FixedUpdate gives the
				// wheels their contact through SetContact and ClearContact.
				wheel.GetComponent<SphereCollider>().isTrigger = true;
				vp.Wheels[i] = wheel.GetComponent<Wheel>();
				// The wheel and its suspension point at each other. Each needs its own link, so
				// both lines are set.
				vp.Wheels[i].suspensionParent = suspension.GetComponent<Suspension>();
				vp.Wheels[i].suspensionParent.wheel = vp.Wheels[i];
				GameObject mesh = MeshObject("WheelMesh");
				mesh.transform.SetParent(wheel.transform, false);
				// The renderers are collected in wheel order and passed to the changer as one
				// array further down.
				wheelRenderers[i] = mesh.GetComponent<MeshRenderer>();
			}
			for (int i = 0; i < 2; i++)
			{
				// Axle0 is given wheel 2 (FR) and Axle1 wheel 3 (RL) as OppositeWheel.
				SceneWiring.Set(SceneWiring.Child<AxleFx>(car, "Axle" + i), "OppositeWheel", vp.Wheels[i + 2].transform);
			}

			var changer = car.GetComponent<VehicleChanger>();
			GameObject body = MeshObject("Body");
			body.transform.SetParent(car.transform, false);
			GameObject brakes = MeshObject("BrakeLights");
			brakes.transform.SetParent(car.transform, false);
			GameObject stickerParent = SceneWiring.Child(car, "StickerParent");
			GameObject sticker = MeshObject("Sticker");
			sticker.transform.SetParent(stickerParent.transform, false);
			GameObject spoilerParent = SceneWiring.Child(car, "SpoilerParent");
			GameObject spoiler = MeshObject("Spoiler");
			spoiler.transform.SetParent(spoilerParent.transform, false);
			SceneWiring.Set(changer, "bodyMesh", body.GetComponent<MeshFilter>());
			SceneWiring.Set(changer, "bodyRenderer", body.GetComponent<MeshRenderer>());
			SceneWiring.Set(changer, "brakeLightsMesh", brakes.GetComponent<MeshFilter>());
			SceneWiring.Set(changer, "stickerMesh", sticker.GetComponent<MeshFilter>());
			SceneWiring.Set(changer, "spoilerMesh", spoiler.GetComponent<MeshFilter>());
			SceneWiring.Set(changer, "stickerParent", stickerParent.transform);
			SceneWiring.Set(changer, "spoilerParent", spoilerParent.transform);
			SceneWiring.Set(changer, "wheelRenderer", wheelRenderers);
			// Each name is both a child object and a field of the changer with the same name.
			// Every part gets the Car tag and the Vehicles layer.
			foreach (string collider in new[] { "colRear", "colUnder", "colFront", "colMid" })
			{
				var part = SceneWiring.Child<MeshCollider>(car, collider);
				part.gameObject.tag = "Car";
				part.gameObject.layer = LayerMask.NameToLayer("Vehicles");
				SceneWiring.Set(changer, collider, part);
			}
			GameObject lightTrail = SceneWiring.Child(car, "LightTrailTemplate");
			SceneWiring.Child(lightTrail, "Trail", typeof(TrailRenderer));
			// The template is switched off after its child is added, so it stays inactive while
			// the changer holds it.
			lightTrail.SetActive(false);
			SceneWiring.Set(changer, "lightTrailTemplate", lightTrail);
			GameObject exhaust = SceneWiring.Child(car, "ExhaustParticlesTemplate");
			SceneWiring.Child(exhaust, "Particles", typeof(ParticleSystem));
			exhaust.SetActive(false);
			SceneWiring.Set(changer, "exhaustParticlesTemplate", exhaust);
			// These prefabs come from PlayerLoop.BuildAsset and are not added as children of the
			// car.
			SceneWiring.Set(vp, "blobShadowProjectorPrefab", PlayerLoop.BuildAsset(() => new GameObject("BlobShadow", typeof(Projector))));
			SceneWiring.Set(vp, "unlockBoxPrefab", PlayerLoop.BuildAsset(() => new GameObject("UnlockBox")));

			// Runs last so that filling and data see every child and every field already set
			// above.
			SceneWiring.FillAll(new[] { car });
			SceneWiring.ApplyData(new[] { car });
			return car;
		}
	}
}
