using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The multiplayer parts of the scenes: the numbered player slots of the screens' two- and four-player layouts,
	/// the menu's player icons, the HUD's time and mode banners, the results rows' wins box, the controls guide's slides, and the pickups the
	/// modes place (the Baja checkpoint and the crown, each a trigger sphere).
	/// </summary>
	public static class MultiplayerScene
	{
		private const int IgnoreRaycastLayer = 2;

		public static void Register()
		{
			Resources.RegisterPrefab("Collectibles/Checkpoint", () => Pickup(typeof(CollectibleBaja), 4f));
			Resources.RegisterPrefab("Collectibles/Crown", () => Pickup(typeof(CollectibleCrown), 6f));
		}

		/// <summary>Before the references are filled: the controls guide's slide window.</summary>
		public static void AddWindows(GameObject canvas)
		{
			SceneWiring.Child(canvas.GetComponentInChildren<SwitchControlGuideUI>(true).gameObject, "ControllerWindow", typeof(MultiplayerSetupControllerWindow));
		}

		/// <summary>After the references are filled.</summary>
		public static void Wire(GameObject canvas)
		{
			Slots(Column(canvas.GetComponentInChildren<MultiplayerCarSelectionUI>(true), "continueButton"));
			Column(canvas.GetComponentInChildren<MultiplayerSetupUI>(true), "modeButton", "levelButton", "settingsButton", "controlsButton", "playButton");
			Column(canvas.GetComponentInChildren<MultiplayerSettingsUI>(true), "exitButton");
			Column(canvas.GetComponentInChildren<SwitchControlGuideUI>(true), "closeButton");
			Column(canvas.GetComponentInChildren<GameSettingsUI>(true), "exitButton");
			Column(canvas.GetComponentInChildren<MultiplayerGameOverUI>(true), "retryButton", "setupButton", "exitButton");
			MultiplayerDriveUI drive = canvas.GetComponentInChildren<MultiplayerDriveUI>(true);
			Slots(drive);
			foreach (string label in new[] { "timeRemainingLabel", "gameModeLabel" })
			{
				SceneWiring.Get<Text>(drive, label).transform.SetParent(SceneWiring.Child(drive.gameObject, label + "Box").transform, false);
			}

			var row = SceneWiring.Get<MultiplayerScoreInfoUI>(canvas.GetComponentInChildren<MultiplayerGameOverUI>(true), "scoreItemTemplate");
			SceneWiring.Get<Text>(row, "winsLabel").transform.SetParent(SceneWiring.Get<GameObject>(row, "winsContainer").transform, false);

			var amount = SceneWiring.Get<MenuMultiplayerAmountButton>(canvas.GetComponentInChildren<MenuUI>(true), "multiplayerAmountButton");
			var icon = SceneWiring.Get<GameObject>(amount, "playerTemplate");
			icon.transform.SetParent(SceneWiring.Get<RectTransform>(amount, "playerContainer"), false);
			icon.AddComponent<Text>().text = "[player]";
			icon.SetActive(false);

			var slides = SceneWiring.Get<Transform>(canvas.GetComponentInChildren<MultiplayerSetupControllerWindow>(true), "slidesContainer");
			for (int i = 1; i <= 3; i++)
			{
				SceneWiring.Child<Text>(slides.gameObject, "Slide").text = "slide " + i;
			}
		}

		/// <summary>The level's ground as the Baja mode finds it: a box tagged Ground whose top is the ground's height 0.</summary>
		public static void AddArena(GameObject level)
		{
			var box = SceneWiring.Child<BoxCollider>(level, "ArenaGround");
			box.gameObject.tag = "Ground";
			box.center = new Vector3(0f, -0.5f, 0f);
			box.size = new Vector3(240f, 1f, 240f);
		}

		/// <summary>A screen's buttons for a pad, one above the other; the first is selected first.</summary>
		private static GuiState Column(GuiState screen, params string[] buttons)
		{
			Button[] column = buttons.Select(button => SceneWiring.Get<Button>(screen, button)).ToArray();
			SceneWiring.Set(screen, "selectOnControllerInput", column[0].gameObject);
			for (int i = 0; i < column.Length; i++)
			{
				column[i].navigation = new Navigation
				{
					mode = Navigation.Mode.Explicit,
					selectOnUp = i > 0 ? column[i - 1] : null,
					selectOnDown = i + 1 < column.Length ? column[i + 1] : null
				};
			}
			return screen;
		}

		/// <summary>A screen's player slots: two in the two-player layout, four in the four-player one.</summary>
		private static void Slots(GuiState screen)
		{
			foreach ((string layout, int count) in new[] { ("twoPlayer", 2), ("fourPlayer", 4) })
			{
				GameObject parent = SceneWiring.Get<GameObject>(screen, layout);
				for (int i = 0; i < count; i++)
				{
					SceneWiring.Set(SceneWiring.Child<MultiplayerPlayerUIContainer>(parent, "Player" + i), "playerId", i);
				}
			}
		}

		private static GameObject Pickup(System.Type type, float radius)
		{
			var pickup = new GameObject(type.Name, typeof(SphereCollider), type);
			pickup.layer = IgnoreRaycastLayer;
			var trigger = pickup.GetComponent<SphereCollider>();
			trigger.isTrigger = true;
			trigger.radius = radius;
			SceneWiring.FillAll(new[] { pickup });
			return pickup;
		}
	}
}
