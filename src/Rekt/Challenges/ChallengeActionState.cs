namespace Rekt.Challenges
{
	/// <summary>
	/// Progress of one challenge action. None must stay 0: fresh and cleared state arrays mean "not done yet".
	/// </summary>
	public enum ChallengeActionState
	{
		None = 0,
		StuntSucces = 1,
	}
}
