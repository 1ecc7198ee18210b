/*
 * Wraps a native screen-recording plugin behind PlayerData settings. Initialize subscribes to the
 * plugin's events and starts plugin setup only when recording is enabled; until setup succeeds and
 * permission is stored, the public record, stop, discard and preview calls do nothing. Turning
 * recording on without stored permission starts a test recording. When the app regains focus,
 * whether that recording is running decides the permission, which is saved, and a refusal switches
 * the feature back off.
 */
using System;
using UnityEngine;
using VoxelBusters.ReplayKit;
using VoxelBusters.ReplayKit.NativePlugins;

public class Replay : Singleton<Replay>
{
    public bool IsRecording
    {
        get
        {
            // False until the plugin reports successful setup, so this can be queried at any time.
            return replayKitManagerInitialized && ReplayKitManager.IsRecording();
        }
    }

    public bool HasRecordedGameplay
    {
        get
        {
            return replayKitManagerInitialized && ReplayKitManager.IsPreviewAvailable();
        }
    }

    /// <summary>
    /// Raised when the recording state becomes Available.
    /// </summary>
    public Action OnReplayAvailable;
    /// <summary>
    /// Raised only when UseReplayRecording actually changes value.
    /// </summary>
    public Action OnUseReplayStatusChanged;

    private bool replayKitManagerInitialized = false;
    private bool initializing = false;
    private bool checkingPermission = false;
    private bool canRecord { get { return replayKitManagerInitialized && PlayerData.HasReplayPermission; } }

    public void Initialize()
    {
        ReplayKitManager.DidInitialise += ReplayKitManager_DidInitialise;
        ReplayKitManager.DidRecordingStateChange += ReplayKitManager_DidRecordingStateChange;

        if (PlayerData.UseReplayRecording)
        {
            InitializeReplayKit();
        }
    }

    private void InitializeReplayKit()
    {
        // Ignores repeat requests while setup is pending or already done.
        if (replayKitManagerInitialized || initializing)
        {
            return;
        }
        initializing = true;
        ReplayKitManager.Initialise();
    }

    private void ReplayKitManager_DidRecordingStateChange(ReplayKitRecordingState state, string message)
    {
        switch (state)
        {
            case ReplayKitRecordingState.Unknown:
                break;
            case ReplayKitRecordingState.Started:
                break;
            case ReplayKitRecordingState.Ended:
                break;
            case ReplayKitRecordingState.Available:
                if (OnReplayAvailable != null)
                {
                    OnReplayAvailable();
                }
                break;
            default:
                break;
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus && checkingPermission)
        {
            // Waits one second of unscaled time, so the wait also runs while the game is paused,
            // before checking whether the test recording started.
            CoroutineHelper.DelayUnscaled(() =>
           {
               if (ReplayKitManager.IsRecording())
               {
                   HandlePermissionGiven(true);
               }
               else
               {
                   HandlePermissionGiven(false);
               }
           }, 1f);
        }
    }

    private void HandlePermissionGiven(bool permission)
    {
        // Only the first result of a check counts; later focus events return here.
        if (!checkingPermission)
        {
            return;
        }
        checkingPermission = false;
        ReplayKitManager.StopRecording();
        PlayerData.HasReplayPermission = permission;
        if (!permission)
        {
            SetUseReplayRecording(false);
        }
    }

    private void SetUseReplayRecording(bool use)
    {
        if (PlayerData.UseReplayRecording == use)
        {
            return;
        }
        PlayerData.UseReplayRecording = use;
        if (OnUseReplayStatusChanged != null)
        {
            OnUseReplayStatusChanged();
        }
    }

    private void ReplayKitManager_DidInitialise(ReplayKitInitialisationState state, string message)
    {
        initializing = false;
        // A failed setup leaves the flag false, so later calls stay no-ops until another toggle
        // retries.
        replayKitManagerInitialized = state == ReplayKitInitialisationState.Success;
        if (replayKitManagerInitialized && checkingPermission)
        {
            // A permission check that was waiting on setup starts its test recording here.
            ReplayKitManager.StartRecording(false);
        }
    }

    public void ToggleRecording()
    {
        bool allowRecording = PlayerData.UseReplayRecording;
        SetUseReplayRecording(!allowRecording);

        if (PlayerData.UseReplayRecording)
        {
            if (!PlayerData.HasReplayPermission)
            {
                checkingPermission = true;
            }
            if (!replayKitManagerInitialized)
            {
                InitializeReplayKit();
            }
            else
            {
                if (checkingPermission)
                {
                    ReplayKitManager.StartRecording(false);
                }
            }
        }
        else
        {
            // Discard runs before the flag is cleared because canRecord requires the flag;
            // clearing it makes the next enable run setup again.
            DiscardRecording();
            replayKitManagerInitialized = false;
        }
    }

    public void StartRecording()
    {
        if (!canRecord)
            return;
        ReplayKitManager.StartRecording(false);
    }

    public void StopRecording()
    {
        if (!canRecord)
            return;
        ReplayKitManager.StopRecording();
    }

    public void PauseRecording()
    {
        if (!canRecord)
            return;
    }

    public void ResumeRecording()
    {
        if (!canRecord)
            return;
    }

    public void DiscardRecording()
    {
        if (!canRecord)
            return;
        ReplayKitManager.Discard();
    }

    public bool ShowPreviewWindow()
    {
        if (!canRecord)
            return false;
        if (ReplayKitManager.IsPreviewAvailable())
        {
            return ReplayKitManager.Preview();
        }
        return false;
    }
}
