namespace Rekt.Challenges
{
	/// <summary>
	/// The control hint a tutorial challenge teaches; None for every other challenge.
	/// </summary>
	public enum TutorialHintType
	{
		None = 0,
		Steering,
		Handbrake,
		Drift,
		DriveReverse,
		Flipping,
		Spinning,
		Stabilize,
	}
}
