/// <summary>
/// The upgrade window makes one row per value, in this declared order.
/// </summary>
public enum CarUpgradeType
{
	Speed,
	Flip,
	Boost,
	Grip
}
