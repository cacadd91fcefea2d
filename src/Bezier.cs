using UnityEngine;

/// <summary>
/// Cubic Bezier curve from origin to destination, bent by two control points. The parameter runs
/// 0..1; length is the arc length in metres.
/// </summary>
public class Bezier : Curve
{
	public readonly Vector3 origin;
	public readonly Vector3 controlPoint1;
	public readonly Vector3 controlPoint2;
	public readonly Vector3 destination;

	// Five-point Gauss-Legendre rule on [-1, 1], applied to each of lengthPieces equal pieces.
	static readonly float[] gaussNodes = { -0.9061798f, -0.5384693f, 0f, 0.5384693f, 0.9061798f };
	static readonly float[] gaussWeights = { 0.2369269f, 0.4786287f, 0.5688889f, 0.4786287f, 0.2369269f };
	const int lengthPieces = 8;
	// Coarse samples taken before ClosestPointOnCurve refines.
	const int closestSamples = 16;

	float arcLength;

	public Bezier(Vector3 origin, Vector3 controlPoint1, Vector3 controlPoint2, Vector3 destination)
	{
		this.origin = origin;
		this.controlPoint1 = controlPoint1;
		this.controlPoint2 = controlPoint2;
		this.destination = destination;
		arcLength = ArcLength(1f);
	}

	public float length
	{
		get { return arcLength; }
	}

	public Vector3 Evaluate(float time)
	{
		float s = 1f - time;
		return s * s * s * origin + 3f * s * s * time * controlPoint1 + 3f * s * time * time * controlPoint2 + time * time * time * destination;
	}

	public Vector3 Derivative(float time)
	{
		float s = 1f - time;
		return 3f * s * s * (controlPoint1 - origin) + 6f * s * time * (controlPoint2 - controlPoint1) + 3f * time * time * (destination - controlPoint2);
	}

	/// <summary>
	/// Arc length from the start to the given parameter: the speed |Derivative| integrated by
	/// Gauss-Legendre quadrature.
	/// </summary>
	float ArcLength(float time)
	{
		float piece = time / lengthPieces;
		float sum = 0f;
		for(int p = 0; p < lengthPieces; p++)
		{
			float middle = (p + 0.5f) * piece;
			for(int k = 0; k < gaussNodes.Length; k++)
			{
				sum += gaussWeights[k] * Derivative(middle + gaussNodes[k] * piece * 0.5f).magnitude;
			}
		}
		return sum * piece * 0.5f;
	}

	/// <summary>
	/// Takes a fraction of the arc length (0..1) and returns the parameter where that much of the
	/// length is covered. Each iteration takes a Newton step on the arc length, or halves the
	/// bracket around the answer when the step would leave it.
	/// </summary>
	public float Reparameterize(float time, int iterations)
	{
		float t = Mathf.Clamp01(time);
		float target = t * arcLength;
		float low = 0f;
		float high = 1f;
		for(int i = 0; i < iterations; i++)
		{
			float error = ArcLength(t) - target;
			if(error == 0f)
				break;
			if(error > 0f)
				high = t;
			else low = t;

			float speed = Derivative(t).magnitude;
			// A zero speed gives no step, so the bracket is halved.
			float next = speed > 0f ? t - error / speed : -1f;
			if(next < low || next > high)
				next = (low + high) * 0.5f;
			t = next;
		}
		return t;
	}

	/// <summary>
	/// Nearest point to v: the best of a coarse sampling, then each iteration tries half the
	/// previous step on either side.
	/// </summary>
	public Vector3 ClosestPointOnCurve(Vector3 v, int iterations, out float time)
	{
		float best = 0f;
		float bestDistance = Mathf.Infinity;
		for(int k = 0; k <= closestSamples; k++)
		{
			float t = (float)k / closestSamples;
			float d = (Evaluate(t) - v).sqrMagnitude;
			if(d < bestDistance)
			{
				best = t;
				bestDistance = d;
			}
		}

		float step = 1f / closestSamples;
		for(int i = 0; i < iterations; i++)
		{
			step *= 0.5f;
			float centre = best;
			for(int side = -1; side <= 1; side += 2)
			{
				float t = Mathf.Clamp01(centre + side * step);
				float d = (Evaluate(t) - v).sqrMagnitude;
				if(d < bestDistance)
				{
					best = t;
					bestDistance = d;
				}
			}
		}

		time = best;
		return Evaluate(best);
	}

	/// <summary>
	/// Box around the curve sampled at iterations equal steps, both ends included.
	/// </summary>
	public Bounds Boundingbox(int iterations)
	{
		Bounds box = new Bounds(origin, Vector3.zero);
		for(int i = 1; i < iterations; i++)
		{
			box.Encapsulate(Evaluate((float)i / iterations));
		}
		box.Encapsulate(destination);
		return box;
	}

	public Curve Flipped()
	{
		return new Bezier(destination, controlPoint2, controlPoint1, origin);
	}
}
