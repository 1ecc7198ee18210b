/// <summary>
/// With Tilt selected, ControlUI hides the on-screen left and right steering buttons.
/// </summary>
public enum ControlSchemeName
{
	Buttons,
	Tilt
}
