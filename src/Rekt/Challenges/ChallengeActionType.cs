namespace Rekt.Challenges
{
	/// <summary>
	/// What a challenge action counts. The stunt detectors, StuntDetect and the level objects report these
	/// to StuntManager; the values are used as dictionary keys (cast to int) and serialized in the descriptors.
	/// </summary>
	public enum ChallengeActionType
	{
		Unknown = 0,

		// Rotations in the air (a Stunt's type); the Any values are derived by StuntManager
		DoFlipFront,
		DoFlipBack,
		DoFlipAny,
		DoSpinLeft,
		DoSpinRight,
		DoSpinAny,
		DoRollLeft,
		DoRollRight,
		DoRollAny,

		// Driving and jumping
		DoDrift,
		DoBoost,
		JumpHeight,
		JumpDistance,

		// Combo results
		GetMultiplier,
		GetScore,
		GetRekt,

		// Level objects
		DriftBetweenCones,
		CollectCoins,

		// Grinds (GrindMovement.GrindType)
		DoGrind,
		DoNoseGrind,
		DoCrookedGrind,
		Do50Grind,
		DoSaladGrind,
		Do5050Grind,
		DoSmithGrind,
		DoSwitchNoseGrind,
		DoSwitchCrookedGrind,
		DoSwitch50Grind,
		DoSwitchSaladGrind,
		DoSwitch5050Grind,
		DoSwitchSmithGrind,

		// Slides (GrindMovement.GrindType)
		DoBoardSlide,
		DoNoseSlide,
		DoTailSlide,
		DoDarkSlide,
		DoCasperSlide,
		DoSwitchCasperSlide,
		DoCasperNoseSlide,
		DoSwitchCasperNoseSlide,
		DoPrimoSlide,
		DoNoseBluntSlide,
		DoTailBluntSlide,
	}
}
