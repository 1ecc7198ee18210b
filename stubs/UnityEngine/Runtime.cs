// Stand-in for the engine's runtime services: Time, Debug, Application, Screen, PlayerPrefs and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// In this stub it is the sum of frame steps, so it advances only as frames begin; Unity
		/// reads the real clock since startup.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;

		private static float frameTime;
		private static float frameDeltaTime;

		internal static void BeginFrame(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			frameDeltaTime = step * timeScale;
			frameTime += frameDeltaTime;
			time = frameTime;
			deltaTime = frameDeltaTime;
		}

		internal static void BeginFixedStep()
		{
			fixedTime += fixedDeltaTime;
			time = fixedTime;
			deltaTime = fixedDeltaTime;
		}

		internal static void EndFixedStep()
		{
			time = frameTime;
			deltaTime = frameDeltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = frameTime = frameDeltaTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public static partial class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
		/// <summary>
		/// The drawing calls have empty bodies and draw nothing; Unity draws the line in the Scene
		/// view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		PS4 = 25,
		XboxOne = 27,
		tvOS = 31,
		Switch = 32
	}

	public static partial class Application
	{
		/// <summary>The runtime platform; the host sets it from its --platform option.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
		/// <summary>
		/// Fixed at true here; Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying => true;
		/// <summary>
		/// Only held here and nothing paces frames by it, unlike Unity.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static event Action quitting;

		/// <summary>
		/// Only logs the address; Unity opens it with the system's default handler.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Open URL: " + url);

		/// <summary>
		/// Sends OnApplicationQuit, saves PlayerPrefs and raises quitting, but never ends the
		/// process as a Unity player's Quit does.
		/// </summary>
		public static void Quit()
		{
			PlayerLoop.SendToActive("OnApplicationQuit");
			PlayerPrefs.Save();
			quitting?.Invoke();
		}
	}

	public partial struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static partial class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		/// <summary>
		/// A fixed 96, unlike Unity, which reports the device's DPI.
		/// </summary>
		public static float dpi => 96f;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };

		/// <summary>
		/// The full argument is ignored and only the size changes; Unity also sets fullscreen mode.
		/// </summary>
		public static void SetResolution(int newWidth, int newHeight, bool full)
		{
			width = newWidth;
			height = newHeight;
		}
	}

	/// <summary>Key-value save data, kept in a JSON file. PLAYERPREFS_PATH (or <see cref="FilePath"/>) chooses the file.</summary>
	public static partial class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> values;
		private static string filePath;

		public static string FilePath
		{
			get => filePath ??= Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
				?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StuntCar", "playerprefs.json");
			set
			{
				filePath = value;
				values = null;
			}
		}

		private static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);
		public static void SetFloat(string key, float value) => Values[key] = JsonSerializer.SerializeToElement(value);
		public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);
		public static void DeleteKey(string key) => Values.Remove(key);

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public abstract class PropertyAttribute : Attribute { }

	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	public class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class DisallowMultipleComponent : Attribute { }
}
