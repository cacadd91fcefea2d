/*
 * Wraps a Bez2D curve from (0,0) to (1,1) as a reusable easing curve, with four shared presets
 * picked by Create.
 */
using UnityEngine;

// discrete parameterization of bezier curves (reusable curves)
public class EasingFunction {
	private Bez2D curve;

	// constructor
	public EasingFunction(Vector2 control1, Vector2 control2) {
		curve = new Bez2D(control1, control2);
	}

	public static readonly EasingFunction easeOut = new EasingFunction(new Vector2(0.4f,0.9f), new Vector2(0.5f,0.9f));
	public static readonly EasingFunction easeIn = new EasingFunction(new Vector2(0.9f,0.4f), new Vector2(0.9f,0.5f));
	public static readonly EasingFunction easeInOut = new EasingFunction(new Vector2(0.42f,0),new Vector2(0.58f,1));
	public static readonly EasingFunction easeInOutMild = new EasingFunction(new Vector2(0.1f,0f), new Vector2(0.9f,1f));

	public float Ease(float val) {
		// The input is used as the curve's x and the matching y is returned.
		return curve.BezierFunction(val);
	}

	public static EasingFunction Create(EasingType type) {
		switch (type) {
		case EasingType.easeIn: return easeIn;
		case EasingType.easeOut: return easeOut;
		case EasingType.easeInOut: return easeInOut;
		case EasingType.easeInOutMild: return easeInOutMild;
		// Any other type yields null, which AlphaAnimation treats as plain linear progress.
		default: return null;
		}
	}
}
