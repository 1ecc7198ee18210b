// Stand-in for the screen-recording plugin's state enums and callbacks.
namespace VoxelBusters.ReplayKit.NativePlugins
{
	public enum ReplayKitInitialisationState
	{
		Success,
		Failed
	}

	public enum ReplayKitRecordingState
	{
		Unknown,
		Started,
		Ended,
		Available,
		Failed
	}

	public delegate void InitialiseCompleteCallback(ReplayKitInitialisationState state, string message);

	public delegate void RecordingStateChangeCallback(ReplayKitRecordingState state, string message);
}
