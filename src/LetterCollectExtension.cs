/*
 * Spawns one copy of each letter into the position group picked by the instance index when a
 * challenge starts, and destroys those copies when it stops.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Rekt.Challenges;

[CreateAssetMenu(fileName = "LetterCollectionExtension", menuName = "Challenge Extensions/Letters")]
public class LetterCollectExtension : BaseChallengeExtension
{
	public List<Transform> LetterPositions;
	[SerializeField] Transform letterTemplate;
	List<GameObject> spawnedLetters = new List<GameObject>();

	public override void ChallengeStart()
	{
		base.ChallengeStart();

		if (LetterPositions != null &&
			LetterPositions.Count > 0)
		{
			// The instance index wraps around the groups, e.g. index 5 with 3 groups uses group 2.
			var realIndex = instanceIndex % LetterPositions.Count;
			var positions = LetterPositions[realIndex];
			
			for (int i = 0; i < positions.childCount; ++i)
			{
				var posGo = positions.GetChild(i).gameObject;
				// Child i of the position group is paired with child i of letterTemplate, so the
				// template needs at least as many children as the group.
				var go = GameObject.Instantiate(letterTemplate.GetChild(i).gameObject);
				go.transform.position = posGo.transform.position;
				spawnedLetters.Add(go);
			}
		}
	}

	public override void ChallengeStop()
	{
		foreach (var item in spawnedLetters)
		{
			GameObject.Destroy(item);
		}

		// Clearing after destroying lets a later ChallengeStart refill the list without touching
		// destroyed objects.
		spawnedLetters.Clear();

		base.ChallengeStop();
	}
}
