using UnityEngine;

//	A 2D Unity cubic Bezier curve class for animation curves
//  (this version also stores the relevant bezier function code)
//	
//	Note that this class expects the curve to *start* at the origin (0,0) 
//	and *end* after one second (1,1), 
//	and the control points are relative to the start and end points.
//  Both the X and Y range of the control points can be changed depending 
//	on whether the curve is intended to bend past the start or end point.
//  This class was built for curves that only bend **towards** the end point,
//  between the start and end point.

class Bez2D {
	//coefficients
	private float A;
	private float B;
	private float C;
	private float D;
	private float E;
	private float F;
	private float G;
	private float H;

	public static float bezierLengthPrecision = 100f;
	public static int refinementIterations = 5;
	public static float veryLargeNumber = 10000000;

	// constructor
	public Bez2D(Vector2 controlPoint1, Vector2 controlPoint2) {
		Init(new Vector2(0, 0), new Vector2(1, 1), controlPoint1, controlPoint2);
	}

	//extended constructor to add optional start and end parameters
	public Bez2D(Vector2 start, Vector2 end, Vector2 controlPoint1, Vector2 controlPoint2) {
		Init(start, end, controlPoint1, controlPoint2);
	}

	private void Init ( Vector2 start, Vector2 end, Vector2 controlPoint1, Vector2 controlPoint2 ) {
		float Ax = start.x;
		float Ay = start.y;

		float Bx = controlPoint1.x;
		float By = controlPoint1.y;

		float Cx = controlPoint2.x;
		float Cy = controlPoint2.y;

		float Dx = end.x;
		float Dy = end.y;


		// Power-basis coefficients of the Bernstein form; for start (0,0), end (1,1) and control x
		// values 0.42 and 0.58, A = 1 - 1.74 + 1.26 = 0.52.
		A = Dx - 3 * Cx + 3 * Bx - Ax;
		B =      3 * Cx - 6 * Bx + 3 * Ax;
		C =               3 * Bx - 3 * Ax;
		D =                        Ax;

		E = Dy - 3 * Cy + 3 * By - Ay;
		F =      3 * Cy - 6 * By + 3 * Ay;
		G =               3 * By - 3 * Ay;
		H =                        Ay;
	}



	//	This is the curve itself.
	//	It takes **x** as argument, 
	//	uses a Newton's method iterative approximation 
	//	to get a *t* value for that *x*
	//	and then plugs that *t* into a cubic formula 
	//	to get and return the corresponding *y*
	public float BezierFunction(float x) {
		// The input x is the first guess for t, which is close when the curve is near linear.
		float t = x;

		//	Newton's method for getting better t approximations
		for (int i = 0; i < refinementIterations; i++) {

			float estimatedX = xFromT(t);
			float slope = slopeFromT(t);

			//handle rounding errors at extremes by clamping output
			slope = Mathf.Clamp(slope, -veryLargeNumber, veryLargeNumber);

			// Newton step t -= (x(t) - x) / x'(t), with the division done as a multiply by the
			// reciprocal slope.
			t = t - (estimatedX - x) * (slope);
			// t is kept in 0..1 so the result stays on the drawn segment.
			t = Mathf.Clamp(t, 0, 1);
		}

		// convert final t estimate into y output
		float y = yFromT(t);
		return y;

	}

	//	slope = 1 / derivative
	//	(uses ^ formula, not mid-tangent formula)
	public float slopeFromT(float t) {
		// Returns infinity when the derivative is zero; BezierFunction clamps the result.
		float slope = 1.0f / (3.0f * A * t * t + 2.0f * B * t + C);
		return slope;
	}


	// find estimated X given t (use cubic formula to get X)
	public float xFromT(float t) {
		float X = A * (t*t*t) + B * (t*t) + C * t + D;
		return X;
	}

	// find Y given t (uses cubic formula to get Y)
	public float yFromT(float t) {
		float Y = E * (t*t*t) + F * (t*t) + G * t + H;
		return Y;
	}
}
