/*
 * Reports the back button, read as Escape, only on Android devices and otherwise returns false.
 */
using UnityEngine;

public static class AndroidBackButton
{
	public static bool Down()
	{
		if(PlatformDependent.Android && PlatformDependent.Editor == false)
		{
			return Input.GetKeyDown(KeyCode.Escape);
		}
		return false;
	}
}
