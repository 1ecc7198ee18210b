// Stand-in for FMOD Studio's event instance: a silent handle that keeps its playback state, volume, pitch and parameters.
using System.Collections.Generic;

namespace FMOD.Studio
{
	/// <summary>
	/// A handle, as in FMOD: copies share one instance. The default handle, and a handle whose instance was
	/// released and has stopped, is invalid and answers ERR_INVALID_HANDLE.
	/// </summary>
	public struct EventInstance
	{
		private readonly State state;

		internal EventInstance(string path)
		{
			state = new State(path);
		}

		private bool Valid => state != null && !state.destroyed;

		public bool isValid() => Valid;

		public RESULT start()
		{
			if (!Valid)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.playback = PLAYBACK_STATE.PLAYING;
			return RESULT.OK;
		}

		public RESULT stop(STOP_MODE mode)
		{
			if (!Valid)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.playback = PLAYBACK_STATE.STOPPED;
			state.destroyed = state.released;
			return RESULT.OK;
		}

		/// <summary>Marks the instance for destruction: at once when stopped, else when it stops.</summary>
		public RESULT release()
		{
			if (!Valid)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.released = true;
			state.destroyed = state.playback == PLAYBACK_STATE.STOPPED;
			return RESULT.OK;
		}

		public RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
		{
			playbackState = Valid ? state.playback : PLAYBACK_STATE.STOPPED;
			return Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setPaused(bool paused)
		{
			if (!Valid)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.paused = paused;
			return RESULT.OK;
		}

		public RESULT getPaused(out bool paused)
		{
			paused = Valid && state.paused;
			return Result;
		}

		public RESULT setVolume(float volume)
		{
			if (!Valid)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.volume = volume;
			return RESULT.OK;
		}

		public RESULT getVolume(out float volume) => getVolume(out volume, out _);

		public RESULT getVolume(out float volume, out float finalvolume)
		{
			volume = finalvolume = Valid ? state.volume : 0f;
			return Result;
		}

		public RESULT setPitch(float pitch)
		{
			if (!Valid)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.pitch = pitch;
			return RESULT.OK;
		}

		public RESULT getPitch(out float pitch) => getPitch(out pitch, out _);

		public RESULT getPitch(out float pitch, out float finalpitch)
		{
			pitch = finalpitch = Valid ? state.pitch : 0f;
			return Result;
		}

		public RESULT setParameterValue(string name, float value) => SetParameter(name, value);

		public RESULT getParameterValue(string name, out float value) => getParameterValue(name, out value, out _);

		public RESULT getParameterValue(string name, out float value, out float finalvalue) => GetParameter(name, out value, out finalvalue);

		public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => SetParameter(name, value);

		public RESULT getParameterByName(string name, out float value) => getParameterByName(name, out value, out _);

		public RESULT getParameterByName(string name, out float value, out float finalvalue) => GetParameter(name, out value, out finalvalue);

		public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
		{
			if (!Valid)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.attributes = attributes;
			return RESULT.OK;
		}

		public RESULT get3DAttributes(out ATTRIBUTES_3D attributes)
		{
			attributes = Valid ? state.attributes : default;
			return Result;
		}

		private RESULT Result => Valid ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

		private RESULT SetParameter(string name, float value)
		{
			if (!Valid)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			if (string.IsNullOrEmpty(name))
			{
				return RESULT.ERR_INVALID_PARAM;
			}
			state.parameters[name] = value;
			return RESULT.OK;
		}

		private RESULT GetParameter(string name, out float value, out float finalvalue)
		{
			value = finalvalue = 0f;
			if (!Valid)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			if (name == null || !state.parameters.TryGetValue(name, out value))
			{
				return RESULT.ERR_INVALID_PARAM;
			}
			finalvalue = value;
			return RESULT.OK;
		}

		private sealed class State
		{
			internal readonly string path;
			internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
			internal PLAYBACK_STATE playback = PLAYBACK_STATE.STOPPED;
			internal float volume = 1f;
			internal float pitch = 1f;
			internal bool paused;
			internal bool released;
			internal bool destroyed;
			internal ATTRIBUTES_3D attributes;

			internal State(string path)
			{
				this.path = path;
			}
		}
	}
}
