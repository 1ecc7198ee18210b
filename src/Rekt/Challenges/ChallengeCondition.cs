namespace Rekt.Challenges
{
	/// <summary>
	/// Moments at which a challenge finishes or resets: when the stunt of an action completes, when a combo
	/// is banked, when the car lands on its wheels, or when the car is wrecked.
	/// </summary>
	public enum ChallengeCondition
	{
		EndOfStunt = 0,
		EndOfStreak = 1,
		LandOnWheels = 2,
		Rekt = 3,
	}
}
