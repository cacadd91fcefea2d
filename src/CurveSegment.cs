/*
 * Converts times between a compounded curve's overall scale and one segment's local range, using
 * the segment's start time and length.
 */
using UnityEngine;

class CurveSegment
{
	public Curve curve;
	public float startTime;

	public CurveSegment(Curve c, float d)
	{
		curve = c;
		startTime = d;
	}

	public float InnerTime(float t)
	{
		return (t - startTime) / curve.length;
	}

	public float OuterTime(float t)
	{
		return startTime + t * curve.length;
	}
}
