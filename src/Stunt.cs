using System;
using Rekt.Challenges;
using UnityEngine;

/// <summary>
/// One rotation stunt done in the air (a flip, spin or roll): the car has to turn angleThreshold degrees
/// about rotationAxis (in the car's own space), its rotation lining up with the axis by at least precision.
/// StuntManager fills the localized texts; StuntFlipDetector scores it.
/// </summary>
[Serializable]
public class Stunt
{
	public string localizationKey;

	/// <summary>
	/// The challenge action reported when the stunt is done.
	/// </summary>
	public ChallengeActionType type;

	public Vector3 rotationAxis;

	[Range(0f, 1f)]
	public float precision = 0.8f;

	/// <summary>
	/// Degrees of rotation needed for one stunt.
	/// </summary>
	public float angleThreshold = 360f;

	public float scoreRate = 100f;

	/// <summary>
	/// Added to the combo multiplier each time the stunt is done.
	/// </summary>
	public int multiplier = 1;

	/// <summary>
	/// Added to the boost gauge each time the stunt is done.
	/// </summary>
	public float boostAdd;

	[NonSerialized]
	public string localizedName;

	[NonSerialized]
	public string localizedBigAirAdjective;

	[NonSerialized]
	public string localizedFakieAdjective;

	[NonSerialized]
	public string localizedInvertedAdjective;
}
