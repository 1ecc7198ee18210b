// Stand-in for FMOD Studio's mixer bus: a silent handle that keeps its volume, mute and pause.
namespace FMOD.Studio
{
	/// <summary>A handle, as in FMOD: every lookup of one path shares the same bus. The default handle is invalid.</summary>
	public struct Bus
	{
		private readonly MixerState state;

		internal Bus(MixerState state)
		{
			this.state = state;
		}

		public bool isValid() => state != null;

		public RESULT setVolume(float volume)
		{
			if (state == null)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.volume = volume;
			return RESULT.OK;
		}

		public RESULT getVolume(out float volume) => getVolume(out volume, out _);

		public RESULT getVolume(out float volume, out float finalvolume)
		{
			volume = finalvolume = state != null ? state.volume : 0f;
			return state != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setMute(bool mute)
		{
			if (state == null)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.mute = mute;
			return RESULT.OK;
		}

		public RESULT getMute(out bool mute)
		{
			mute = state != null && state.mute;
			return state != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		public RESULT setPaused(bool paused)
		{
			if (state == null)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.paused = paused;
			return RESULT.OK;
		}

		public RESULT getPaused(out bool paused)
		{
			paused = state != null && state.paused;
			return state != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}
	}

	/// <summary>What a bus or VCA keeps: the settings last given to it.</summary>
	internal sealed class MixerState
	{
		internal float volume = 1f;
		internal bool mute;
		internal bool paused;
	}
}
