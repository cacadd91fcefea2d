/*
 * Describes a directed link from one lane of a navigation point to one lane of another. Each end
 * is placed sideways from its point according to its lane, and a curve between the ends is built
 * on first use. Equality and hashing use only the two points, so links between the same points on
 * different lanes count as equal.
 */
using UnityEngine;

[System.Serializable()]
public class NavigationConnection
{
	
	public NavigationPoint source;
	public NavigationPoint destination;
	public int sourceLane;
	public int destinationLane;
	
	public Vector3 startLocation;
	public Vector3 endLocation;
	
	public Vector3 startControl;
	public Vector3 endControl;
	public const int gizmoSegments = 10;
	
	public NavigationConnection(NavigationPoint from, NavigationPoint to, Vector3 controlVector1, Vector3 controlVector2, int laneFrom, int laneTo)
	{
		source = from;
		destination = to;
		sourceLane = laneFrom;
		destinationLane = laneTo;

		// Lanes are centred on the point: with 2 lanes, lane 0 gets +0.5 and lane 1 gets -0.5,
		// times spread, along the horizontal perpendicular to the control vector.
		float offsetFrom = (source.laneCount - 1) / 2f - sourceLane;
        startLocation = source.transform.position + Vector3.Cross(Vector3.up,
														controlVector1.normalized) * offsetFrom * source.spread;

		float offsetTo = (destination.laneCount - 1) / 2f - destinationLane;
        endLocation = destination.transform.position + Vector3.Cross(Vector3.up,
														controlVector2.normalized) * offsetTo * destination.spread;

		startControl = startLocation + controlVector1;
		endControl = endLocation + controlVector2;
	}
	
	private Curve _curve;
	public Curve curve
	{
		get
		{
			// Built once and cached, so later edits to the locations or controls do not reshape
			// it.
			if(_curve == null)
			{
				Vector3 n1 = (startControl - startLocation).normalized;
				Vector3 n2 = (endControl - endLocation).normalized;
				Vector3 diff = (endLocation - startLocation).normalized;
				float dot = Vector3.Dot(n1, n2);
				float dot2 = Vector3.Dot(n1, diff);
				
				// Uses a straight Line only when the two control directions are nearly opposite
				// (dot below -0.9999) and the start control lies almost along the chord (|dot2|
				// above 0.9999); otherwise it uses a cubic Bezier.
				if(Mathf.Max(-Mathf.Abs(dot2), dot) < -0.9999f)
				{
					_curve = new Line(startLocation, endLocation);
				}
				else
				{
					_curve = new Bezier(startLocation, startControl, endControl, endLocation);
				}
			}
			return _curve;
		}
	}
	
	public float length
	{
		get
		{
			return curve.length;
		}
	}
	
	public override bool Equals (System.Object o)
	{
		if(o is NavigationConnection == false)
		{
			return false;
		}
		
		NavigationConnection c = (NavigationConnection) o;
		
		if(c == null)
		{
			return false;
		}
		
		return source == c.source && destination == c.destination;
	}
	
	public override int GetHashCode ()
	{
		int sourceHash = source.GetHashCode() / 2;
		int destinationHash = destination.GetHashCode() / 2;
		
		return sourceHash - 1 + (destinationHash - 1);
	}
	
	public void DrawGizmos()
	{
		if(curve is Line)
		{
			Gizmos.color = Color.yellow;
		}
		else
		{
			Gizmos.color = Color.blue;
		}
		
		for(int i = 0; i < gizmoSegments - 1; i++)
		{
			float p0 = ((float) i)/(gizmoSegments - 1);
			float p1 = ((float) (i + 1))/(gizmoSegments - 1);
			
			Gizmos.DrawLine(curve.Evaluate(p0), curve.Evaluate(p1));
		}
		
		Gizmos.color = Color.green;
		Gizmos.DrawLine(startLocation, startControl);
		
		Gizmos.color = Color.red;
		Gizmos.DrawLine(endLocation, endControl);
	}
	
	public static bool operator ==(NavigationConnection a, NavigationConnection b)
	{
		// Casting to object avoids recursing into this operator; two nulls are equal, and null
		// never equals an instance.
		if(((object)a) == null)
		{
			return ((object)b) == null;
		}
		return a.Equals(b);
	}
	
	public static bool operator !=(NavigationConnection a, NavigationConnection b)
	{
		if(((object)a) == null)
		{
			return ((object)b) != null;
		}
		return !a.Equals(b);
	}
}
