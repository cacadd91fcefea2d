using UnityEngine;

/// <summary>
/// An animation of what is drawn between BeginAnimate and EndAnimate in OnGUI.
/// </summary>
[System.Serializable]
public abstract class GUIAnimation
{
	// duration in seconds of Play()
	public float duration = 0.5f;

	// plays the whole animation, from 0 to 1
	public void Play()
	{
		Play(duration, 0, 1);
	}

	public abstract void Play(float duration, float from, float to);

	public abstract void Stop();

	public abstract void BeginAnimate();

	public abstract void EndAnimate();
}
