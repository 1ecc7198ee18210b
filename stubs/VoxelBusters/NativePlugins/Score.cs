// Stand-in for the native-plugins leaderboard score handed to a score-loaded callback.
namespace VoxelBusters.NativePlugins
{
	/// <summary>An online leaderboard entry. No online service is reachable here, so none is ever produced.</summary>
	public class Score
	{
	}
}
