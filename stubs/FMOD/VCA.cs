// Stand-in for FMOD Studio's VCA (a volume control over several buses): a silent handle that keeps its volume.
namespace FMOD.Studio
{
	/// <summary>A handle, as in FMOD: every lookup of one path shares the same VCA. The default handle is invalid.</summary>
	public struct VCA
	{
		private readonly MixerState state;

		internal VCA(MixerState state)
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
	}
}
