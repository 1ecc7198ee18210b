/*
 * Shows short control hints for a vehicle based on its state on each DetectTutorial call:
 * airborne, on all four wheels, or stalled. A counter per hint type is read from PlayerData on
 * Awake, raised each time that hint is displayed, and written back on quit or focus loss when
 * SaveProgress's challenge check allows it. Init must supply the vehicle before DetectTutorial
 * runs, because every branch reads vp. DisplayTutorial and the HideHintAfter coroutine share
 * showingTutorial, so a non-forced hint waits until the previous one and its 0.5 s gap have ended.
 * Which hint appears mostly depends on the TutorialHint of the ChallengeManager's active
 * challenges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Rekt.Challenges;
using FMODUnity;

public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// A frame distance below this counts as standing still for the stall timer in DetectTutorial.
	/// </summary>
	float minFrameDistance = 0.1f;

	/// <summary>
	/// Times each hint has been displayed, persisted per key; once every counter reaches its amount
	/// below, DetectTutorial returns immediately.
	/// </summary>
	int tutResetShown;
	int tutReverseShown;
	int tutSteeringShown;
	int tutBrakeShown;
	int tutDriftShown;
	int tutFlipShown;
	int tutSpinShown;
	int tutStabilizeShown;
	int tutLandToScoreShown;

	int steeringTutAmount = 2;
	int flipTutAmount = 2;
	int spinTutAmount = 2;
	int stabilizeTutAmount = 2;
	int landingTutAmount = 2;
	int reverseTutAmount = 2;
	int resetTutAmount = 2;
	int driftTutAmount = 2;
	int brakeTutAmount = 2;

	/// <summary>
	/// Seconds spent below minFrameDistance; it is zeroed on any frame that moves at least that
	/// far.
	/// </summary>
	float timeStalled = 0;

	VehicleParent vp;

    ControlUI controlUI;

    [SerializeField]
    GameObject hint;

	List<CanvasGroup> allControls;

	bool showingTutorial;
	/// <summary>
	/// These flags limit each hint to one display per airborne phase, ground phase or stall; each
	/// is cleared when the vehicle leaves that state.
	/// </summary>
	bool shownAirTutorial;
	bool shownStabilizeTutorial;
	bool shownStallTutorial;
	bool shownGroundTutorial;
	/// <summary>
	/// Set when the vehicle crashes in the air, then consumed by the landing hint once all four
	/// wheels are down.
	/// </summary>
	bool tutCrash;
	float timeOnGround;
	float timeInAir;

	bool HasSeenAllTutorials
	{
		get
		{
			// With every amount set to 2, all nine counters must be at 2 or more before this
			// returns true.
			return tutFlipShown >= flipTutAmount &&
			tutSpinShown >= spinTutAmount &&
			tutSteeringShown >= steeringTutAmount &&
			tutDriftShown >= driftTutAmount &&
			tutBrakeShown >= brakeTutAmount &&
			tutStabilizeShown >= stabilizeTutAmount && 
			tutReverseShown >= reverseTutAmount && 
			tutResetShown >= resetTutAmount &&
			tutLandToScoreShown >= landingTutAmount;
		}
	}

	void Awake()
    {
		Load();
    }
    #region Tutorial Settings

    public void Init(VehicleParent vp)
    {
        this.vp = vp;
		// The search starts from the parent and includes inactive children, so the ControlUI can
		// sit in a disabled sibling branch.
		controlUI =  transform.parent.GetComponentInChildren<ControlUI>(true);
		HideAllControls();

		hint.gameObject.SetActive(false);
	}

	void Load()
	{
		// A missing key yields 0, so a new player starts with no hints counted.
		tutReverseShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_REVERSE, 0);
		tutResetShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_RESET, 0);
		tutSteeringShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_STEERING, 0);
		tutFlipShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_FLIP, 0);
		tutSpinShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_SPIN, 0);
		tutStabilizeShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_STABILIZE, 0);
		tutLandToScoreShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_LAND, 0);
		tutBrakeShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_BRAKE, 0);
		tutDriftShown = PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_DRIFT, 0);
	}

	void Save()
	{
		// The reset counter passes no hint types, so DetectActiveChallenge returns true and it is
		// always written; the others depend on the challenge check.
		SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_REVERSE, tutReverseShown, TutorialHintType.DriveReverse);
		SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_RESET, tutResetShown);
		SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_STEERING, tutSteeringShown, TutorialHintType.Steering);
		SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_FLIP, tutFlipShown, TutorialHintType.Flipping);
		SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_SPIN, tutSpinShown, TutorialHintType.Spinning);
		SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_STABILIZE, tutStabilizeShown, TutorialHintType.Stabilize);
		SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_LAND, tutLandToScoreShown, TutorialHintType.Stabilize);
		SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_BRAKE, tutBrakeShown, TutorialHintType.Handbrake);
		SaveProgress(PlayerData.Keys.TUTORIAL_SHOWN_DRIFT, tutDriftShown, TutorialHintType.Drift);
	}

	void OnApplicationQuit()
	{
		Save();
	}

	void OnApplicationFocus(bool focusStatus)
	{
		// Saving on focus loss, not only on quit, keeps progress if the application is ended while
		// in the background.
		if (!focusStatus)
		{
			Save();
		}
	}
    #endregion

	//Called from Abstract Vehicle Controller
	public void DetectTutorial(bool jumping, bool flipping, float frameDistance)
	{
		// Only this object's own active flag is checked, not whether its parents are active.
		if (!gameObject.activeSelf) return;
		if (HasSeenAllTutorials) return;

		//In the air tutorial
		if (vp.groundedWheels == 0)
		{
			timeOnGround = 0;
			// Air time accumulates only while no wheel touches the ground; hints wait for 0.75 s
			// so short hops show nothing.
			timeInAir += Time.deltaTime;
			shownGroundTutorial = false;
			if (timeInAir < 0.75f)
				return;

			// Show Stunting tutorial
			if (!flipping)
			{
				// At most one stunt hint per airborne phase, and none once the stabilize hint has
				// appeared in this phase.
				if (!shownAirTutorial && !shownStabilizeTutorial)
				{
					// The spin hint needs an active spin challenge and no flip challenge, so at
					// most one of the two displays; both pass force so they replace any hint on
					// screen.
					if (CurrentlyActive(TutorialHintType.Spinning) && !CurrentlyActive(TutorialHintType.Flipping))
					{
						string hintText = Localization.Instance.LocalizationModel.GetText("introduction-spin");

						if (DisplayTutorial(3, Localization.Instance.ReplaceActionsWithButtons(hintText), true))
						{
							shownAirTutorial = true;
							tutSpinShown++;
						}
					}
					if (CurrentlyActive(TutorialHintType.Flipping))
					{
						string hintText = Localization.Instance.LocalizationModel.GetText("introduction-flip");

						if (DisplayTutorial(3, Localization.Instance.ReplaceActionsWithButtons(hintText), true))
						{
							shownAirTutorial = true;
							tutFlipShown++;
						}
					}
				}//Show stabilize tutorial
			}
			else
			{
				if (!shownStabilizeTutorial)
				{
					// While flipping, the stabilize hint shows if any stunt challenge is active,
					// or regardless of challenges until it has been counted twice.
					if (AnyStuntRelatedChallengeActive() || tutStabilizeShown < stabilizeTutAmount)
					{
						string hintText = Localization.Instance.LocalizationModel.GetText("introduction-stop");

						if (DisplayTutorial(3, Localization.Instance.ReplaceActionsWithButtons(hintText), true))
						{
							shownStabilizeTutorial = true;
							tutStabilizeShown++;
						}
					}
				}
			}
			//Remember the crash for the land tutorial
			if (vp.Crashing && !tutCrash)
			{
				tutCrash = true;
			}
		}

		//On ground tutorial
		else if (vp.groundedWheels == 4)
		{
			// Only full contact counts as grounded; with one to three wheels down neither timer
			// changes.
			timeOnGround += Time.deltaTime;
			timeInAir = 0;
			shownAirTutorial = shownStabilizeTutorial = false;
			// After more than 1 s grounded, at most one of steering, handbrake, drift or reverse
			// shows, in that priority order, and only if no hint is on screen.
			if (!shownGroundTutorial && timeOnGround > 1.0f)
			{
				if (CurrentlyActive(TutorialHintType.Steering))
				{
					// Null text leaves the hint panel untouched, so only the steering buttons are
					// shown.
					if(DisplayTutorial(3, null, false, false, new []{"left", "right"}))
					{
						tutSteeringShown++;
						shownGroundTutorial = true;
					}
				}
				else if (CurrentlyActive(TutorialHintType.Handbrake))
				{
					if (DisplayTutorial(3, null, false, false, new[] { "brake" }))
					{
						tutBrakeShown++;
						shownGroundTutorial = true;
					}
				}
				else if (CurrentlyActive(TutorialHintType.Drift))
				{
					string hintText = Localization.Instance.LocalizationModel.GetText("introduction-drift");
					if (DisplayTutorial(3, Localization.Instance.ReplaceActionsWithButtons(hintText), false, false, new[] { "brake" }))
					{
						tutDriftShown++;
						shownGroundTutorial = true;
					}
				}
				else if (CurrentlyActive(TutorialHintType.DriveReverse))
				{
					string hintText = Localization.Instance.LocalizationModel.GetText("introduction-reverse");
					if (DisplayTutorial(3, Localization.Instance.ReplaceActionsWithButtons(hintText), false, false, new[] { "brake" }))
					{
						tutReverseShown++;
						shownGroundTutorial = true;
					}
				}

				//Crash tutorial
				if (tutCrash && tutLandToScoreShown < landingTutAmount)
				{
					string hintText = Localization.Instance.LocalizationModel.GetText("introduction-land");
					tutCrash = false;
					if (DisplayTutorial(2, hintText))
					{
						tutLandToScoreShown++;
						shownGroundTutorial = true;
					}
				}
			}
		}

		//Stalling tutorial
		if (frameDistance < minFrameDistance)
		{
			// Stall time grows while each call moves less than 0.1 units; any larger move resets
			// it and re-arms the stall hint.
			timeStalled += Time.fixedDeltaTime;
		}
		else
		{
			timeStalled = 0;
			shownStallTutorial = false;
		}

		// After more than 3 s stalled, a grounded vehicle gets the reverse hint and any other gets
		// the reset hint, each forced and each limited by its counter.
		if (timeStalled > 3 && !shownStallTutorial)
		{
			if (vp.groundedWheels == 4)
			{
				if (tutReverseShown < reverseTutAmount)
				{
					string hintText = Localization.Instance.LocalizationModel.GetText("introduction-reverse");
					if (DisplayTutorial(3, Localization.Instance.ReplaceActionsWithButtons(hintText),true,false,new[] { "brake" }))
					{
						tutReverseShown++;
						shownStallTutorial = true;
					}
				}
			}
			else
			{
				if (tutResetShown < resetTutAmount)
				{
					string hintText = Localization.Instance.LocalizationModel.GetText("introduction-reset");
					if (DisplayTutorial(3, hintText, true, false, new[] { "brake" }))
					{
						tutResetShown++;
						shownStallTutorial = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// True when a flip, spin or stabilize challenge is active and unfinished.
	/// </summary>
	bool AnyStuntRelatedChallengeActive()
	{
		return CurrentlyActive(TutorialHintType.Flipping) ||
		CurrentlyActive(TutorialHintType.Spinning) ||
		CurrentlyActive(TutorialHintType.Stabilize);
	}

	#region Display

	/// <summary>
	/// Returns false only when a hint is already showing and force is false; otherwise it replaces
	/// the current buttons, restarts the timer and returns true.
	/// </summary>
	bool DisplayTutorial( float showTime, string hintText, bool force = false, bool slowTime = false, string[] controls = null)
	{
		if (showingTutorial && !force) return false;

		HideAllControls();

		// Stopping the earlier timer keeps it from hiding this new hint early; it is restarted
		// below with this hint's duration.
		StopCoroutine("HideHintAfter");

		showingTutorial = true;
		// Buttons are shown only if a list was given, a ControlUI was found and
		// DetectInput.ShowSelected is false.
		if (controls != null && controlUI != null && !DetectInput.ShowSelected)
		{
            foreach (string item in controls)
			{
				controlUI.SetButtonVisibility(item, true);
			}
		}

		if (!string.IsNullOrEmpty(hintText))
		{
			hint.GetComponentInChildren<Text>(true).text = hintText;
			hint.gameObject.SetActive(true);
		}

		// HideHintAfter reads this when it starts, so it must be set before the coroutine is
		// started.
		tutorialShowTime = showTime;
		StartCoroutine("HideHintAfter");

		return true;
	}

	private float tutorialShowTime = 1f;

	/// <summary>
	/// A 3 s hint hides after 3 s, but showingTutorial stays true for 3.5 s, which blocks
	/// non-forced hints during the gap.
	/// </summary>
	IEnumerator HideHintAfter()
	{
		yield return new WaitForSeconds(tutorialShowTime);
		hint.gameObject.SetActive(false);
		HideAllControls();
		yield return new WaitForSeconds(0.5f);

		showingTutorial = false;
	}

	void HideAllControls()
	{
			controlUI.HideAllButtons();
	}

	#endregion.

	#region Challenge Detection
	/// <summary>
	/// The value is written only when DetectActiveChallenge allows it; otherwise the stored count
	/// stays as it was.
	/// </summary>
	void SaveProgress(string key, int value, params TutorialHintType[] types)
	{
		if (DetectActiveChallenge(types))
		{
			PlayerData.SetInt(key, value);
		}
	}

	/// <summary>
	/// True when any active challenge that is not finished carries this hint type; false if there
	/// is no ChallengeManager or no challenge list.
	/// </summary>
	bool CurrentlyActive(TutorialHintType type)
	{
		if (!ChallengeManager.Exists || ChallengeManager.Instance.ActiveChallenges == null)
			return false;
		var index = Array.FindIndex(ChallengeManager.Instance.ActiveChallenges, ((item) =>
		{
			return item.Descriptor != null && item.Descriptor.TutorialHint == type && !item.IsFinished;
		}));

		if (index != -1)
			return true;

		return false;
	}

	/// <summary>
	/// Allows saving when no types are given, there is no manager, or no tutorial-difficulty
	/// challenge is active. Otherwise it allows saving only if a tutorial challenge with one of the
	/// types is finished or has all actions completed. For example, with an unfinished Steering
	/// tutorial challenge, Steering returns false and the steering count is not stored.
	/// </summary>
	bool DetectActiveChallenge(params TutorialHintType[] types)
	{
		if (types == null || types.Length == 0)
			return true;
		if (!ChallengeManager.Exists || ChallengeManager.Instance.ActiveChallenges == null)
			return true;

		var tutorialChallenges = Array.FindAll(ChallengeManager.Instance.ActiveChallenges, ((item) =>
		{
			return item.Descriptor != null && item.Descriptor.Difficulty == ChallengeDifficulty.Tutorial;
		}));
		if (tutorialChallenges == null || tutorialChallenges.Length == 0)
			return true;

		foreach (var type in types)
		{
			var index = Array.FindIndex(tutorialChallenges, ((item) =>
			{
				return item.Descriptor != null && item.Descriptor.TutorialHint == type && (item.IsFinished || item.AllActionsCompleted);
			}));

			if (index != -1)
				return true;
		}

		return false;
	}
	#endregion
}
