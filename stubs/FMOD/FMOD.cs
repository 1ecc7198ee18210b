// Stand-in for FMOD Studio's event instances: silent handles that keep their playback state, volume and pitch.
namespace FMOD
{
	public enum RESULT
	{
		OK,
		ERR_INVALID_HANDLE
	}
}

namespace FMOD.Studio
{
	public enum STOP_MODE
	{
		ALLOWFADEOUT,
		IMMEDIATE
	}

	/// <summary>
	/// A handle, as in FMOD: copies share one instance. The default handle, and a handle whose instance was
	/// released and has stopped, is invalid and answers ERR_INVALID_HANDLE.
	/// </summary>
	public struct EventInstance
	{
		private sealed class State
		{
			public string path;
			public bool playing;
			public bool released;
			public float volume = 1f;
			public float pitch = 1f;
		}

		private readonly State state;

		internal EventInstance(string path)
		{
			state = new State { path = path };
		}

		private bool Valid => state != null && !(state.released && !state.playing);

		public bool isPlaying() => Valid && state.playing;

		public RESULT start() => Set(s => s.playing = true);
		public RESULT stop(STOP_MODE mode) => Set(s => s.playing = false);
		public RESULT release() => Set(s => s.released = true);
		public RESULT setVolume(float volume) => Set(s => s.volume = volume);
		public RESULT setPitch(float pitch) => Set(s => s.pitch = pitch);

		private RESULT Set(System.Action<State> change)
		{
			if (!Valid)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			change(state);
			return RESULT.OK;
		}
	}
}
