using System;
using UnityEngine;

/// <summary>
/// The run clock. Setup gives it a duration and a callback, Set starts it counting down on the game clock,
/// Pause and Continue hold and resume it, AddTime extends it, and when it reaches zero (or Finish is called)
/// the callback runs once. OnSecondPassed reports each new whole number of seconds left.
/// </summary>
public class Timer : MonoBehaviour
{
	public event Action<int> OnSecondPassed;

	private float duration;
	private float remaining;
	private int lastWholeSecond;
	private bool started;
	private bool running;
	private bool finished;
	private Action onFinished;

	public void Setup(float seconds, Action onFinished)
	{
		duration = seconds;
		remaining = seconds;
		this.onFinished = onFinished;
		started = false;
		running = false;
		finished = false;
		lastWholeSecond = Mathf.CeilToInt(remaining);
	}

	public void Set()
	{
		remaining = duration;
		started = true;
		running = true;
		finished = false;
		lastWholeSecond = Mathf.CeilToInt(remaining);
	}

	public void Pause()
	{
		running = false;
	}

	public void Continue()
	{
		if (started && !finished)
		{
			running = true;
		}
	}

	public void AddTime(int seconds)
	{
		if (finished)
		{
			return;
		}

		remaining += seconds;
	}

	public void Finish()
	{
		if (finished)
		{
			return;
		}

		remaining = 0f;
		running = false;
		finished = true;
		ReportSecond();

		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// The time left as minutes and seconds, e.g. "2:05".
	/// </summary>
	public string Remaining()
	{
		int seconds = Mathf.Max(0, Mathf.CeilToInt(remaining));
		return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
	}

	private void Update()
	{
		if (!running)
		{
			return;
		}

		remaining -= Time.deltaTime;

		if (remaining <= 0f)
		{
			Finish();
		}
		else
		{
			ReportSecond();
		}
	}

	private void ReportSecond()
	{
		int wholeSecond = Mathf.Max(0, Mathf.CeilToInt(remaining));
		if (wholeSecond != lastWholeSecond)
		{
			lastWholeSecond = wholeSecond;

			if (OnSecondPassed != null)
			{
				OnSecondPassed(wholeSecond);
			}
		}
	}
}
