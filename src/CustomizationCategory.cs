/// <summary>
/// What the car selection is browsing: the cars themselves, or one of the customizations of the car.
/// </summary>
public enum CustomizationCategory
{
	Car,
	Wheels,
	Spoiler,
	Sticker
}
