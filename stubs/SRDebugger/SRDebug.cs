// Stand-in for SRDebugger's SRDebug entry point: starts the in-game debug service.
using SRDebugger.Services;

/// <summary>The debug panel's entry point. <see cref="Init"/> creates the service; until then <see cref="Instance"/> is null.</summary>
public static class SRDebug
{
	public static IDebugService Instance { get; private set; }

	public static void Init()
	{
		if (Instance == null)
		{
			Instance = new DebugService();
		}
	}
}
