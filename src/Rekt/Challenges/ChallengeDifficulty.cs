namespace Rekt.Challenges
{
	/// <summary>
	/// Challenge difficulty in ascending order. The value indexes ChallengeManager's difficultyCaps and
	/// rewardBase (6 entries); the name is part of the saved hash and of the "challenges-difficulty-" keys.
	/// </summary>
	public enum ChallengeDifficulty
	{
		Tutorial = 0,
		Beginner = 1,
		Easy = 2,
		Medium = 3,
		Hard = 4,
		Expert = 5,
	}
}
