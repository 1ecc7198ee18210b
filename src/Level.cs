using Rekt.Challenges;
using UnityEngine;

/// <summary>
/// The loaded level: its challenges, and the objects that are put back at every reset.
/// </summary>
public class Level : Singleton<Level>
{
	[SerializeField]
	private ChallengeManager challengeManager;

	public ChallengeManager ChallengeManager => challengeManager;

	/// <summary>Puts the level's objects back as they were before the run.</summary>
	public void ResetLevel()
	{
		foreach (ResetObject resetObject in GetComponentsInChildren<ResetObject>(true))
		{
			resetObject.Reset();
		}
	}

	/// <summary>Keeps the state of the level's objects at the start of a run.</summary>
	public void StartForRun()
	{
		foreach (ResetObject resetObject in GetComponentsInChildren<ResetObject>(true))
		{
			resetObject.Save();
		}
	}
}
