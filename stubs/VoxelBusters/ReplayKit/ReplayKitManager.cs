// Stand-in for the screen-recording plugin's ReplayKitManager: this device has no screen recording.
using UnityEngine;
using VoxelBusters.ReplayKit.NativePlugins;

namespace VoxelBusters.ReplayKit
{
	/// <summary>
	/// Screen recording is a device service that is not available here: initialising reports failure, starting a
	/// recording reports failure, and nothing is ever recording or available to preview.
	/// </summary>
	public static class ReplayKitManager
	{
		private const string NotAvailable = "Screen recording is not available on this device.";

		public static event InitialiseCompleteCallback DidInitialise;
		public static event RecordingStateChangeCallback DidRecordingStateChange;

		public static void Initialise()
		{
			Debug.Log("ReplayKit: " + NotAvailable);
			DidInitialise?.Invoke(ReplayKitInitialisationState.Failed, NotAvailable);
		}

		public static bool IsRecording() => false;

		public static bool IsPreviewAvailable() => false;

		public static void StartRecording(bool enableMicrophone)
		{
			DidRecordingStateChange?.Invoke(ReplayKitRecordingState.Failed, NotAvailable);
		}

		public static void StopRecording()
		{
		}

		public static void Discard()
		{
		}

		public static bool Preview() => false;
	}
}
