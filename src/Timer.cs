using UnityEngine;

/// <summary>
/// Runs from its construction for a number of seconds: true while time remains, with progress going
/// from 0 to 1. Usage: while(timer) { ... timer.progress ... yield return null; }
/// </summary>
public class Timer
{
	private float duration;
	private float start;
	// counts real time, so the timer also runs while Time.timeScale is 0
	private bool ignoreTimeScale;

	public Timer(float seconds) : this(seconds, false)
	{
	}

	public Timer(float seconds, bool ignoreTimeScale)
	{
		duration = seconds;
		this.ignoreTimeScale = ignoreTimeScale;
		start = now;
	}

	private float now
	{
		get { return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time; }
	}

	/// <summary>
	/// A timer of 0 seconds is done at once, with progress 1.
	/// </summary>
	public float progress
	{
		get
		{
			if (duration <= 0)
			{
				return 1;
			}
			return Mathf.Clamp01((now - start) / duration);
		}
	}

	public static implicit operator bool(Timer timer)
	{
		return timer.now - timer.start < timer.duration;
	}
}
