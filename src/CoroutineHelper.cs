using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs delayed calls for code that has no MonoBehaviour of its own at hand.
/// </summary>
public class CoroutineHelper : MonoBehaviour
{
	private static CoroutineHelper instance;

	private static CoroutineHelper Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("CoroutineHelper").AddComponent<CoroutineHelper>();
			}
			return instance;
		}
	}

	public static Coroutine Delay(Action action, float seconds)
	{
		return Instance.StartCoroutine(DelayRoutine(action, new WaitForSeconds(seconds)));
	}

	public static Coroutine DelayUnscaled(Action action, float seconds)
	{
		return Instance.StartCoroutine(DelayRoutine(action, new WaitForSecondsRealtime(seconds)));
	}

	private static IEnumerator DelayRoutine(Action action, object wait)
	{
		yield return wait;
		action();
	}
}
