/// <summary>
/// The order matters: a car's status only ever rises (Locked &lt; Unlockable &lt; Unlocked).
/// </summary>
public enum CarStatus
{
	Locked,
	Unlockable,
	Unlocked
}
