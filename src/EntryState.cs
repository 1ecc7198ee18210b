using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Initial state that loads the components needed for the game to run.
/// Must be added as a component to a game object in the first loaded level
/// and serialized with the relevant components. 
/// </summary>
public class EntryState : State
{
	[Header("Settings")]
	[SerializeField]
	private int targetFrameRate;

	[Header("References")]
	[SerializeField]
	private Car vehicleSpawner;

	[SerializeField]
	private Score score;

	[SerializeField]
	private Audio myAudio;

	[SerializeField]
	private Replay replay;

	[SerializeField]
	private StuntManager stuntManager;

	[SerializeField]
	private VibrationManager vibrationManager;

	[SerializeField]
	private LevelDataLibrary levelData;

	[SerializeField]
	private DetectInput detectInput;
	
    [SerializeField]
	private Visual visualManager;

	[SerializeField]
	private ConfirmWidgetUI confirmWidget;

	[Header("Prefabs")]
	[SerializeField]
	private VehicleSelection vehicleSelection;

	protected override void OnActivate()
	{
		ApplySettings();
		InitializeComponents();
		CalculateStationaryTolerance();
		ProceedToNextState();
	}

	protected override void OnDeactivate()
	{
	}

	protected override void OnActiveUpdate()
	{
	}

	private void ApplySettings()
	{
		if (RektBuildParameters.DEBUG_BUILD)
		{
			SRDebug.Init();
		}

		DOTween.Init(false, false, LogBehaviour.ErrorsOnly).SetCapacity(200, 50);

		Application.targetFrameRate = targetFrameRate;

		PlayerData.NewPlayer = PlayerData.CurrentVersion == "";
		if (PlayerData.NewPlayer)
		{
			PlayerData.FirstVersion = PlayerData.CurrentVersion = "1.9";
		}
		else
		{
			PlayerData.CurrentVersion = "1.9";
		}

		if (PlayerData.Total > 0)
		{
			PlayerData.Total = 0;
			PlayerData.BoughtCheats = false;
			PlayerData.StarterPackBought = false;
			PlayerData.CoinDoubler = false;
			PlayerData.HasMadeAnyPurchase = false;
		}

		foreach (var level in levelData.Levels)
		{
			if (level.unlockedByDefault)
			{
				PlayerData.UnlockLevel(level.id);
			}
		}
	}

	private void InitializeComponents()
	{
		// Initialize singleton components
		visualManager.Initialize();
		vehicleSpawner.Initialize();
		score.Initialize();
		myAudio.Initialize();

		if (PlatformDependent.AllowReplayRecording)
		{
			replay.Initialize();
		}

		stuntManager.Initialize();
		vibrationManager.Initialize();
		detectInput.Initialize();

		if (PlatformDependent.FreeToPlay)
		{
			InAppPurchases.Initialize();
			LocalNotificationManager.Initialize();

			if (PlayerData.AskedForGDPRConsent)
			{
				Advertisement.Instance.Initialize();
			}
		}

		Analytics.Initialize();

		// Additional components
		VehicleSelection vs = Instantiate(vehicleSelection);
		vs.Initialize();
	}

	private void CalculateStationaryTolerance()
	{
		// Increase drag threshold when the resolution is higher then ipad 3
		float screenDpi = Screen.dpi;
		float minDpi = 25f; //13.3"inch 4k monitor
		float maxDpi = 1000f; //wtf, who uses 8000+ monitors
		if (screenDpi < minDpi || screenDpi > maxDpi)
		{
			screenDpi = 300f; //default to 300dpi
		}

		// Client apparently has a much higher dpi
		// 20% of an inch is a good stationary tolerance in our case,
		// reduces game state recording and therefore performance
		if (EasyTouch.instance == null)
		{
			Debug.Log("Easytouch is null");
		}
		else
		{
			float stationaryTolerance = screenDpi * 0.2f;
			EasyTouch.SetStationaryTolerance(stationaryTolerance);
		}

		// EasyTouch also doesn't play well with unity's drag threshold
		EventSystem eventSystem = EventSystem.current;
		if (eventSystem == null)
		{
			Debug.Log("EventSystem is null");
		}
		else
		{
			int customScrollDragTreshold = eventSystem.pixelDragThreshold;
			int recalculateDragTreshold = Mathf.Max(customScrollDragTreshold, (int)(customScrollDragTreshold * screenDpi / 160f));
			eventSystem.pixelDragThreshold = recalculateDragTreshold;
		}
	}

	private void ProceedToNextState()
	{
		if (PlayerData.HasCompletedIntroduction && PlatformDependent.FreeToPlay && !PlayerData.AskedForGDPRConsent)
		{
			confirmWidget.Show(
				"confirm-gdpr-consent",
				true,
				OnConfirmGDPRConsent,
				OnBackGDPRConsent,
				TextAnchor.UpperLeft,
				true);
		}
		else
		{
			// Proceed with the flow
			GoToNextState();
		}
	}

	private void OnConfirmGDPRConsent()
	{
		PlayerData.AskedForGDPRConsent = true;
		PlayerData.GDPRConsent = true;
		Advertisement.Instance.Initialize();
		GoToNextState();
	}

	private void OnBackGDPRConsent()
	{
		PlayerData.AskedForGDPRConsent = true;
		PlayerData.GDPRConsent = false;
		Advertisement.Instance.Initialize();
		GoToNextState();
	}

	private void GoToNextState()
	{
		stateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(new LoadLevelState.Data
		{
			LevelName = levelData.GetSinglePlayerLevelToLoad(),
			ContinueAction = PlayerData.HasCompletedIntroduction
				? LoadLevelState.ContinueAction.GotoMenu
				: LoadLevelState.ContinueAction.GotoIntroduction
		});
	}
}
