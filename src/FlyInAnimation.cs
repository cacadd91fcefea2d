using UnityEngine;
using System.Collections;

/// <summary>
/// Lets what is drawn between BeginAnimate and EndAnimate fly in from off-screen to its place.
/// </summary>
[System.Serializable]
public class FlyInAnimation : GUIAnimation {
	// where the flight starts, in screen sizes from the place; (1, 0) is one screen to the right
	public Vector2 startOffset = new Vector2(1, 0);

	// easing method for animation
	public EasingType easing = EasingType.easeOut;

	// 0 at the start of the flight, 1 in place
	private float actual = 0;

	// counts the plays, so an older flight stops when a new one starts or on Stop
	private int flight = 0;

	private Matrix4x4 oldMatrix;

	public override void Play(float duration, float from, float to) {
		flight++;
		actual = from;
		Coroutines.Run(Animate(from, to, duration, EasingFunction.Create(easing), flight));
	}

	private IEnumerator Animate(float src, float tgt, float duration, EasingFunction ef, int id) {
		Timer timer = new Timer(duration);
		while(timer) {
			if (id != flight) {
				yield break;
			}
			float frac = timer.progress;
			if (ef != null) {
				frac = ef.Ease(frac);
			}
			actual = Mathf.Lerp(src, tgt, frac);
			yield return null;
		}
		if (id == flight) {
			actual = tgt;
		}
	}

	// stops where it is
	public override void Stop() {
		flight++;
	}

	public override void BeginAnimate()
	{
		oldMatrix = GUI.matrix;
		Vector3 offset = new Vector3(startOffset.x * Screen.width, startOffset.y * Screen.height, 0) * (1 - actual);
		GUI.matrix = Matrix4x4.TRS(offset, Quaternion.identity, Vector3.one) * oldMatrix;
	}

	public override void EndAnimate()
	{
		GUI.matrix = oldMatrix;
	}
}
