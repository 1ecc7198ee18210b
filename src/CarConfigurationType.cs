/*
 * Names the tunable car values and turns a value into a 0 to 1 factor by reading the Range
 * attribute on the matching CarConfig field.
 */
using System.Reflection;
using UnityEngine;

public enum CarConfigurationType
{
	MaxSpeed,
	FlipPower,
	BoostBurnRate,
	WheelsFrontSidewaysFriction,
	WheelsRearSidewaysFriction
}

public static class CarConfigurationTypeExtensions
{
	/// <summary>
	/// Where a configuration value lies between the bounds CarConfig allows for it, from 0 to 1.
	/// </summary>
	public static float Factor(this float value, CarConfigurationType type)
	{
		RangeAttribute range = typeof(CarConfig).GetField(FieldName(type)).GetCustomAttribute<RangeAttribute>();
		// InverseLerp clamps: with a range of 0 to 100, 25 gives 0.25 and 150 gives 1.
		return Mathf.InverseLerp(range.min, range.max, value);
	}

	private static string FieldName(CarConfigurationType type)
	{
		switch (type)
		{
			// These enum names carry a Wheels prefix that their CarConfig fields lack.
			case CarConfigurationType.WheelsFrontSidewaysFriction:
				return "FrontSidewaysFriction";
			case CarConfigurationType.WheelsRearSidewaysFriction:
				return "RearSidewaysFriction";
			default:
				return type.ToString();
		}
	}
}
