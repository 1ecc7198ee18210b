// Stand-in for FMOD for Unity: the runtime manager that creates event instances and places listeners, and [EventRef].
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
	/// <summary>No banks are loaded and no sound is made, so any non-empty path names an event.</summary>
	public static class RuntimeManager
	{
		private static readonly Dictionary<int, Vector3> listeners = new Dictionary<int, Vector3>();

		public static EventInstance CreateInstance(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new EventNotFoundException(path);
			}
			return new EventInstance(path);
		}

		/// <summary>Places a listener (the ears of one player) at the object.</summary>
		public static void SetListenerLocation(int listenerIndex, GameObject gameObject)
		{
			listeners[listenerIndex] = gameObject.transform.position;
		}
	}

	public class EventNotFoundException : Exception
	{
		public EventNotFoundException(string path) : base("FMOD Studio event not found '" + path + "'")
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class EventRefAttribute : PropertyAttribute
	{
	}
}
