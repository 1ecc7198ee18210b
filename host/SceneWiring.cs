using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	/// <summary>
	/// What the engine's editor does for a scene: sets serialized fields, and fills the references that a scene
	/// holds exactly one object for. Fields that stay empty get a child object of their own (a screen's
	/// buttons and texts), named after the field.
	/// </summary>
	public static class SceneWiring
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static T Set<T>(T target, string field, object value) where T : class
		{
			FieldInfo info = Field(target.GetType(), field);
			if (info == null)
			{
				throw new ArgumentException($"{target.GetType().Name} has no field {field}");
			}
			info.SetValue(target, value);
			return target;
		}

		public static T Get<T>(object target, string field)
		{
			return (T)Field(target.GetType(), field).GetValue(target);
		}

		public static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var child = new GameObject(name, components);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		public static T Child<T>(GameObject parent, string name) where T : Component
		{
			return Child(parent, name, typeof(T)).GetComponent<T>();
		}

		/// <summary>
		/// Sets the serialized values the scene gives a component type, kept as data in Resources/Scene/&lt;type&gt;.json.
		/// </summary>
		public static void ApplyData(IEnumerable<GameObject> roots)
		{
			foreach (Component component in roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)))
			{
				string file = System.IO.Path.Combine(Resources.Root, "Scene", component.GetType().Name + ".json");
				if (System.IO.File.Exists(file))
				{
					JsonUtility.FromJsonOverwrite(System.IO.File.ReadAllText(file), component);
				}
			}
		}

		/// <summary>
		/// Fills the empty serialized references of every component under the roots: with the one object of that
		/// type that the roots held before filling, where there is exactly one, else with a new child object named
		/// after the field (a screen's buttons and texts, built the same way in turn).
		/// </summary>
		public static void FillAll(IEnumerable<GameObject> roots)
		{
			Component[] existing = roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)).ToArray();
			foreach (Component component in existing)
			{
				Fill(component, existing, 0);
			}
		}

		private static void Fill(object target, Component[] existing, int depth)
		{
			foreach (FieldInfo field in SerializedFields(target.GetType()))
			{
				if (field.GetValue(target) is Object value && value != null)
				{
					continue;
				}
				Type type = field.FieldType;
				if (!typeof(Object).IsAssignableFrom(type))
				{
					continue;
				}
				Object found = FindUnique(type, existing) ?? Create(target, field, existing, depth);
				if (found != null)
				{
					field.SetValue(target, found);
				}
			}
		}

		private static Object FindUnique(Type type, Component[] existing)
		{
			if (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform))
			{
				return null;
			}
			Component[] found = existing.Where(type.IsInstanceOfType).ToArray();
			return found.Length == 1 ? found[0] : null;
		}

		private static Object Create(object target, FieldInfo field, Component[] existing, int depth)
		{
			Type type = field.FieldType;
			if (type.IsAbstract)
			{
				return null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				return Resources.Load(type.Name, type) ?? ScriptableObject.CreateInstance(type);
			}
			if (!(target is Component owner) || depth > 4)
			{
				return null;
			}
			string name = field.Name.TrimStart('_');
			if (type == typeof(GameObject))
			{
				return Child(owner.gameObject, name, typeof(RectTransform));
			}
			if (!typeof(Component).IsAssignableFrom(type))
			{
				return null;
			}
			GameObject child = Child(owner.gameObject, name, typeof(RectTransform));
			Component component = type == typeof(Transform) || type == typeof(RectTransform) ? child.transform : child.AddComponent(type);
			Fill(component, existing, depth + 1);
			return component;
		}

		private static FieldInfo Field(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo info = t.GetField(name, Fields);
				if (info != null)
				{
					return info;
				}
			}
			return null;
		}

		private static readonly string[] outsideNamespaces = { "UnityEngine", "DG", "Rewired", "FMOD", "HedgehogTeam", "VoxelBusters", "SRDebugger", "System" };

		/// <summary>The game's own types: those of the engine and the other outside packages are filled by themselves.</summary>
		private static bool IsGameType(Type type)
		{
			string ns = type.Namespace ?? "";
			return ns == "UnityEngine.UI.Extensions" || !outsideNamespaces.Any(outside => ns == outside || ns.StartsWith(outside + "."));
		}

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && IsGameType(t); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(Fields))
				{
					if (!field.IsStatic && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
					{
						yield return field;
					}
				}
			}
		}
	}
}
