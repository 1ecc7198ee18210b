/*
 * Builds the main scene in code. This covers the Rewired input manager with four players and named
 * actions, the event system, EasyTouch, one Managers object carrying every manager, the menu
 * camera, and a canvas with a child per screen type. It also builds the game state machine with
 * its three gameplay sub-machines. Build first creates objects and sets the first cross links by
 * field name, then runs SceneWiring.FillAll and ApplyData over seven roots. Only after that does
 * it wire parts that read filled fields back through SceneWiring.Get: menu navigation, reparented
 * texts, HUD and upgrade arrays, and the control labels. Finally it switches every GuiState off,
 * so screens start hidden until a state shows them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HedgehogTeam.EasyTouch;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The first scene: the root state machine with its states, the game's managers, the cameras, the screens,
	/// the input set-up and the event system.
	/// </summary>
	public static class FirstScene
	{
		/// <summary>
		/// GameHost loads the scene by this name through SceneManager.LoadScene, so the two must
		/// agree.
		/// </summary>
		public const string Name = "Main";

		/// <summary>The input manager's actions: the menus' ids as the game reads them, then the car's.</summary>
		public static readonly (int id, string name)[] Actions =
		{
			(0, "UIHorizontal"), (1, "UIVertical"), (9, "UISubmit"), (10, "UICancel"), (30, "UIOption"),
			(37, "UIAlternateOption"), (38, "UISelect"), (40, "Accelerate"), (41, "Brake"), (42, "Steer"),
			(43, "Handbrake"), (44, "Boost"), (45, "Flip"), (46, "Spin"), (47, "Roll"), (48, "Stabilize"),
			(49, "Reset"), (50, "Start"), (51, "NextCar"), (52, "PreviousCar")
		};

		/// <summary>
		/// Each type becomes one canvas child named after the type, in this order.
		/// </summary>
		private static readonly Type[] screens =
		{
			typeof(MenuUI), typeof(IntroductionUI), typeof(ConfirmWidgetUI), typeof(SavingWidgetUI),
			typeof(CarSelectionUI), typeof(MenuSettingsUI), typeof(CreditsUI), typeof(CheatUI), typeof(ControlSchemeUI),
			typeof(MultiplayerCarSelectionUI), typeof(MultiplayerSetupUI), typeof(MultiplayerSettingsUI),
			typeof(SwitchControlGuideUI), typeof(LoadingUI), typeof(TimedBriefingUI), typeof(FreeroamBriefingUI),
			typeof(CountdownUI), typeof(HudUI), typeof(GameSettingsUI), typeof(GameoverUI), typeof(ScoreUI),
			typeof(MultiplayerDriveUI), typeof(MultiplayerGameOverUI), typeof(ControlUI), typeof(StoreUI),
			typeof(SpinnerUI), typeof(LevelSelectUI), typeof(StatsUI)
		};

		public static void Build()
		{
			var input = new GameObject("Rewired Input Manager").AddComponent<InputManager>();
			// Four Rewired players are set up. GameHost's commands pick one by index, with 0 as
			// the default.
			input.playerCount = 4;
			foreach (var (id, name) in Actions)
			{
				// Each action keeps its fixed id. GameHost later finds actions by name through
				// ReInput.mapping.GetAction, so names must stay unique.
				input.AddAction(id, name);
			}
			var eventSystem = new GameObject("EventSystem", typeof(EventSystem), typeof(UIInputModule));
			var easyTouch = new GameObject("EasyTouch", typeof(EasyTouch));

			var managers = new GameObject("Managers", typeof(Car), typeof(Score), typeof(Audio), typeof(Replay),
				typeof(StuntManager), typeof(VibrationManager), typeof(DetectInput), typeof(Visual), typeof(Localization),
				typeof(Positions), typeof(LevelManager), typeof(CameraManager), typeof(Advertisement), typeof(Rewired.Platforms.Switch.NintendoSwitchInputManager));
			var menuCamera = new GameObject("MenuCamera", typeof(Camera), typeof(MenuCameraController));
			// The MainCamera tag is what Unity's Camera.main looks for.
			menuCamera.tag = "MainCamera";

			var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(UI));
			foreach (Type screen in screens)
			{
				SceneWiring.Child(canvas, screen.Name, screen);
			}

			// The tutorial beside the screens (it keeps its counts at quit), its hint over the touch controls
			Tutorial tutorial = SceneWiring.Child<Tutorial>(canvas, "Tutorial");
			// The hint is created inside ControlUI's object. Passing true lets
			// GetComponentInChildren find screens that may be inactive.
			SceneWiring.Set(tutorial, "hint", SceneWiring.Child(canvas.GetComponentInChildren<ControlUI>(true).gameObject, "hint"));

			var machine = new GameObject("GameStateMachine", typeof(GameStateMachine));
			// States returns the first child it made, so this is the EntryState object.
			var entry = States(machine, typeof(EntryState), typeof(LoadLevelState), typeof(IntroductionState), typeof(MenuState),
				typeof(SettingsState), typeof(CreditsState), typeof(CheatState), typeof(ControlSchemeState), typeof(CarSelectionState),
				typeof(MultiplayerCarSelectionState), typeof(MultiplayerSetupState), typeof(StoreState), typeof(SpinnerState),
				typeof(LevelSelectState), typeof(StatsState)).GetComponent<EntryState>();
			GameObject timed = States(machine, typeof(TimedGameplayStateMachine));
			// Several state types (PauseState, SpinnerState, BaseCountdownState) appear under more
			// than one machine. Each machine gets its own instance as its own child.
			States(timed, typeof(BaseResetLevelState), typeof(TimedBriefingState), typeof(BaseCountdownState),
				typeof(TimedDriveState), typeof(PauseState), typeof(GameOverState), typeof(DebriefState), typeof(ScoreState), typeof(SpinnerState));
			GameObject freeroam = States(machine, typeof(FreeroamGameplayStateMachine));
			States(freeroam, typeof(BaseResetLevelState), typeof(FreeroamBriefingState), typeof(BaseCountdownState),
				typeof(FreeroamDriveState), typeof(PauseState));
			GameObject multiplayer = States(machine, typeof(MultiplayerGameplayStateMachine));
			States(multiplayer, typeof(MultiplayerResetLevelState), typeof(MultiplayerDriveState), typeof(PauseState),
				typeof(MultiplayerGameOverState));

			SceneWiring.Set(entry, "vehicleSelection", PlayerLoop.BuildAsset(() => new GameObject("VehicleSelection").AddComponent<VehicleSelection>()));
			SceneWiring.Set(managers.GetComponent<CameraManager>(), "menuCamera", menuCamera.GetComponent<MenuCameraController>());
			SceneWiring.Set(managers.GetComponent<CameraManager>(), "gameCameraPrefab", PlayerLoop.BuildAsset(GameCamera));
			// The root machine is searched including inactive children.
			foreach (BaseBriefingState briefing in machine.GetComponentsInChildren<BaseBriefingState>(true))
			{
				// A TimedBriefingState gets TimedBriefingUI; any other briefing state, such as
				// FreeroamBriefingState, gets FreeroamBriefingUI.
				SceneWiring.Set(briefing, "briefingUI", briefing is TimedBriefingState
					? (BaseBriefingUI)canvas.GetComponentInChildren<TimedBriefingUI>(true)
					: canvas.GetComponentInChildren<FreeroamBriefingUI>(true));
			}

			var roots = new[] { input.gameObject, eventSystem, easyTouch, managers, menuCamera, canvas, machine };
			// AddWindows runs before FillAll and ApplyData, so its windows are under the canvas
			// when they run. Wire runs after them.
			MultiplayerScene.AddWindows(canvas);
			SceneWiring.FillAll(roots);
			SceneWiring.ApplyData(roots);
			MultiplayerScene.Wire(canvas);
			WireMenu(canvas.GetComponentInChildren<MenuUI>(true));
			SettingsScreens.Wire(canvas);
			// Adds a label child to the level button template, which is read from its already
			// filled field.
			SceneWiring.Child<Text>(SceneWiring.Get<Button>(canvas.GetComponentInChildren<LevelSelectUI>(true), "levelButtonTemplate").gameObject, "label");
			ControlUI controls = canvas.GetComponentInChildren<ControlUI>(true);
			WireChallengePanel(SceneWiring.Get<ChallengePanelItem>(canvas.GetComponentInChildren<TimedBriefingUI>(true), "templatePanelItem"));
			foreach (BaseToggleUI settings in canvas.GetComponentsInChildren<BaseToggleUI>(true))
			{
				// Each toggle screen's selectOnControllerInput is set to its own exit button.
				SceneWiring.Set(settings, "selectOnControllerInput", SceneWiring.Get<Button>(settings, "exitButton").gameObject);
			}
			ConfirmWidgetUI confirm = canvas.GetComponentInChildren<ConfirmWidgetUI>(true);
			SceneWiring.Set(confirm, "selectOnControllerInput", SceneWiring.Get<Button>(confirm, "confirmButton").gameObject);
			WireHiddenParts(canvas);
			HudUI hud = canvas.GetComponentInChildren<HudUI>(true);
			// Makes challengeText0 to challengeText2 under the HUD and sets them as one array in
			// index order.
			SceneWiring.Set(hud, "challengeTexts", Enumerable.Range(0, 3).Select(i => SceneWiring.Child<Text>(hud.gameObject, "challengeText" + i)).ToArray());
			CarUpgradeItemUI upgradeRow = canvas.GetComponentInChildren<CarUpgradeItemUI>(true);
			// Only the first CarUpgradeItemUI found gets the five bars, bar0 to bar4.
			SceneWiring.Set(upgradeRow, "bars", Enumerable.Range(0, 5).Select(i => SceneWiring.Child<Image>(upgradeRow.gameObject, "bar" + i)).ToArray());
			// Each control button text shows its own name in brackets, for example "(brake
			// button)". The field holds the text objects, not the Text components.
			SceneWiring.Set(controls, "buttons", new[] { "left", "right", "brake" }.Select(name => Label(SceneWiring.Child<Text>(controls.gameObject, name), "(" + name + " button)")).ToArray());
			SceneWiring.Child<Text>(SceneWiring.Get<GameObject>(tutorial, "hint"), "hintText");
			// Runs last and over all roots, including inactive objects, so every screen starts off
			// whatever the earlier steps did.
			foreach (GuiState screen in roots.SelectMany(root => root.GetComponentsInChildren<GuiState>(true)))
			{
				screen.gameObject.SetActive(false);
			}
		}

		/// <summary>The game camera prefab: the camera that follows a car, with its listener, shake and effects.</summary>
		private static CameraController GameCamera()
		{
			// The controller moves the root; the shake offsets the view inside it.
			var camera = new GameObject("GameCamera", typeof(CameraController), typeof(RektFMODListener));
			// The Camera and CameraShake share the View child, and only the Camera is stored in
			// the controller's cam field.
			var controller = camera.GetComponent<CameraController>();
			SceneWiring.Set(controller, "cam", SceneWiring.Child(camera, "View", typeof(Camera), typeof(CameraShake)).GetComponent<Camera>());
			SceneWiring.Set(controller, "boostLines", SceneWiring.Child<MeshRenderer>(camera, "BoostLines"));
			SceneWiring.Set(controller, "speedWaves", SceneWiring.Child<MeshRenderer>(camera, "SpeedWaves"));
			// The camera has its own FillAll and ApplyData because it is built as a separate
			// asset, not under the scene roots.
			SceneWiring.FillAll(new[] { camera });
			SceneWiring.ApplyData(new[] { camera });
			return controller;
		}

		/// <summary>
		/// The menu's layout for a pad or keyboard: the car selector above the start button, each changing its
		/// choice with left and right; the start button is selected first. The menu message's background is off
		/// until a message opens.
		/// </summary>
		private static void WireMenu(MenuUI menu)
		{
			// Both buttons are read from fields that FillAll has set, so this only works after
			// that step.
			var start = SceneWiring.Get<Button>(menu, "startButton");
			var carSelector = SceneWiring.Get<Button>(menu, "categorySelectionButton");
			SceneWiring.Set(menu, "selectOnControllerInput", start.gameObject);
			// With explicit navigation, only the directions given here lead anywhere: up from
			// start goes to the selector, and down from the selector goes back to start.
			start.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = carSelector };
			carSelector.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnDown = start };
			SceneWiring.Get<GameObject>(menu, "menuMessageBackground").SetActive(false);
		}

		/// <summary>The texts (and buttons) that the code hides with their button or panel: each inside it (screen, part, button or panel).</summary>
		private static void WireHiddenParts(GameObject canvas)
		{
			// Each entry is the screen type, the field of the part to move, and the field of the
			// button or panel that receives it.
			foreach (var (screen, part, holder) in new (Type, string, string)[]
			{
				(typeof(MenuUI), "spinnerButton", "coinOnlySpinner"), (typeof(MenuUI), "spinPriceText", "spinnerButton"),
				(typeof(CheatUI), "cheatListText", "cheatList"), (typeof(ScoreUI), "spinPriceText", "coinSpinnerButton"),
				(typeof(TimedBriefingUI), "playButtonText", "playButton"), (typeof(TimedBriefingUI), "nextButtonText", "nextButton"),
				(typeof(FreeroamBriefingUI), "playButtonText", "playButton"), (typeof(FreeroamBriefingUI), "nextButtonText", "nextButton"),
				(typeof(FreeroamBriefingUI), "timeText", "timeContainer"), (typeof(HudUI), "clocksText", "clocksContainer"),
				(typeof(CarSelectionUI), "coinAmountLabel", "coinAmountContainer"), (typeof(CarSelectionUI), "customizationInteractionLabel", "customizationButton"),
				(typeof(CarSelectionUI), "customizationButton", "customizationMenu"), (typeof(CarSelectionUI), "upgradeButton", "customizationMenu"),
				(typeof(StoreUI), "starterPackText", "starterPackButton"), (typeof(StoreUI), "cheatsText", "cheatsButton"),
				(typeof(StoreUI), "coinDoublerText", "coinDoublerButton")
			})
			{
				// Takes the first GuiState of that type under the canvas. First throws if no such
				// screen exists.
				GuiState owner = canvas.GetComponentsInChildren<GuiState>(true).First(screen.IsInstanceOfType);
				object container = SceneWiring.Get<object>(owner, holder);
				// The holder field may hold a GameObject or a component, and either way its
				// transform becomes the parent. For example, MenuUI's spinPriceText moves under
				// spinnerButton, which another entry moves under coinOnlySpinner.
				SceneWiring.Get<Component>(owner, part).transform.SetParent(container is GameObject panel ? panel.transform : ((Component)container).transform, false);
			}
		}

		/// <summary>The challenge panel: the skip price on the skip button, and the coins that fly from it when its reward is collected.</summary>
		private static void WireChallengePanel(ChallengePanelItem panel)
		{
			// The skip price text becomes a child of the skip button.
			SceneWiring.Get<Text>(panel, "txtSkipPrice").transform.SetParent(SceneWiring.Get<Button>(panel, "btnSkipCoin").transform, false);
			SceneWiring.Child<UICoinsExplosion>(panel.gameObject, "coinExplosion");
			// The template panel is filled on its own because its coin explosion child is added
			// after the scene-wide FillAll.
			SceneWiring.FillAll(new[] { panel.gameObject });
		}

		/// <summary>
		/// Sets the shown text and returns its object, so the result can go straight into an array
		/// of GameObjects.
		/// </summary>
		private static GameObject Label(Text text, string shown)
		{
			text.text = shown;
			return text.gameObject;
		}

		/// <summary>Adds one child object per state to a machine; returns the first.</summary>
		private static GameObject States(GameObject machine, params Type[] states)
		{
			// ToArray forces every state's child to be created. Taking only the first would leave
			// Select's other children unmade. An empty list throws here.
			return states.Select(state => SceneWiring.Child(machine, state.Name, state)).ToArray()[0];
		}
	}
}
