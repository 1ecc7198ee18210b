// Stand-in for the engine's analytics namespace: the game imports it but sends nothing through it.
namespace UnityEngine.Analytics
{
	/// <summary>Gives the namespace a member; no analytics service is available here.</summary>
	public static partial class AnalyticsEvent
	{
		public static bool enabled => false;
	}
}
