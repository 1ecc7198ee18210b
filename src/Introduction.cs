/*
 * Drives a scripted tutorial on the menu car. Initialize moves the car to a spawn point with its
 * position frozen, lets physics act on it after one step, builds the ordered step list and shows
 * step 0. Each Update checks the current step. Timed steps advance after their show time. Stunt
 * steps advance once a listed stunt type is in the detector's done list and the time has passed.
 * Straighten steps advance when the player stabilizes a car that has stopped rotating and is
 * upright enough. Deinitialize restores the car and unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Introduction : MonoBehaviour
{
	[SerializeField]
	private Transform carSpawnTransform;

	[SerializeField]
	private FallingCam fallingCam;

	/// <summary>
	/// Fires on each Update once all steps are done, not just once.
	/// </summary>
	public Action OnComplete;

	private Vector3 originalCarPosition;

	private Quaternion originalCarRotation;

	private StuntDetect stuntDetect;

	private CarInput carInput;

	private List<IntroductionItem> introductionItems = new List<IntroductionItem>();

	private IntroductionItem currentIntroductionItem;

	/// <summary>
	/// Index into introductionItems; a value at or above Count means the tutorial is finished.
	/// </summary>
	private int introductionProgress;

	private float introductionItemStartTime;

	/// <summary>
	/// A margin of 0.25 requires dot(car up, world up) &gt;= 0.75, about 41 degrees from vertical.
	/// </summary>
	private float straightUpMargin = 0.25f;

	private Stunt stuntFrontFlip;

	private Stunt stuntBackFlip;

	private Stunt stuntRightSpin;

	private Stunt stuntLeftSpin;

	private IntroductionUI introductionUI;

	private MenuCar car;

	public void Initialize(MenuCar car, IntroductionUI introductionUI)
	{
		this.car = car;
		this.introductionUI = introductionUI;
		stuntDetect = car.VehicleParent.StuntDetect;
		stuntDetect.MakeStuntStrings(true);
		carInput = car.VehicleParent.CarInput;
		fallingCam = gameObject.GetComponentInChildren<FallingCam>();
		originalCarPosition = car.transform.position;
		originalCarRotation = car.transform.rotation;
		car.VehicleParent.tr.position = carSpawnTransform.position;
		car.VehicleParent.tr.rotation = carSpawnTransform.rotation;
		car.VehicleParent.rb.isKinematic = true;
		car.VehicleParent.rb.useGravity = false;
		// Gravity stays off and position frozen until Deinitialize, so the car can only rotate in
		// place; CarNotKinematic clears isKinematic after one fixed update.
		car.VehicleParent.rb.constraints = RigidbodyConstraints.FreezePosition;
		StartCoroutine(CarNotKinematic());
		fallingCam.SetLookTarget(car.VehicleParent.tr);
		car.VehicleParent.StabilizeVisual.SetStabilizeLookAtTarget(fallingCam.transform);
		ResetIntroduction();
		DefineIntroductionItems();
		StartIntroduction();
		Singleton<Localization>.Instance.OnPlatformChanged += Localization_OnPlatformChanged;
	}

	private void Localization_OnPlatformChanged(Localization.Platform platform)
	{
		// The bounds check keeps a finished tutorial from indexing past the list.
		if (introductionProgress > -1 && introductionProgress < introductionItems.Count)
		{
			introductionUI.SetIntroductionText(introductionItems[introductionProgress].Text);
		}
	}

	public void Deinitialize()
	{
		Singleton<Localization>.Instance.OnPlatformChanged -= Localization_OnPlatformChanged;
		car.transform.position = originalCarPosition;
		car.transform.rotation = originalCarRotation;
		car.VehicleParent.rb.useGravity = true;
		car.VehicleParent.rb.constraints = RigidbodyConstraints.None;
		fallingCam.Reset();
	}

	private void Update()
	{
		CheckIntroductionProgress();
	}

	private void ResetIntroduction()
	{
		introductionProgress = 0;
		stuntDetect.DoneStunts.Clear();
		introductionUI.ResetIntroductionText();
	}

	private void DefineIntroductionItems()
	{
		// Fixed indices; reordering StuntManager.StuntsStatic changes which stunts these steps
		// accept.
		stuntFrontFlip = StuntManager.StuntsStatic[0];
		stuntBackFlip = StuntManager.StuntsStatic[1];
		stuntRightSpin = StuntManager.StuntsStatic[4];
		stuntLeftSpin = StuntManager.StuntsStatic[5];
		introductionItems.Clear();
		introductionItems.Add(new IntroductionItem("introduction-welcome", null, false, 0.1f, 3f));
		introductionItems.Add(new IntroductionItem("introduction-spin", new List<Stunt>
		{
			stuntRightSpin,
			stuntLeftSpin
		}, false, 1f, 2f));
		// The stop steps sit at indices 2 and 4. A straighten margin of 999 makes the upright test
		// (dot >= -998) always pass, so only stabilizing and stopped rotation matter.
		introductionItems.Add(new IntroductionItem("introduction-stop", null, true, 999f, 3f));
		introductionItems.Add(new IntroductionItem("introduction-flip", new List<Stunt>
		{
			stuntFrontFlip,
			stuntBackFlip
		}, false, 1f, 2f));
		introductionItems.Add(new IntroductionItem("introduction-stop", null, true, 999f, 3f));
		introductionItems.Add(new IntroductionItem("introduction-land", null, true, straightUpMargin, 3f));
		introductionItems.Add(new IntroductionItem("introduction-done", null, false, 0.1f, 2f));
	}

	private void StartIntroduction()
	{
		Analytics.TutorialIntroduction(0, false);
		// Steps of 0 show item 0 without advancing; its analytics event was just sent above.
		HandleNextIntroductionItem(0);
	}

	private void HandleNextIntroductionItem(int steps = 1)
	{
		introductionProgress += steps;
		introductionItemStartTime = Time.realtimeSinceStartup;
		if (introductionProgress < introductionItems.Count)
		{
			if (introductionProgress != 0)
			{
				Analytics.TutorialIntroduction(introductionProgress, false);
			}
			introductionUI.SetIntroductionText(introductionItems[introductionProgress].Text);
		}
		if (introductionProgress < introductionItems.Count)
		{
			// The last step plays the banked sound, middle steps the completed sound, and step 0
			// neither.
			if (introductionProgress == introductionItems.Count - 1)
			{
				Singleton<Audio>.Instance.PlayFMOD("World/ComboBanked");
			}
			else if (introductionProgress != 0)
			{
				Singleton<Audio>.Instance.PlayFMOD("UI/ChallengedCompleted");
			}
			currentIntroductionItem = introductionItems[introductionProgress];
			if (currentIntroductionItem.Stunts != null)
			{
				// DoneStunts is only cleared in ResetIntroduction, so a stunt type done during an
				// earlier step also satisfies a later one.
				stuntDetect.ResetStuntFlipProgress();
			}
		}
	}

	private void CheckIntroductionProgress()
	{
		if (introductionProgress >= introductionItems.Count)
		{
			if (OnComplete != null)
			{
				OnComplete();
			}
			return;
		}
		// Uses real time, so it is unaffected by Time.timeScale.
		bool shownLongEnough = Time.realtimeSinceStartup > introductionItems[introductionProgress].ShowTime + introductionItemStartTime;
		if (currentIntroductionItem.Stunts == null && !currentIntroductionItem.CheckStraighten)
		{
			if (shownLongEnough)
			{
				HandleNextIntroductionItem(1);
			}
		}
		else if (currentIntroductionItem.CheckStraighten)
		{
			bool straightened = Vector3.Dot(car.VehicleParent.tr.up, Vector3.up) >= 1f - currentIntroductionItem.StraightenMargin;
			bool straightUp = Vector3.Dot(car.VehicleParent.tr.up, Vector3.up) >= 1f - straightUpMargin;
			// A squared magnitude below 0.01 means an angular speed below 0.1 rad/s.
			bool stoppedRotating = car.VehicleParent.rb.angularVelocity.sqrMagnitude < 0.01f;
			if (carInput.Stabilizing && stoppedRotating && straightened)
			{
				// At the stop step after the flips (index 4), a car already upright within
				// straightUpMargin skips the land step: 4 + 2 = 6, the done step.
				if (introductionProgress == 4)
				{
					if (straightUp)
					{
						HandleNextIntroductionItem(2);
					}
					else
					{
						HandleNextIntroductionItem(1);
					}
				}
				else
				{
					HandleNextIntroductionItem(1);
				}
			}
		}
		else if (CheckStuntAmount(currentIntroductionItem.Stunts) > 0 && shownLongEnough)
		{
			HandleNextIntroductionItem(1);
		}
		// Runs every frame until finished, including the frame a step advances.
		introductionUI.SetStuntText(stuntDetect.StuntString);
	}

	/// <summary>
	/// Counts matching pairs, so duplicates add up: with both spins listed and one right spin done
	/// twice, the result is 2; callers only test &gt; 0.
	/// </summary>
	private int CheckStuntAmount(List<Stunt> stunts)
	{
		int doneCount = 0;
		foreach (Stunt stunt in stunts)
		{
			foreach (Stunt doneStunt in stuntDetect.DoneStunts)
			{
				if (stunt.type == doneStunt.type)
				{
					doneCount++;
				}
			}
		}
		return doneCount;
	}

	private IEnumerator CarNotKinematic()
	{
		yield return new WaitForFixedUpdate();
		car.VehicleParent.rb.isKinematic = false;
	}

	private IEnumerator CarIsKinematic()
	{
		yield return new WaitForFixedUpdate();
		car.VehicleParent.rb.isKinematic = true;
	}
}
