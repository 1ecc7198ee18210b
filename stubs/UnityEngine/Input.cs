// Stand-in for the engine's Input: keys, mouse buttons and the pointer position, from a simulated state that hosts set.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Hosts and tests press and release with <see cref="SetKey"/> / <see cref="SetMouseButton"/>. A change is seen from
	/// the next frame on, as the engine samples devices when a frame begins: GetKeyDown / GetKeyUp are true during
	/// that one frame (both, if a key was pressed and released between two frames).
	/// </summary>
	public static partial class Input
	{
		private sealed class KeyState
		{
			public bool held;
			public int downFrame = -1;
			public int upFrame = -1;
		}

		private static readonly Dictionary<KeyCode, KeyState> keys = new Dictionary<KeyCode, KeyState>();

		public static Vector3 mousePosition { get; private set; }

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (!keys.TryGetValue(key, out KeyState state))
			{
				state = keys[key] = new KeyState();
			}
			if (state.held == pressed)
			{
				return;
			}
			state.held = pressed;
			if (pressed)
			{
				state.downFrame = Time.frameCount + 1;
			}
			else
			{
				state.upFrame = Time.frameCount + 1;
			}
		}

		public static void SetMouseButton(int button, bool pressed) => SetKey(KeyCode.Mouse0 + button, pressed);

		/// <summary>Releases everything (tests).</summary>
		public static void Reset()
		{
			keys.Clear();
			mousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out KeyState s) && IsHeld(s);
		public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out KeyState s) && s.downFrame == Time.frameCount;
		public static bool GetKeyUp(KeyCode key) => keys.TryGetValue(key, out KeyState s) && s.upFrame == Time.frameCount;

		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

		public static bool anyKey
		{
			get
			{
				foreach (KeyState s in keys.Values)
				{
					if (IsHeld(s))
					{
						return true;
					}
				}
				return false;
			}
		}

		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyState s in keys.Values)
				{
					if (s.downFrame == Time.frameCount)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>Held as of this frame: pressed on or before it, and not released by it.</summary>
		private static bool IsHeld(KeyState s)
		{
			int frame = Time.frameCount;
			return s.held ? frame >= s.downFrame : frame < s.upFrame && s.downFrame < s.upFrame && frame >= s.downFrame;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
	}
}
