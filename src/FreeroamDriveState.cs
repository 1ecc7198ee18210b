/*
 * Free-roam driving state for car 0. On a new session it counts Clock collectibles for the HUD and
 * starts a 24-hour timer; when resuming it continues the timer instead. It then connects
 * collision, stunt and camera events to the HUD and arena effects before running base activation.
 * Deactivation disconnects the same events and pauses the timer.
 */
using UnityEngine;

public class FreeroamDriveState : BaseDriveState
{
    [SerializeField]
    protected HudUI hudUI;

    [SerializeField]
    protected ControlUI touchControlUI;

    protected override void OnActivate()
    {
        if (stateData.StartNewSession)
        {
            int clockCount = 0;
            Collectible[] collectibles = FindObjectsOfType<Collectible>();
            for (int i = 0; i < collectibles.Length; ++i)
            {
                if (collectibles[i].Subject == Collectible.Type.Clock)
                    clockCount += 1;
            }

            hudUI.SetTotalClocks(clockCount);

            // 86400 seconds is 24 hours, and no callback is passed.
            timer.Setup(86400f, null);
            timer.Set();
            hudUI.SetTimerReference(timer);
        }
        else
        {
            timer.Continue();
        }

        var playerCar = car.GetVehicleParent(0);
        playerCar.CarCollisionHandler.OnObstacleHit += OnObstacleHit;
        playerCar.StuntDetect.OnMultiplierIncreased += OnMultiplierIncreased;
        playerCar.StuntDetect.OnComboEnded += OnComboEnded;

        // Turns on stunt detection, which the reset state left off.
        playerCar.StuntDetect.DetectStunts = true;

        playerCar.CameraController.OnCinematicStateChanged += OnCameraCinematicStateChanged;

        touchControlUI.SetActive(true);
        touchControlUI.OnPauseTapped += OnPauseClicked;

        if (stateData.StartNewSession)
        {
            hudUI.StartGameSession();
        }

        hudUI.SetActive(true);
        // Runs last, so the HUD and timer are ready before scoring starts and controls are
        // enabled.
        base.OnActivate();
    }

    private void OnCameraCinematicStateChanged(bool cinematic)
    {
        if (cinematic)
        {
            hudUI.SetActive(false);
        }
        else
        {
            hudUI.SetActive(true);
        }
    }

    private void OnComboEnded(int playerId, bool success)
    {
        ArenaEffectsManager.Instance.ResetMultiplier(playerId, success);
    }

    private void OnMultiplierIncreased(int playerId, int increment, int currentMultiplier)
    {
        ArenaEffectsManager.Instance.ReportMultiplier(playerId, currentMultiplier);
    }

    private void OnObstacleHit(int hittingPlayer)
    {
        // Crashes car 0 on any obstacle hit, whatever the player index.
        car.GetVehicleParent(0).SetCrashing(true, false);
    }

    protected override void OnDeactivate()
    {
        // Base runs first, so car control ends before the HUD is hidden.
        base.OnDeactivate();

        hudUI.SetActive(false);
        touchControlUI.SetActive(false);
        touchControlUI.OnPauseTapped -= OnPauseClicked;

        timer.Pause();

        var playerCar = car.GetVehicleParent(0);
        playerCar.CarCollisionHandler.OnObstacleHit -= OnObstacleHit;
        playerCar.StuntDetect.OnMultiplierIncreased -= OnMultiplierIncreased;
        playerCar.StuntDetect.OnComboEnded -= OnComboEnded;
        playerCar.CameraController.OnCinematicStateChanged -= OnCameraCinematicStateChanged;

        playerCar.StuntDetect.DetectStunts = false;
    }
}
