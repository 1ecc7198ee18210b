// Stand-in for EasyTouch: the scene's touch-gesture recogniser, driven by simulated touches from a host.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	/// <summary>
	/// The scene's gesture component (<see cref="instance"/>). The host simulates fingers with <see cref="TouchDown"/>,
	/// <see cref="TouchMove"/> and <see cref="TouchUp"/> (or <see cref="Tap"/> and <see cref="Swipe"/>): a finger that moves
	/// beyond the stationary tolerance swipes (SwipeStart, Swipe, SwipeEnd with its direction), one that lifts without
	/// doing so taps (SimpleTap). Gestures are recognised only while an enabled instance is in the scene.
	/// </summary>
	public class EasyTouch : MonoBehaviour
	{
		public enum SwipeDirection
		{
			None,
			Left,
			Right,
			Up,
			Down
		}

		private class Finger
		{
			public Vector2 start;
			public Vector2 last;
			public bool swiping;
			public GameObject uiElement;
		}

		private static readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();
		private static float stationaryTolerance = 15f;

		public static EasyTouch instance { get; private set; }

		public static event Action<Gesture> On_SimpleTap;
		public static event Action<Gesture> On_SwipeStart;
		public static event Action<Gesture> On_Swipe;
		public static event Action<Gesture> On_SwipeEnd;

		/// <summary>How far (pixels) a finger may move and still count as stationary.</summary>
		public static void SetStationaryTolerance(float tolerance)
		{
			stationaryTolerance = tolerance;
		}

		/// <summary>Simulates a finger touching the screen; uiElement is the UI object under it, if any.</summary>
		public static void TouchDown(int fingerIndex, Vector2 position, GameObject uiElement = null)
		{
			if (!Recognising)
			{
				return;
			}
			fingers[fingerIndex] = new Finger { start = position, last = position, uiElement = uiElement };
		}

		/// <summary>Simulates a touching finger moving.</summary>
		public static void TouchMove(int fingerIndex, Vector2 position)
		{
			if (!Recognising || !fingers.TryGetValue(fingerIndex, out Finger finger))
			{
				return;
			}
			Vector2 delta = position - finger.last;
			finger.last = position;
			if (!finger.swiping)
			{
				if ((position - finger.start).magnitude <= stationaryTolerance)
				{
					return;
				}
				finger.swiping = true;
				On_SwipeStart?.Invoke(Make(fingerIndex, finger, finger.start, Vector2.zero));
			}
			On_Swipe?.Invoke(Make(fingerIndex, finger, position, delta));
		}

		/// <summary>Simulates a finger lifting: ends its swipe, or taps if it stayed put.</summary>
		public static void TouchUp(int fingerIndex, Vector2 position)
		{
			if (!Recognising || !fingers.TryGetValue(fingerIndex, out Finger finger))
			{
				return;
			}
			TouchMove(fingerIndex, position);
			fingers.Remove(fingerIndex);
			if (finger.swiping)
			{
				Gesture end = Make(fingerIndex, finger, position, Vector2.zero);
				end.swipe = Direction(position - finger.start);
				On_SwipeEnd?.Invoke(end);
			}
			else
			{
				On_SimpleTap?.Invoke(Make(fingerIndex, finger, position, Vector2.zero));
			}
		}

		/// <summary>Simulates a quick tap with finger 0.</summary>
		public static void Tap(Vector2 position, GameObject uiElement = null)
		{
			TouchDown(0, position, uiElement);
			TouchUp(0, position);
		}

		/// <summary>Simulates a swipe with finger 0 from one point to another, in the given number of moves.</summary>
		public static void Swipe(Vector2 from, Vector2 to, int steps = 5, GameObject uiElement = null)
		{
			TouchDown(0, from, uiElement);
			for (int i = 1; i < steps; i++)
			{
				TouchMove(0, Vector2.Lerp(from, to, (float)i / steps));
			}
			TouchUp(0, to);
		}

		private static bool Recognising => instance != null && instance.isActiveAndEnabled;

		private static Gesture Make(int fingerIndex, Finger finger, Vector2 position, Vector2 delta)
		{
			return new Gesture
			{
				fingerIndex = fingerIndex,
				startPosition = finger.start,
				position = position,
				deltaPosition = delta,
				swipe = finger.swiping ? Direction(position - finger.start) : SwipeDirection.None,
				pickedUIElement = finger.uiElement
			};
		}

		private static SwipeDirection Direction(Vector2 move)
		{
			if (move == Vector2.zero)
			{
				return SwipeDirection.None;
			}
			if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
			{
				return move.x < 0f ? SwipeDirection.Left : SwipeDirection.Right;
			}
			return move.y < 0f ? SwipeDirection.Down : SwipeDirection.Up;
		}

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
				fingers.Clear();
			}
		}
	}
}
