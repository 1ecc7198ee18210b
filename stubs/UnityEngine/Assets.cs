// Stand-in for the engine's asset side: Resources, JsonUtility, scene loading and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Loads data assets from JSON files under the output's Resources folder (fields as the engine serializes them;
	/// "$type" names a concrete class) and prefabs from builders the host registers by path.
	/// </summary>
	public static partial class Resources
	{
		private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static void RegisterPrefab(string path, Func<GameObject> builder)
		{
			prefabBuilders[path] = builder;
			loaded.Remove(path);
		}

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type type)
		{
			if (!loaded.TryGetValue(path, out Object asset) || asset == null)
			{
				asset = LoadAsset(path, type);
				if (asset == null)
				{
					return null;
				}
				loaded[path] = asset;
			}
			if (asset is GameObject go && type != typeof(GameObject) && type != typeof(Object))
			{
				return go.GetComponent(type);
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var paths = new List<string>(prefabBuilders.Keys.Where(p => p.StartsWith(path + "/")));
			string folder = Path.Combine(Root, path);
			if (Directory.Exists(folder))
			{
				paths.AddRange(Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal)
					.Select(f => path + "/" + Path.GetFileNameWithoutExtension(f)));
			}
			return paths.Select(p => Load(p, typeof(T))).OfType<T>().ToArray();
		}

		/// <summary>
		/// Unity unloads assets that nothing references; this stub frees nothing and keeps its
		/// cache of loaded assets, which only Reset empties.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

		internal static void Reset() => loaded.Clear();

		/// <summary>Keeps an asset made in place of a missing one, so every reference to that path gets the same object.</summary>
		internal static void Keep(string path, Object asset) => loaded[path] = asset;

		private static Object LoadAsset(string path, Type type)
		{
			if (prefabBuilders.TryGetValue(path, out Func<GameObject> builder))
			{
				GameObject prefab = PlayerLoop.BuildAsset(builder);
				prefab.name = Path.GetFileName(path);
				return prefab;
			}
			string file = Path.Combine(Root, path + ".json");
			if (!File.Exists(file))
			{
				return null;
			}
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
			{
				var asset = (Object)JsonUtility.Read(document.RootElement, type);
				if (asset != null)
				{
					asset.name = Path.GetFileName(path);
				}
				return asset;
			}
		}
	}

	public static partial class JsonUtility
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static void FromJsonOverwrite(string json, object target)
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				Fill(document.RootElement, target);
			}
		}

		/// <summary>
		/// Unity's JsonUtility fills only fields its serializer handles (public or SerializeField,
		/// not NonSerialized), but this matches any instance field of the type or a base class by
		/// name, including private and NonSerialized ones.
		/// </summary>
		internal static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, Fields);
				if (field != null)
				{
					return field;
				}
			}
			return null;
		}

		private static void Fill(JsonElement element, object target)
		{
			foreach (JsonProperty property in element.EnumerateObject())
			{
				FieldInfo field = FindField(target.GetType(), property.Name);
				if (field != null)
				{
					field.SetValue(target, Read(property.Value, field.FieldType));
				}
			}
		}

		internal static object Read(JsonElement element, Type type)
		{
			if (element.ValueKind == JsonValueKind.Null)
			{
				return null;
			}
			if (type == typeof(string))
			{
				return element.GetString();
			}
			if (type.IsEnum)
			{
				// Unity's JsonUtility writes an enum as its number; this stub also accepts the
				// member's name as a string.
				return element.ValueKind == JsonValueKind.String ? Enum.Parse(type, element.GetString()) : Enum.ToObject(type, element.GetInt32());
			}
			if (type.IsPrimitive)
			{
				return element.ValueKind == JsonValueKind.True || element.ValueKind == JsonValueKind.False
					? Convert.ChangeType(element.GetBoolean(), type)
					: Convert.ChangeType(element.GetDouble(), type);
			}
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				var items = element.EnumerateArray().Select(e => Read(e, elementType)).ToArray();
				Array array = Array.CreateInstance(elementType, items.Length);
				Array.Copy(items, array, items.Length);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement e in element.EnumerateArray())
				{
					list.Add(Read(e, type.GetGenericArguments()[0]));
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type) && element.ValueKind == JsonValueKind.String)
			{
				return ReadReference(element.GetString(), type);
			}
			if (element.TryGetProperty("$type", out JsonElement typeName))
			{
				type = typeof(Object).Assembly.GetType(typeName.GetString()) ?? type;
			}
			object value = Activator.CreateInstance(type, true);
			Fill(element, value);
			if (value is ScriptableObject so)
			{
				PlayerLoop.Call(so, "OnEnable", null);
			}
			return value;
		}

		/// <summary>A reference to another asset: loaded by path, or a blank placeholder (sprites, meshes, materials).</summary>
		private static object ReadReference(string path, Type type)
		{
			Object asset = Resources.Load(path, type);
			if (asset != null || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract)
			{
				return asset;
			}
			var placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = path;
			Resources.Keep(path, placeholder);
			return placeholder;
		}
	}

	namespace SceneManagement
	{
		public enum LoadSceneMode
		{
			Single,
			Additive
		}

		/// <summary>Scenes are built in code by builders that the host registers by scene name.</summary>
		public static partial class SceneManager
		{
			private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
			private static readonly List<string> loadedScenes = new List<string>();

			public static void RegisterScene(string sceneName, Action builder) => builders[sceneName] = builder;

			public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

			/// <summary>
			/// Unity's LoadScene finishes only in the next frame, but here the scene's builder runs
			/// at once, so its objects already exist when this call returns.
			/// </summary>
			public static void LoadScene(string sceneName, LoadSceneMode mode)
			{
				if (!builders.TryGetValue(sceneName, out Action builder))
				{
					Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
					return;
				}
				if (mode == LoadSceneMode.Single)
				{
					foreach (string loadedScene in loadedScenes.ToArray())
					{
						UnloadScene(loadedScene);
					}
				}
				string previous = PlayerLoop.LoadingScene;
				PlayerLoop.LoadingScene = sceneName;
				try
				{
					PlayerLoop.Build(builder);
				}
				finally
				{
					PlayerLoop.LoadingScene = previous;
				}
				loadedScenes.Add(sceneName);
			}

			/// <summary>
			/// This stub builds the scene synchronously, before the operation is even created,
			/// unlike Unity, which loads it over later frames while the operation reports progress.
			/// </summary>
			public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
			{
				LoadScene(sceneName, mode);
				return new AsyncOperation();
			}

			public static AsyncOperation UnloadSceneAsync(string sceneName)
			{
				UnloadScene(sceneName);
				return new AsyncOperation();
			}

			private static void UnloadScene(string sceneName)
			{
				foreach (GameObject go in PlayerLoop.SceneObjects.ToArray())
				{
					if (go.sceneName == sceneName && go.transform.parent == null)
					{
						PlayerLoop.DestroyNow(go);
					}
				}
				loadedScenes.Remove(sceneName);
			}
		}
	}

	/// <summary>Instantiate: clones a hierarchy, copying serialized fields and pointing references inside it at the clones.</summary>
	internal static class Cloner
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
		{
			if (original is ScriptableObject)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original is Component component ? component.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject clone = null;
			PlayerLoop.Build(() =>
			{
				clone = CreateHierarchy(source, map);
				foreach (var pair in map.ToArray())
				{
					if (pair.Key is Component from && !(from is Transform))
					{
						CopyFields(from, pair.Value, map);
						if (from is Behaviour b)
						{
							((Behaviour)pair.Value).enabled = b.enabled;
						}
					}
				}
				clone.name = source.name + "(Clone)";
				if (parent != null)
				{
					clone.transform.SetParent(parent, worldPositionStays);
				}
				if (position.HasValue)
				{
					clone.transform.position = position.Value;
					clone.transform.rotation = rotation.Value;
				}
				clone.SetActive(source.activeSelf);
			});
			return map[original];
		}

		private static GameObject CreateHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = source.transform is RectTransform
				? new GameObject(source.name, typeof(RectTransform))
				: new GameObject(source.name);
			clone.SetActive(false);
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			map[source.transform] = clone.transform;
			CopyFields(source.transform, clone.transform, map);
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !Object.IsNull(c))
				{
					var copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.gameObjectRef = clone;
					clone.components.Add(copy);
					map[c] = copy;
					PlayerLoop.ComponentAdded(copy);
				}
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childClone = CreateHierarchy(child.gameObject, map);
				childClone.transform.SetParentQuietly(clone.transform);
				childClone.transform.localPosition = child.localPosition;
				childClone.transform.localRotation = child.localRotation;
				childClone.SetActive(child.gameObject.activeSelf);
			}
			return clone;
		}

		private static FieldInfo[] SerializedFields(Type type)
		{
			if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
			{
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
					&& t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				{
					// Unity's Instantiate copies only serialized fields (public or
					// SerializeField), but this list also takes private fields without
					// SerializeField and drops only NonSerialized, readonly and delegate fields,
					// so here the clone also gets that private state.
					list.AddRange(t.GetFields(Fields).Where(f => !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
				}
				fields = fieldCache[type] = list.ToArray();
			}
			return fields;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo field in SerializedFields(from.GetType()))
			{
				if (field.DeclaringType == typeof(Transform))
				{
					continue;
				}
				if (Copy(field.GetValue(from), field.FieldType, map, 0, out object value))
				{
					field.SetValue(to, value);
				}
			}
		}

		private static bool Copy(object value, Type type, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = value;
			switch (value)
			{
				case null:
				case string _:
					return true;
				case Object o:
					copy = map.TryGetValue(o, out Object mapped) ? mapped : o;
					return true;
				case Array array:
					Type elementType = array.GetType().GetElementType();
					Array newArray = Array.CreateInstance(elementType, array.Length);
					for (int i = 0; i < array.Length; i++)
					{
						Copy(array.GetValue(i), elementType, map, depth + 1, out object item);
						newArray.SetValue(item, i);
					}
					copy = newArray;
					return true;
				case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list)
					{
						Copy(item, null, map, depth + 1, out object itemCopy);
						newList.Add(itemCopy);
					}
					copy = newList;
					return true;
			}
			Type valueType = value.GetType();
			if (valueType.IsValueType)
			{
				return true;
			}
			if (valueType.IsSerializable && depth < 10)
			{
				copy = Activator.CreateInstance(valueType, true);
				foreach (FieldInfo field in SerializedFields(valueType))
				{
					if (Copy(field.GetValue(value), field.FieldType, map, depth + 1, out object fieldCopy))
					{
						field.SetValue(copy, fieldCopy);
					}
				}
				return true;
			}
			return false;
		}
	}
}
