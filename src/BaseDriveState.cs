/*
 * Holds the driving logic shared by play modes. Activation sets gravity, starts music and a level
 * run on new sessions, starts scoring, gives cars control and subscribes the pause sources. Every
 * pause route goes through OnPauseClicked, which stops the score session and enters PauseState
 * only while pauseAllowed is true. Deactivation undoes control, events and camera effects.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BaseDriveState : StateWithData<BaseDriveState.Data>
{
    public class Data : StateData
    {
        public bool StartNewSession;
    }

    [SerializeField]
    protected Timer timer;

    [SerializeField]
    protected Score score;

    [SerializeField]
    protected Car car;

    [SerializeField]
    protected CameraManager cameraManager;

    [SerializeField]
    protected DetectInput detectInput;

    protected bool pauseAllowed;

    /// <summary>
    /// Seconds after entering this state during which app pauses are ignored while replay recording
    /// is on.
    /// </summary>
    private float pauseTimeOutForReplayPermissionPopup = 2;

    protected override void OnActivate()
    {
        pauseAllowed = true;

        const float k_baseGravity = 9.81f;
        if (Cheat.IsActive(CheatType.MoonGravity))
        {
            // Reduces gravity to about 8.17 (9.81 × 0.833).
            Physics.gravity = Vector3.down * k_baseGravity * 0.833f;
        }
        else
        {
            Physics.gravity = Vector3.down * k_baseGravity;
        }

        // Skipped when returning from pause, so music and the level run are not restarted.
        if (stateData.StartNewSession)
        {
            Audio.Instance.StartGameMusic();
            Level.Instance.StartForRun();
            Audio.Instance.PlayFMOD("Announcer/Go", false);
        }

        score.StartSession();
        car.SetControl(true);
        DetectInput.OnSwitchGameResumed += OnSwitchGameResumed;

        // Deactivation unsubscribes over the same index range, so ActiveCarCount must not change
        // while the state is active.
        for (int i = 0; i < car.ActiveCarCount; ++ i)
            car.GetVehicleParent(i).CarInput.OnPlayerPressedStartButton += OnPlayerPauseClicked;

        cameraManager.SetGameCameraEffectsEnabled(true);

        LoadingUI.ResetLoadingDots();
        EventSystem.current.SetSelectedGameObject(null);
    }

    private void OnPlayerPauseClicked(int player)
    {
        OnPauseClicked();
    }

    protected override void OnDeactivate()
    {
        pauseAllowed = false;

        car.SetControl(false);

        // Runs on every deactivation, including a move into PauseState.
        PlayerData.SessionsQuit++;
        PlayerData.SessionsSinceLastMessage++;

        DetectInput.OnSwitchGameResumed -= OnSwitchGameResumed;

        cameraManager.SetGameCameraEffectsEnabled(false);

        for (int i = 0; i < car.ActiveCarCount; ++ i)
            car.GetVehicleParent(i).CarInput.OnPlayerPressedStartButton -= OnPlayerPauseClicked;
    }

    protected void OnPauseClicked()
    {
        if(pauseAllowed)
        {
            score.StopSession();
            stateMachine.GotoState<PauseState>();
        }
    }

    private void OnSwitchGameResumed()
    {
        OnPauseClicked();
    }

    private void OnApplicationPause(bool pause)
    {
		// For example, with recording on, an app pause 1.5 s after entering is ignored; at 2.5 s
		// it pauses.
		var permissionPopupActive = PlayerData.UseReplayRecording && timeInState < pauseTimeOutForReplayPermissionPopup;

        if (pauseAllowed && pause && !permissionPopupActive)
        {
            OnPauseClicked();
        }
    }

    protected override void OnActiveUpdate()
    {
        if (AndroidBackButton.Down())
        {
            OnPauseClicked();
        }
    }
}
