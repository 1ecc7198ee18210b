// Stand-in for the engine's player loop: object lifecycle messages, frames, fixed steps, coroutines and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Component
	{
		internal bool awoken;
		internal bool started;
		internal bool enableCalled;
	}

	/// <summary>
	/// Runs the simulated engine: <see cref="Frame"/> advances one frame of 1/60 s, calling the magic methods
	/// by reflection as the engine does. Hosts and tests drive it.
	/// </summary>
	public static class PlayerLoop
	{
		public const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> running = new List<Coroutine>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly List<(Object obj, float time)> delayedDestroys = new List<(Object, float)>();
		private static readonly List<Component> pendingAwake = new List<Component>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		private static int suspended;

		/// <summary>While above zero, new game objects are assets (prefabs): outside the scene, with no messages.</summary>
		public static int BuildingAssets;

		/// <summary>The scene that new root objects belong to while a scene is being built.</summary>
		public static string LoadingScene;

		/// <summary>Raised when a message throws, after the exception is logged (the engine logs it and goes on).</summary>
		public static event Action<Exception> ExceptionThrown;

		/// <summary>Builds objects without sending messages, then wakes them in creation order, as a loaded scene is woken.</summary>
		public static void Build(Action build)
		{
			suspended++;
			try
			{
				build();
			}
			finally
			{
				suspended--;
				if (suspended == 0)
				{
					WakePending();
				}
			}
		}

		/// <summary>Builds an asset (prefab) hierarchy: objects created inside stay out of the scene.</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			BuildingAssets++;
			try
			{
				return build();
			}
			finally
			{
				BuildingAssets--;
			}
		}

		/// <summary>Advances one frame: fixed steps, Update, coroutines, LateUpdate, end of frame and destruction.</summary>
		public static void Frame()
		{
			Time.BeginFrame(FrameTime);
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.BeginFixedStep();
				ForEachActive(b => Call(b, "FixedUpdate", null));
				Physics.Step(Time.fixedDeltaTime);
				ResumeCoroutines(Phase.Fixed);
				Time.EndFixedStep();
			}
			RunStarts();
			ForEachActive(b => Call(b, "Update", null));
			ResumeCoroutines(Phase.Update);
			ForEachActive(b => Call(b, "LateUpdate", null));
			ProcessDestroys();
		}

		/// <summary>Runs frames for the given simulated (unscaled) seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		/// <summary>Destroys everything and sets the clock back, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			SceneObjects.Clear();
			behaviours.Clear();
			running.Clear();
			destroyQueue.Clear();
			delayedDestroys.Clear();
			pendingAwake.Clear();
			suspended = 0;
			BuildingAssets = 0;
			LoadingScene = null;
			Time.Reset();
			Random.Reset();
			Resources.Reset();
			QualitySettings.Reset();
		}

		internal static void Register(GameObject go)
		{
			if (!go.isAsset)
			{
				SceneObjects.Add(go);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.InScene && c.gameObject.activeInHierarchy)
			{
				if (suspended > 0)
				{
					pendingAwake.Add(c);
				}
				else
				{
					WakeAndEnable(c);
				}
			}
		}

		internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
		{
			if (!go.InScene || go.activeInHierarchy == wasActive)
			{
				return;
			}
			var all = new List<GameObject>();
			Collect(go, all);
			if (go.activeInHierarchy)
			{
				foreach (GameObject g in all.Where(g => g.activeInHierarchy))
				{
					foreach (Component c in g.components.ToArray())
					{
						if (suspended > 0)
						{
							pendingAwake.Add(c);
						}
						else
						{
							WakeAndEnable(c);
						}
					}
				}
			}
			else
			{
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						Disable(c);
						if (c is MonoBehaviour mb)
						{
							mb.StopAllCoroutines();
						}
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.awoken || b.destroyed || !b.gameObject.activeInHierarchy)
			{
				return;
			}
			if (b.enabled)
			{
				WakeAndEnable(b);
			}
			else
			{
				Disable(b);
			}
		}

		private static void WakePending()
		{
			while (pendingAwake.Count > 0)
			{
				Component[] batch = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (Component c in batch)
				{
					if (!c.destroyed && c.gameObject.activeInHierarchy)
					{
						WakeAndEnable(c);
					}
				}
			}
		}

		private static void WakeAndEnable(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour mb)
				{
					behaviours.Add(mb);
				}
				Call(c, "Awake", null);
			}
			if (c is Behaviour b && b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.enableCalled = true;
				Call(b, "OnEnable", null);
			}
		}

		private static void Disable(Component c)
		{
			if (c.enableCalled)
			{
				c.enableCalled = false;
				Call(c, "OnDisable", null);
			}
		}

		private static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				Collect(child.gameObject, all);
			}
		}

		private static void RunStarts()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					if (Call(b, "Start", null) is IEnumerator routine)
					{
						b.StartCoroutine(routine);
					}
				}
			}
		}

		private static void ForEachActive(Action<MonoBehaviour> action)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && b.isActiveAndEnabled)
				{
					action(b);
				}
			}
		}

		internal static void SendToActive(string message) => ForEachActive(b => Call(b, message, null));

		/// <summary>Calls a message method (public or not, declared on the type or a base type), as the engine does.</summary>
		public static object Call(object target, string method, object argument)
		{
			int arity = argument == null ? 0 : 1;
			Type type = target.GetType();
			if (!methodCache.TryGetValue((type, method, arity), out MethodInfo info))
			{
				for (Type t = type; t != null && info == null; t = t.BaseType)
				{
					info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == arity);
				}
				methodCache[(type, method, arity)] = info;
			}
			if (info == null)
			{
				return null;
			}
			try
			{
				return info.Invoke(target, arity == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}

		internal static void Report(Exception e)
		{
			Debug.LogException(e);
			ExceptionThrown?.Invoke(e);
		}

		// Coroutines

		internal enum Phase
		{
			Fixed,
			Update
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(owner, routine);
			owner.coroutines.Add(coroutine);
			running.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		internal static void Stopped(Coroutine coroutine)
		{
			running.Remove(coroutine);
			coroutine.Owner.coroutines.Remove(coroutine);
		}

		private static void ResumeCoroutines(Phase phase)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (!c.Done && c.IsReady(phase))
				{
					Advance(c);
				}
			}
		}

		private static void Advance(Coroutine c)
		{
			while (!c.Done)
			{
				IEnumerator top = c.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					c.Stop();
					return;
				}
				if (c.Done)
				{
					return;
				}
				if (!moved)
				{
					c.Stack.Pop();
					if (c.Stack.Count == 0)
					{
						c.Stop();
					}
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					c.Stack.Push(nested);
					continue;
				}
				c.Wait(top.Current);
				return;
			}
		}

		// Destruction

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			if (delay > 0f)
			{
				delayedDestroys.Add((obj, Time.time + delay));
			}
			else if (!destroyQueue.Contains(obj))
			{
				destroyQueue.Add(obj);
			}
		}

		private static void ProcessDestroys()
		{
			foreach (var (obj, time) in delayedDestroys.ToArray())
			{
				if (Time.time >= time)
				{
					delayedDestroys.Remove((obj, time));
					destroyQueue.Add(obj);
				}
			}
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						DestroyComponent(c);
					}
				}
				go.transform.SetParentQuietly(null);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					SceneObjects.Remove(g);
				}
			}
			else if (obj is Transform t)
			{
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				Call(obj, "OnDestroy", null);
				obj.destroyed = true;
			}
		}

		private static void DestroyComponent(Component c)
		{
			Disable(c);
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				behaviours.Remove(mb);
			}
			if (c.awoken)
			{
				Call(c, "OnDestroy", null);
			}
			c.destroyed = true;
		}
	}

	public partial class Transform
	{
		internal void SetParentQuietly(Transform newParent)
		{
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Root;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal bool Done;
		private object waitingOn;
		private float resumeAt;
		private int resumeFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			Root = routine;
			Stack.Push(routine);
		}

		internal void Stop()
		{
			if (!Done)
			{
				Done = true;
				PlayerLoop.Stopped(this);
			}
		}

		internal void Wait(object instruction)
		{
			waitingOn = instruction;
			resumeFrame = Time.frameCount + 1;
			if (instruction is WaitForSeconds w)
			{
				resumeAt = Time.time + w.seconds;
			}
			else if (instruction is WaitForSecondsRealtime r)
			{
				resumeAt = Time.realtimeSinceStartup + r.seconds;
			}
		}

		internal bool IsReady(PlayerLoop.Phase phase)
		{
			switch (waitingOn)
			{
				case WaitForFixedUpdate _:
					return phase == PlayerLoop.Phase.Fixed;
				case WaitForSeconds _:
					return phase == PlayerLoop.Phase.Update && Time.time >= resumeAt - 1e-5f;
				case WaitForSecondsRealtime _:
					return phase == PlayerLoop.Phase.Update && Time.realtimeSinceStartup >= resumeAt - 1e-5f;
				case Coroutine other:
					return phase == PlayerLoop.Phase.Update && other.Done;
				case AsyncOperation operation:
					return phase == PlayerLoop.Phase.Update && operation.isDone;
				default:
					return phase == PlayerLoop.Phase.Update && Time.frameCount >= resumeFrame;
			}
		}
	}

	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		public float progress => isDone ? 1f : 0f;
	}
}
