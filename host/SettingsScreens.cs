/*
 * Adjusts the menu canvas for pad and keyboard play: it links the car selector and the settings
 * button vertically, gives each audio screen's slider template a Slider, lays out the cheat keypad
 * on a grid, sets what each screen selects first on controller input, and builds the
 * control-scheme scroll content and the saving notice. It reads fields through SceneWiring.Get, so
 * the objects they name must already be set on the canvas's components.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
	/// <summary>
	/// The layout of the settings screens and the screens they lead to, for a pad or keyboard: what each selects
	/// first, the cheat keypad's buttons in a grid, the control-scheme screen's two pages, the saving notice.
	/// </summary>
	public static class SettingsScreens
	{
		public static void Wire(GameObject canvas)
		{
			var menu = canvas.GetComponentInChildren<MenuUI>(true);
			var carSelector = SceneWiring.Get<Button>(menu, "categorySelectionButton");
			var settingsButton = SceneWiring.Get<Button>(menu, "settingsButton");
			// Navigation is a struct, so it is copied, changed and assigned back; the car selector
			// keeps its own mode and other links and only gains an up neighbour.
			Navigation navigation = carSelector.navigation;
			navigation.selectOnUp = settingsButton;
			carSelector.navigation = navigation;
			// A fresh explicit Navigation leaves every direction but down empty, so the settings
			// button only leads down to the car selector.
			settingsButton.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnDown = carSelector };

			foreach (BaseAudioSettingsUI settings in canvas.GetComponentsInChildren<BaseAudioSettingsUI>(true))
			{
				var template = SceneWiring.Get<SliderSetting>(settings, "sliderTemplate");
				// The template's slider field gets a Slider added to the template's own object,
				// not to a child.
				SceneWiring.Set(template, "slider", template.gameObject.AddComponent<Slider>());
			}

			var cheats = canvas.GetComponentInChildren<CheatUI>(true);
			var digits = new Button[10];
			for (int i = 0; i < 10; i++)
			{
				digits[i] = SceneWiring.Child<Button>(cheats.gameObject, "digit" + i);
				// Digits 1 to 9 form a 3 by 3 block with 0 below its middle: i=1 gives column -1,
				// row 2; i=5 gives (4%3)-1=0, 2-4/3=1, the centre; i=9 gives column 1, row 0; 0
				// sits at column 0, row -1.
				Place(digits[i], i == 0 ? 0 : (i - 1) % 3 - 1, i == 0 ? -1 : 2 - (i - 1) / 3);
			}
			SceneWiring.Set(cheats, "digitButtons", digits);
			// Delete and enter flank the 0 key on row -1, and back and reset sit above the top row
			// on row 3.
			Place(SceneWiring.Get<Button>(cheats, "deleteButton"), -1, -1);
			Place(SceneWiring.Get<Button>(cheats, "enterButton"), 1, -1);
			Place(SceneWiring.Get<Button>(cheats, "backButton"), -1, 3);
			Place(SceneWiring.Get<Button>(cheats, "resetButton"), 1, 3);
			// Digit 1 is the keypad's top-left key.
			SceneWiring.Set<GuiState>(cheats, "selectOnControllerInput", digits[1].gameObject);

			var credits = canvas.GetComponentInChildren<CreditsUI>(true);
			SceneWiring.Set<GuiState>(credits, "selectOnControllerInput", SceneWiring.Get<Button>(credits, "backButton").gameObject);

			var controlScheme = canvas.GetComponentInChildren<ControlSchemeUI>(true);
			var scrollSnap = SceneWiring.Get<ScrollSnap>(controlScheme, "scrollSnap");
			var scrollRect = scrollSnap.GetComponent<ScrollRect>();
			// The scroll rect gets a new content child, holding the control scheme's two pages.
			scrollRect.content = SceneWiring.Child<RectTransform>(scrollSnap.gameObject, "content");
			SceneWiring.Child<Outline>(scrollRect.content.gameObject, "vertical");
			SceneWiring.Child<Outline>(scrollRect.content.gameObject, "horizontal");
			SceneWiring.Set(controlScheme, "scrollRect", scrollRect);
			SceneWiring.Set<GuiState>(controlScheme, "selectOnControllerInput", SceneWiring.Get<Button>(controlScheme, "backButton").gameObject);

			var saving = canvas.GetComponentInChildren<SavingWidgetUI>(true);
			var savingText = SceneWiring.Get<Text>(saving, "savingText");
			savingText.transform.SetParent(SceneWiring.Get<GameObject>(saving, "container").transform, false);
			savingText.text = "Saving...";
			// The saving notice selects nothing on controller input.
			SceneWiring.Set<GuiState>(saving, "selectOnControllerInput", null);
		}

		/// <summary>Puts a button on the keypad's grid, so that pad moves find their neighbours by position.</summary>
		private static void Place(Button button, int column, int row)
		{
			// One grid step is 100 units of the button's local position.
			button.transform.localPosition = new Vector3(column * 100f, row * 100f, 0f);
		}
	}
}
