// Stand-in for the engine's QualitySettings and SystemInfo: the project's quality levels and a simulated device.
namespace UnityEngine
{
	public enum ShadowQuality
	{
		Disable = 0,
		HardOnly = 1,
		All = 2
	}

	/// <summary>The project's quality levels, lowest first; each level has its shadow setting.</summary>
	public static partial class QualitySettings
	{
		private static readonly string[] levelNames = { "low", "medium", "high" };
		private static readonly ShadowQuality[] levelShadows = { ShadowQuality.Disable, ShadowQuality.HardOnly, ShadowQuality.All };
		private static int level = levelNames.Length - 1;

		public static string[] names => (string[])levelNames.Clone();

		/// <summary>Set by the level; code may also change it for the current level.</summary>
		public static ShadowQuality shadows { get; set; } = levelShadows[levelNames.Length - 1];

		public static int GetQualityLevel() => level;

		/// <summary>The key under which the level chosen last is kept in the save file, from one start to the next.</summary>
		private const string SavedLevelKey = "UnityGraphicsQuality";

		/// <summary>As at the start of the program: the level chosen last, else the project's default level.</summary>
		internal static void Reset() => Apply(PlayerPrefs.GetInt(SavedLevelKey, levelNames.Length - 1));

		public static void SetQualityLevel(int index) => SetQualityLevel(index, true);

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			Apply(index);
			PlayerPrefs.SetInt(SavedLevelKey, level);
		}

		private static void Apply(int index)
		{
			level = Mathf.Clamp(index, 0, levelNames.Length - 1);
			shadows = levelShadows[level];
		}
	}

	/// <summary>The device the game runs on; hosts and tests may set its values to simulate another device.</summary>
	public static partial class SystemInfo
	{
		public static Rendering.GraphicsDeviceType graphicsDeviceType { get; set; } = Rendering.GraphicsDeviceType.Direct3D11;
		public static int graphicsShaderLevel { get; set; } = 50;
		public static bool supportsComputeShaders { get; set; } = true;
		public static int systemMemorySize { get; set; } = 8192;
	}

	namespace Rendering
	{
		public enum GraphicsDeviceType
		{
			Direct3D11 = 2,
			Null = 4,
			OpenGLES2 = 8,
			OpenGLES3 = 11,
			PlayStation4 = 13,
			XboxOne = 14,
			Metal = 16,
			OpenGLCore = 17,
			Direct3D12 = 18,
			Vulkan = 21,
			Switch = 22
		}
	}
}
