using Rekt.Challenges;
using UnityEngine;

/// <summary>
/// The loaded level: its challenges, and the objects that are put back at every reset. A timed run brings the
/// Christmas gifts (in their period) and, until its car is won, the UFO, which lands at ufoLandHeight.
/// </summary>
public class Level : Singleton<Level>
{
	[SerializeField]
	private ChallengeManager challengeManager;
	[SerializeField]
	private ChristmasGiftSpawner giftSpawner;
	[SerializeField]
	private UFOPickup ufoPrefab;
	[SerializeField]
	private float ufoLandHeight;

	private UFOPickup ufo;

	public ChallengeManager ChallengeManager => challengeManager;

	/// <summary>Puts the level's objects back as they were before the run.</summary>
	public void ResetLevel()
	{
		foreach (ResetObject resetObject in GetComponentsInChildren<ResetObject>(true))
		{
			resetObject.Reset();
		}
		if (giftSpawner != null)
		{
			giftSpawner.ResetGifts();
		}
		if (ufo != null)
		{
			ufo.RemoveUFO();
			ufo = null;
		}
	}

	/// <summary>Keeps the state of the level's objects at the start of a run.</summary>
	public void StartForRun()
	{
		foreach (ResetObject resetObject in GetComponentsInChildren<ResetObject>(true))
		{
			resetObject.Save();
		}
		if (giftSpawner != null)
		{
			giftSpawner.SpawnIfNeeded();
		}
		if (ufoPrefab != null && ufo == null && PlayerData.SelectedMode == ModeName.Timed && !Singleton<Car>.Instance.IsCarAvailable("adamski"))
		{
			ufo = Instantiate(ufoPrefab, ufoPrefab.transform.position, ufoPrefab.transform.rotation, transform);
			ufo.Land(ufoLandHeight);
		}
	}
}
