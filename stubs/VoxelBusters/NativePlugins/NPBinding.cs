// Stand-in for the native-plugins binding object, the scene object through which the device features are reached.
using VoxelBusters.DesignPatterns;

namespace VoxelBusters.NativePlugins
{
	/// <summary>The binding object; the game only makes sure it exists.</summary>
	public class NPBinding : SingletonPattern<NPBinding>
	{
	}
}
