// Stand-in for the engine's UnityEvent and UnityAction: runtime listener lists that Invoke calls in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	/// <summary>Holds the listeners added at run time; they are not serialized, so a clone starts with none.</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized]
		private readonly List<Delegate> calls = new List<Delegate>();

		protected void AddCall(Delegate call)
		{
			if (call != null)
			{
				calls.Add(call);
			}
		}

		protected void RemoveCall(Delegate call) => calls.RemoveAll(c => c.Equals(call));

		/// <summary>The listeners as they are when Invoke starts: adding or removing during a call affects the next Invoke.</summary>
		protected Delegate[] Calls => calls.ToArray();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddCall(call);
		public void RemoveListener(UnityAction call) => RemoveCall(call);

		public void Invoke()
		{
			foreach (Delegate call in Calls)
			{
				((UnityAction)call)();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => AddCall(call);
		public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Calls)
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}
}
