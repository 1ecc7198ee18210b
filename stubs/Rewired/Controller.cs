// Stand-in for Rewired's Controller: a simulated input device whose input is set per action.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	/// <summary>
	/// A simulated device. There are no element maps: the host sets each action's value on the device
	/// (<see cref="SetActionValue"/>, 1 = pressed) and players read the actions of the devices assigned to them.
	/// Values are compared frame by frame (Time.frameCount) to find presses and releases.
	/// </summary>
	public abstract class Controller
	{
		/// <summary>A value at least this far from zero counts as a pressed button.</summary>
		public const float ButtonThreshold = 0.5f;

		private readonly Dictionary<int, float> live = new Dictionary<int, float>();
		private Dictionary<int, float> thisFrame = new Dictionary<int, float>();
		private Dictionary<int, float> lastFrame = new Dictionary<int, float>();
		private int syncedFrame = int.MinValue;

		protected Controller(ControllerType type, int id, string name)
		{
			this.type = type;
			this.id = id;
			this.name = name;
			isConnected = true;
		}

		public ControllerType type { get; }
		public int id { get; }
		public string name { get; }
		public bool enabled { get; set; } = true;
		public bool isConnected { get; internal set; }

		/// <summary>True in the frame in which any action of this device became pressed (either way along an axis).</summary>
		public bool GetAnyButtonDown()
		{
			if (!enabled || !isConnected)
			{
				return false;
			}
			Sync();
			foreach (KeyValuePair<int, float> entry in thisFrame)
			{
				if (IsPressed(Math.Abs(entry.Value)) && !IsPressed(Math.Abs(Read(lastFrame, entry.Key))))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Simulates device input: sets the value of an action on this device (1 = pressed, 0 = released).</summary>
		public void SetActionValue(int actionId, float value)
		{
			Sync();
			live[actionId] = value;
			if (value != 0f && enabled && isConnected && ReInput.isReady)
			{
				ReInput.controllers.SetLastActive(this);
			}
		}

		/// <summary>The action's value in the current frame, or in the frame before.</summary>
		internal float GetValue(int actionId, bool previousFrame)
		{
			if (!enabled || !isConnected)
			{
				return 0f;
			}
			Sync();
			return Read(previousFrame ? lastFrame : thisFrame, actionId);
		}

		internal static bool IsPressed(float value) => value >= ButtonThreshold;

		/// <summary>Releases every action (the device was unplugged).</summary>
		internal void ReleaseAll()
		{
			Sync();
			live.Clear();
		}

		/// <summary>
		/// Snapshots lazily on the first touch in a frame. Values written between frames take effect in the next frame,
		/// so the previous frame's values are the snapshot taken in that frame, or the live values if nothing touched
		/// this device since (then nothing changed since).
		/// </summary>
		private void Sync()
		{
			int frame = Time.frameCount;
			if (frame == syncedFrame)
			{
				return;
			}
			lastFrame = frame == syncedFrame + 1 ? thisFrame : new Dictionary<int, float>(live);
			thisFrame = new Dictionary<int, float>(live);
			syncedFrame = frame;
		}

		private static float Read(Dictionary<int, float> values, int actionId) => values.TryGetValue(actionId, out float v) ? v : 0f;

		public override string ToString() => name;
	}
}
