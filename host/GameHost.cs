/*
 * Drives the game without an engine loop, from text commands. The constructor sets the platform,
 * resets PlayerLoop, clears leftover static listeners, registers scenes and loads the main scene.
 * Execute splits a line into words and maps the first word to frame stepping, action input,
 * event-system clicks, key presses, a screen report or quit. Input commands set action values on a
 * controller chosen or connected by DeviceOf, step a frame, optionally run for a time, then set
 * the values back to zero and step again, so each press is seen both down and up. Screen only
 * reads the live scene and builds a text report.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Does the engine's part: loads the first scene, runs frames, and turns commands into device input.
	/// </summary>
	public class GameHost
	{
		/// <summary>
		/// Set once Application.quitting fires, for example after the quit command.
		/// </summary>
		public bool Quit { get; private set; }

		public GameHost(RuntimePlatform platform)
		{
			Application.platform = platform;
			PlayerLoop.Reset();
			// Runs before this run attaches its quitting handler, so it only removes what earlier
			// runs left.
			ForgetListeners();
			Application.quitting += () => Quit = true;
			Scenes.Register();
			SceneManager.LoadScene(FirstScene.Name);
		}

		/// <summary>
		/// As at a new start of the program: the static events keep no listener (and the game no input device) from the last run in this process
		/// (the tests start the game again and again in one process).
		/// </summary>
		private static void ForgetListeners()
		{
			// Types with open generic parameters are skipped because reflection cannot read or set
			// their static fields.
			foreach (Type type in typeof(Car).Assembly.GetTypes().Where(type => !type.ContainsGenericParameters))
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					// Only writable static fields whose type is a delegate or a Rewired Controller
					// are reset. Const and readonly fields are left alone.
					if ((typeof(Delegate).IsAssignableFrom(field.FieldType) || typeof(Controller).IsAssignableFrom(field.FieldType)) && !field.IsLiteral && !field.IsInitOnly)
					{
						field.SetValue(null, null);
					}
				}
			}
		}

		/// <summary>Runs one command line; returns what it prints, if anything.</summary>
		public string Execute(string line)
		{
			// Repeated spaces are dropped, so a blank line gives no words and returns null.
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return null;
			}
			switch (words[0])
			{
				case "wait":
					// Runs the game for the given number of seconds.
					PlayerLoop.Run(Number(words[1]));
					return null;
				case "press":
					Hold(words[1], 1f, 0f, Player(words, 2));
					return null;
				case "hold":
					// For example, "hold Accelerate,Steer 1,-1 2 1" holds both actions for two
					// seconds on player 1.
					Hold(words[1], words[2], Number(words[3]), Player(words, 4));
					return null;
				case "move":
					Move(words[1]);
					return null;
				case "click":
					// The text after the verb is first tried as a target for EventSystem.Click. If
					// that fails, it is tried as a row label.
					if (!EventSystem.current.Click(string.Join(" ", words.Skip(1))) && !ClickRow(string.Join(" ", words.Skip(1))))
					{
						return "Nothing to click: " + string.Join(" ", words.Skip(1));
					}
					PlayerLoop.Frame();
					return null;
				case "key":
					// The key name is parsed without regard to case. The key is down for one frame
					// and up for the next.
					var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
					Input.SetKey(key, true);
					PlayerLoop.Frame();
					Input.SetKey(key, false);
					PlayerLoop.Frame();
					return null;
				case "screen":
					return Screen();
				case "quit":
					Application.Quit();
					return null;
				default:
					return "Unknown command: " + words[0];
			}
		}

		/// <summary>Each active screen, the texts it shows, its new-item badges and lit outlines.</summary>
		public string Screen()
		{
			var output = new StringBuilder();
			foreach (GuiState screen in UnityEngine.Object.FindObjectsOfType<GuiState>())
			{
				output.AppendLine("[" + screen.GetType().Name + "]");
				foreach (Text text in screen.GetComponentsInChildren<Text>())
				{
					if (!string.IsNullOrEmpty(text.text))
					{
						output.AppendLine("  " + text.name + ": " + text.text);
					}
				}
				foreach (CarStatItemUI stat in screen.GetComponentsInChildren<CarStatItemUI>())
				{
					// The bar's x scale is reported as a percent. For example, a scale of 0.75
					// gives "75%".
					output.AppendLine(string.Format(CultureInfo.InvariantCulture, "  stat {0}: {1:0}%", stat.Upgrade, SceneWiring.Get<RectTransform>(stat, "bar").localScale.x * 100f));
				}
				foreach (CarUpgradeItemUI upgrade in screen.GetComponentsInChildren<CarUpgradeItemUI>())
				{
					output.AppendLine("  upgrade " + upgrade.Data.Type + ": level " + upgrade.Data.Current + " of " + upgrade.Data.Unlocked + " bought");
				}
				foreach (Transform shown in screen.GetComponentsInChildren<Transform>())
				{
					// && binds tighter than ||. A transform is listed if its name ends in "Icon"
					// and contains "new" in any case, or if it has an enabled Outline.
					if (shown.name.EndsWith("Icon") && shown.name.ToLower().Contains("new") || shown.GetComponent<Outline>()?.enabled == true)
					{
						output.AppendLine("  shown: " + shown.name);
					}
				}
			}
			GameObject selected = EventSystem.current.currentSelectedGameObject;
			if (selected != null)
			{
				Text label = selected.GetComponentInChildren<Text>();
				output.AppendLine("[Selected] " + selected.name + (label != null ? ": " + label.text : ""));
			}
			foreach (VehicleParent car in UnityEngine.Object.FindObjectsOfType<VehicleParent>())
			{
				Vector3 position = car.transform.position;
				output.AppendLine(string.Format(CultureInfo.InvariantCulture, "[Car {0}] position: {1:0.0} {2:0.0} {3:0.0}  speed: {4:0.0}",
					car.PlayerID, position.x, position.y, position.z, car.GetSpeed()));
				// Lists the mesh names of the sticker, the spoiler and the first wheel renderer,
				// in that order.
				output.AppendLine("  looks: " + string.Join(", ", new[] { "stickerMesh", "spoilerMesh" }.Select(field => SceneWiring.Get<MeshFilter>(car.VehicleChanger, field))
					.Append(SceneWiring.Get<Renderer[]>(car.VehicleChanger, "wheelRenderer")[0].GetComponent<MeshFilter>()).Select(filter => filter.sharedMesh.name)));
			}
			foreach (Component pickup in UnityEngine.Object.FindObjectsOfType<CollectibleBaja>().Concat<Component>(UnityEngine.Object.FindObjectsOfType<CollectibleCrown>())
				.Concat(UnityEngine.Object.FindObjectsOfType<CollectibleGift>()).Concat(UnityEngine.Object.FindObjectsOfType<UFOPickup>()))
			{
				Vector3 position = pickup.transform.position;
				output.AppendLine(string.Format(CultureInfo.InvariantCulture, "[{0}] position: {1:0.0} {2:0.0} {3:0.0}", pickup.GetType().Name, position.x, position.y, position.z));
			}
			foreach (CameraController camera in UnityEngine.Object.FindObjectsOfType<CameraController>())
			{
				string shown = string.Join(" ", camera.GetComponentsInChildren<Transform>().Where(t => t.name.EndsWith("Text")).Select(t => t.name));
				if (shown.Length > 0)
				{
					output.AppendLine("[" + camera.name + "] shows: " + shown);
				}
			}
			// Only pads with a motor above zero are listed.
			foreach (Joystick pad in ReInput.controllers.Joysticks.Where(pad => pad.vibrationLeftMotor > 0f || pad.vibrationRightMotor > 0f))
			{
				output.AppendLine(string.Format(CultureInfo.InvariantCulture, "[{0}] vibration: {1:0.00} {2:0.00}", pad.name, pad.vibrationLeftMotor, pad.vibrationRightMotor));
			}
			return output.ToString();
		}

		/// <summary>Clicks the element of the settings row (or other group) whose label shows the text.</summary>
		private static bool ClickRow(string label)
		{
			// Only the first Text whose whole text equals the label is used. If there is none, the
			// loop does not run and the result is false.
			Text text = UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.text == label);
			for (Transform row = text?.transform.parent; row != null; row = row.parent)
			{
				// Starts at the text's parent and climbs. The first ancestor with an active
				// Selectable anywhere below it supplies the element.
				Selectable element = row.GetComponentInChildren<Selectable>();
				if (element != null)
				{
					return EventSystem.current.Click(element.gameObject);
				}
			}
			return false;
		}

		/// <summary>Sets an action on the player's device for the given time (a press lasts one frame), then releases it.</summary>
		public void Hold(string action, float value, float seconds, int player) =>
			Hold(action, value.ToString(CultureInfo.InvariantCulture), seconds, player);

		/// <summary>Holds several actions at once: "Accelerate,Steer" with "1,-1" (the last value serves the rest).</summary>
		private void Hold(string actions, string values, float seconds, int player)
		{
			Controller controller = DeviceOf(player);
			string[] names = actions.Split(',');
			string[] numbers = values.Split(',');
			int[] ids = names.Select(name => ReInput.mapping.GetAction(name).id).ToArray();
			for (int i = 0; i < ids.Length; i++)
			{
				// Values pair with actions by index, and the last value fills in for the rest. For
				// example, "Accelerate,Steer,Boost" with "1,-1" gives Boost -1.
				controller.SetActionValue(ids[i], Number(numbers[Math.Min(i, numbers.Length - 1)]));
			}
			// At least one frame passes with the values set, so a press with 0 seconds is still
			// seen.
			PlayerLoop.Frame();
			if (seconds > 0f)
			{
				PlayerLoop.Run(seconds);
			}
			foreach (int id in ids)
			{
				// Every action is set back to zero and one more frame runs, so the game sees the
				// release.
				controller.SetActionValue(id, 0f);
			}
			PlayerLoop.Frame();
		}

		/// <summary>
		/// Menu moves always go to player 0. Up and right are +1, down and left are -1, and any
		/// other word does nothing.
		/// </summary>
		private void Move(string direction)
		{
			switch (direction)
			{
				case "up":
					Hold("UIVertical", 1f, 0f, 0);
					break;
				case "down":
					Hold("UIVertical", -1f, 0f, 0);
					break;
				case "left":
					Hold("UIHorizontal", -1f, 0f, 0);
					break;
				case "right":
					Hold("UIHorizontal", 1f, 0f, 0);
					break;
			}
		}

		/// <summary>The keyboard for player 0 where the platform has one, else the player's pad (plugged in when missing).</summary>
		private static Controller DeviceOf(int player)
		{
			Player rewiredPlayer = ReInput.players.GetPlayer(player);
			// The keyboard is used only for player 0, and only if that player has it.
			if (player == 0 && rewiredPlayer.controllers.ContainsController(ReInput.controllers.Keyboard))
			{
				return ReInput.controllers.Keyboard;
			}
			Joystick joystick = rewiredPlayer.controllers.Joysticks.FirstOrDefault();
			if (joystick == null)
			{
				// A missing pad is connected under a one-based name. For example, player 1 gets
				// "Pad 2", which is then given to the player.
				joystick = ReInput.controllers.ConnectJoystick("Pad " + (player + 1));
				if (!rewiredPlayer.controllers.ContainsController(joystick))
				{
					rewiredPlayer.controllers.AddController(joystick, true);
				}
			}
			return joystick;
		}

		private static int Player(string[] words, int index)
		{
			// With no player word, player 0 is used.
			return words.Length > index ? int.Parse(words[index]) : 0;
		}

		private static float Number(string word)
		{
			// The invariant culture makes "0.5" parse the same whatever the system locale.
			return float.Parse(word, CultureInfo.InvariantCulture);
		}
	}
}
