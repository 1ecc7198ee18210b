// Stand-in for FMOD for Unity's RuntimeManager: creates silent event instances and hands out buses and VCAs by path.
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
	/// <summary>
	/// No banks are loaded and no sound is made, so any non-empty path names an event. Instances keep what is
	/// set on them; buses and VCAs are shared per path so a volume set through one lookup reads back through another.
	/// </summary>
	public static class RuntimeManager
	{
		private static readonly Dictionary<string, MixerState> buses = new Dictionary<string, MixerState>();
		private static readonly Dictionary<string, MixerState> vcas = new Dictionary<string, MixerState>();

		public static EventInstance CreateInstance(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new EventNotFoundException(path);
			}
			return new EventInstance(path);
		}

		public static void PlayOneShot(string path, Vector3 position = default)
		{
			EventInstance instance = CreateInstance(path);
			instance.set3DAttributes(position.To3DAttributes());
			instance.start();
			instance.release();
		}

		public static void PlayOneShotAttached(string path, GameObject gameObject)
		{
			EventInstance instance = CreateInstance(path);
			AttachInstanceToGameObject(instance, gameObject.transform, gameObject.GetComponent<Rigidbody>());
			instance.start();
			instance.release();
		}

		/// <summary>Gives the instance the object's position; a silent instance has no need to follow it afterwards.</summary>
		public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody = null)
		{
			instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform, rigidBody));
		}

		public static void DetachInstanceFromGameObject(EventInstance instance)
		{
		}

		private static readonly Dictionary<int, FMOD.ATTRIBUTES_3D> listeners = new Dictionary<int, FMOD.ATTRIBUTES_3D>();

		/// <summary>Places a listener (the ears of one player) at the object.</summary>
		public static void SetListenerLocation(int listenerIndex, GameObject gameObject)
		{
			listeners[listenerIndex] = RuntimeUtils.To3DAttributes(gameObject.transform, null);
		}

		public static Bus GetBus(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new BusNotFoundException(path);
			}
			return new Bus(Mixer(buses, path));
		}

		public static VCA GetVCA(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new VCANotFoundException(path);
			}
			return new VCA(Mixer(vcas, path));
		}

		private static MixerState Mixer(Dictionary<string, MixerState> mixers, string path)
		{
			if (!mixers.TryGetValue(path, out MixerState state))
			{
				state = mixers[path] = new MixerState();
			}
			return state;
		}
	}
}
