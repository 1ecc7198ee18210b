/// <summary>
/// The achievements the game unlocks through GameServices.
/// </summary>
public enum Achievement
{
	None,
	Impatient,
	EFDAT,
	TenMillion,
	ToInifity,
	ChallengeComplete_StuntArena,
	ChallengeComplete_Bowl,
	ChallengeComplete_City,
	ChallengeComplete_Techtropolis,
	/// <summary>Unlocked by a level's AchievementTrigger</summary>
	SecretSpot,
}
