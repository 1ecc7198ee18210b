/*
 * Loading step that shows the loading UI, forces a full garbage collection, unloads unused assets,
 * resets the level and replaces any cars with car 0. It then moves to the briefing after
 * defaultLoadDuration or at once when the player skips by clicking or through the UI.
 */
using UnityEngine;

public class BaseResetLevelState : State
{
    [SerializeField]
    private float defaultLoadDuration;

    [SerializeField]
    protected LoadingUI loadingUI;

    [SerializeField]
    protected Car car;

    protected override void OnActivate()
    {
        loadingUI.OnSkipLoading += SkipLoading;
        loadingUI.SetActive(true);

        System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
        Resources.UnloadUnusedAssets();

        Level.Instance.ResetLevel();

        if (car.ActiveCarCount > 0)
        {
            car.RemoveVehicles();
        }

        InstantiateCar();
    }

    protected virtual void InstantiateCar()
    {
        //spawn first car
        car.SpawnCar(0);
        // Stunt detection stays off until a drive state turns it on.
        car.GetVehicleParent(0).StuntDetect.DetectStunts = false;
    }

    protected override void OnDeactivate()
    {
        loadingUI.SetActive(false);
        loadingUI.OnSkipLoading -= SkipLoading;
    }

    protected override void OnActiveUpdate()
    {
        if (timeInState > defaultLoadDuration)
        {
            GoToNextState();
        }
        else if (Input.GetMouseButtonDown(0))
        {
            SkipLoading();
        }
    }

    protected void SkipLoading()
    {
        // Both skip routes unlock this achievement before moving on.
        Score.Instance.GameServices.UnlockAchievement(Achievement.Impatient);
        GoToNextState();
    }

    protected virtual void GoToNextState()
    {
        stateMachine.GotoState<BaseBriefingState>();
    }
}
