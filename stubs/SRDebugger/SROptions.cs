// Stand-in for SRDebugger's SROptions: the options container the game extends with its own partial class.
/// <summary>The one options object; the game declares its options as properties in its own part of this class.</summary>
public partial class SROptions
{
	public static SROptions Current { get; } = new SROptions();
}
