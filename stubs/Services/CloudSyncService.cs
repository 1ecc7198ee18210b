// Stand-in for the platform's cloud-save service (not rebuilt): sign-in always fails, so nothing is synced.
using System;

public class CloudSyncService
{
	private static CloudSyncService instance;

	public static CloudSyncService Instance => instance ?? (instance = new CloudSyncService());

	/// <summary>Stays false: the service can never be signed in to.</summary>
	public bool Initialized { get; private set; }

	/// <summary>Tries to sign in; the answer (always false: not available) is given at once.</summary>
	public void Initialise(Action<bool> onDone)
	{
		onDone?.Invoke(false);
	}

	/// <summary>Nothing to sync without a signed-in service.</summary>
	public void ForceSync()
	{
	}
}
