/*
 * Unlocks an achievement after enough matching entries, matched by tag or, when the tag is empty,
 * by listed objects.
 */
using UnityEngine;

public class AchievementTrigger : MonoBehaviour
{
	public Achievement achievement;

	public string lookingForTag = "Car";
	public GameObject[] lookingForObjects;
	public int amount = 1;

	private int currentAmount;


	void OnTriggerEnter(Collider other)
	{
		// Once the count is reached later entries are ignored, so the unlock fires at most once
		// per component; with amount 3, the third match unlocks.
		if(currentAmount >= amount)
			return;

		if(!string.IsNullOrEmpty(lookingForTag))
		{
			if(other.CompareTag(lookingForTag))
			{
				currentAmount++;
				if(currentAmount >= amount)
					Singleton<Score>.Instance.GameServices.UnlockAchievement(achievement);
			}
		}
		else
		{
			bool objectMatch = false;
			foreach(GameObject go in lookingForObjects)
			{
				if(go == other.gameObject)
					objectMatch = true;
			}
			if(objectMatch)
			{
				currentAmount++;
				if(currentAmount >= amount)
					Singleton<Score>.Instance.GameServices.UnlockAchievement(achievement);
			}
		}


	}
}
