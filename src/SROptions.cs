/// <summary>
/// The game's options in the debug panel.
/// </summary>
public partial class SROptions
{
	public bool AutoCinematicJumpCam { get; set; }
}
