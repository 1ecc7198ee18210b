/// <summary>
/// Settings of the build: a debug build adds the debug panel and the input logs.
/// </summary>
public static class RektBuildParameters
{
	public const bool DEBUG_BUILD = false;
}
