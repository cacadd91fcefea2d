using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class AlphaAnimation : GUIAnimation {
	// start alpha for animation
	public float startAlpha;

	// delay in seconds before the animation starts
	public float delay;

	// the current value of the animation
	private float actual;

	// easing method for animation
	public EasingType easing;

	// IGUIAnimatable requirements
	public float progress { get { return actual; } }

	/// <summary>
	/// from and to are fractions between startAlpha and full opacity; 0.5 with startAlpha 0.2 gives
	/// 0.6.
	/// </summary>
	public override void Play(float duration, float from, float to) {
		float src = Mathf.Lerp(startAlpha, 1, from);
		float tgt = Mathf.Lerp(startAlpha, 1, to);
		actual = src;
		Coroutines.Run(Animate(src, tgt, duration, EasingFunction.Create(easing), delay));
	}

	private IEnumerator Animate(float src, float tgt, float duration, EasingFunction ef, float delay) {
		// Progress stays at the start value during the delay.
		yield return new WaitForSeconds(delay);
		Timer timer = new Timer(duration);
		while(timer) {
			float frac = timer.progress;
			if (ef != null) {
				frac = ef.Ease(frac);
			}
			actual = Mathf.Lerp(src, tgt, frac);
			yield return null; // wait a frame
		}
		// Lands on the exact target after the timer ends.
		actual = tgt;
	}

	public override void Stop() {
		throw new System.Exception("Stop not supported");
	}

	public override void BeginAnimate()
	{
		// Scales all channels including alpha, so content is darkened as well as faded.
		GUI.color = Color.white * actual;
	}

	public override void EndAnimate()
	{
		GUI.color = Color.white;
	}
}
