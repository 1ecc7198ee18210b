/*
 * Answers platform questions from Unity's Application: one boolean per runtime platform, a
 * CurrentPlatform that picks the first match in a fixed order, and feature switches built from
 * those booleans. Android and iOS together turn on the free-to-play, cloud syncing and touch
 * switches.
 */
using UnityEngine;

/// <summary>
/// What the game does differently per platform, answered from the runtime platform.
/// The mobile versions are free to play; the others are bought up front.
/// </summary>
public static class PlatformDependent
{
	/// <summary>
	/// All is a wildcard for lists such as MenuMessageData's; CurrentPlatform never returns it.
	/// </summary>
	public enum Platform
	{
		All,
		Editor,
		StandAlone,
		Android,
		iOS,
		tvOS,
		NintendoSwitch
	}

	public static Platform CurrentPlatform
	{
		get
		{
			// Editor is checked first, so play mode in the editor reports Editor; any platform not
			// matched by the checks below falls back to StandAlone.
			if (Editor) return Platform.Editor;
			if (Android) return Platform.Android;
			if (iOS) return Platform.iOS;
			if (tvOS) return Platform.tvOS;
			if (NintendoSwitch) return Platform.NintendoSwitch;
			return Platform.StandAlone;
		}
	}

	public static bool Editor => Application.isEditor;
	public static bool StandAlone => Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer;
	public static bool Android => Application.platform == RuntimePlatform.Android;
	public static bool iOS => Application.platform == RuntimePlatform.IPhonePlayer;
	public static bool tvOS => Application.platform == RuntimePlatform.tvOS;
	public static bool NintendoSwitch => Application.platform == RuntimePlatform.Switch;
	public static bool NintendoSwitchOnDevice => NintendoSwitch && !Editor;

	public static bool FreeToPlay => Android || iOS;
	public static bool AllowReplayRecording => iOS;
	public static bool AllowCloudSyncing => Android || iOS;
	public static bool AllowOnScreenTouchControls => Android || iOS;
	public static bool AllowSwipeInput => Android || iOS || tvOS;
	public static bool AllowPostProcessing => !NintendoSwitch;
	public static bool ShowSaveWriteWarning => NintendoSwitch;
}
