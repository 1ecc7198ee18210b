// Stand-in for the platform's local-notification service (not rebuilt): nothing is scheduled on a device.
public static class LocalNotificationManager
{
	public static bool Initialized { get; private set; }

	public static void Initialize()
	{
		Initialized = true;
	}
}
