using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Curves joined end to end into one. The whole runs 0..1 by distance: each segment gets the share
/// of the parameter that its length has of the total, and inside a segment its own parameter is
/// used (CurveSegment converts between the two).
/// </summary>
public class CompoundedCurve : Curve
{
	List<CurveSegment> segments = new List<CurveSegment>();
	float totalLength = 0f;

	/// <summary>
	/// Appends a segment; it should start where the previous one ends.
	/// </summary>
	public void Add(Curve segment)
	{
		segments.Add(new CurveSegment(segment, totalLength));
		totalLength += segment.length;
	}

	public float length
	{
		get { return totalLength; }
	}

	/// <summary>
	/// The segment holding the given distance along the whole. Zero-length segments are skipped,
	/// as they have no parameter range of their own; only when all are empty the first is used.
	/// </summary>
	CurveSegment SegmentAt(float distance)
	{
		CurveSegment found = null;
		foreach(CurveSegment s in segments)
		{
			if(s.curve.length <= 0f)
				continue;
			found = s;
			if(distance <= s.startTime + s.curve.length)
				break;
		}
		if(found == null)
			found = segments[0];
		return found;
	}

	float InnerTime(float time, out CurveSegment segment)
	{
		segment = SegmentAt(time * totalLength);
		if(segment.curve.length <= 0f)
			return 0f;
		return segment.InnerTime(time * totalLength);
	}

	public Vector3 Evaluate(float time)
	{
		CurveSegment segment;
		float inner = InnerTime(time, out segment);
		return segment.curve.Evaluate(inner);
	}

	/// <summary>
	/// The segment's derivative times d(inner)/d(outer), which is total length over segment length.
	/// </summary>
	public Vector3 Derivative(float time)
	{
		CurveSegment segment;
		float inner = InnerTime(time, out segment);
		if(segment.curve.length <= 0f)
			return segment.curve.Derivative(inner);
		return segment.curve.Derivative(inner) * (totalLength / segment.curve.length);
	}

	/// <summary>
	/// The distance picks the segment, that segment reparameterises its own part, and the result
	/// is mapped back to the whole.
	/// </summary>
	public float Reparameterize(float time, int iterations)
	{
		float distance = Mathf.Clamp01(time) * totalLength;
		CurveSegment segment = SegmentAt(distance);
		if(segment.curve.length <= 0f)
			return Mathf.Clamp01(time);
		float inner = segment.curve.Reparameterize(segment.InnerTime(distance), iterations);
		return segment.OuterTime(inner) / totalLength;
	}

	public Vector3 ClosestPointOnCurve(Vector3 v, int iterations, out float time)
	{
		Vector3 best = Vector3.zero;
		float bestDistance = Mathf.Infinity;
		time = 0f;
		foreach(CurveSegment s in segments)
		{
			float t;
			Vector3 p = s.curve.ClosestPointOnCurve(v, iterations, out t);
			float d = (p - v).sqrMagnitude;
			if(d < bestDistance)
			{
				best = p;
				bestDistance = d;
				time = totalLength > 0f ? s.OuterTime(t) / totalLength : 0f;
			}
		}
		return best;
	}

	public Bounds Boundingbox(int iterations)
	{
		Bounds box = segments[0].curve.Boundingbox(iterations);
		for(int i = 1; i < segments.Count; i++)
		{
			box.Encapsulate(segments[i].curve.Boundingbox(iterations));
		}
		return box;
	}

	public Curve Flipped()
	{
		CompoundedCurve flipped = new CompoundedCurve();
		for(int i = segments.Count - 1; i >= 0; i--)
		{
			flipped.Add(segments[i].curve.Flipped());
		}
		return flipped;
	}
}
