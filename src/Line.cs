using UnityEngine;

/// <summary>
/// Straight segment from start (parameter 0) to end (parameter 1). The parameter is already
/// proportional to arc length.
/// </summary>
public class Line : Curve
{
	Vector3 start;
	Vector3 end;

	public Line(Vector3 start, Vector3 end)
	{
		this.start = start;
		this.end = end;
	}

	public float length
	{
		get { return (end - start).magnitude; }
	}

	public Vector3 Evaluate(float time)
	{
		return start + (end - start) * time;
	}

	public Vector3 Derivative(float time)
	{
		return end - start;
	}

	public float Reparameterize(float time, int iterations)
	{
		return Mathf.Clamp01(time);
	}

	/// <summary>
	/// The projection of v on the segment, clamped to its ends. A zero-length line gives its start.
	/// </summary>
	public Vector3 ClosestPointOnCurve(Vector3 v, int iterations, out float time)
	{
		Vector3 d = end - start;
		time = d.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(v - start, d) / d.sqrMagnitude) : 0f;
		return Evaluate(time);
	}

	public Bounds Boundingbox(int iterations)
	{
		Bounds box = new Bounds(start, Vector3.zero);
		box.Encapsulate(end);
		return box;
	}

	public Curve Flipped()
	{
		return new Line(end, start);
	}
}
