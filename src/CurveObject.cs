/*
 * Keeps an ordered array of PointHandle points and builds a CompoundedCurve from them. The curve
 * is rebuilt lazily when the curve property is read while no curve exists or dirty is set.
 * UpdatePointers links each point to its neighbours, wrapping around when circular is set, and
 * each handle's geometry is derived from those links. OnAddNode and Reverse change the array and
 * set dirty, and OnDrawGizmos samples the curve to draw it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CurveObject : MonoBehaviour 
{
	[HideInInspector]
	public CompoundedCurve privateCurve;
	[HideInInspector]
	public bool dirty = false;
	[HideInInspector]
	public PointHandle selected;

	public bool circular = true;
	[HideInInspector]
    public PointHandle[] privatePoints;

	/// <summary>
	/// Number of sample points OnDrawGizmos takes along the curve; 100 samples give 99 straight
	/// segments.
	/// </summary>
	int gizmoSegments = 100;

	public Curve curve
		{ 
			get
			{
				// Pointers are refreshed before the rebuild because every segment's handle
				// positions depend on the neighbour links.
				if(privateCurve == null || dirty)
				{
					UpdatePointers();
					ConstructCurve();
				}
				
				return privateCurve;
			}
		}
	public PointHandle[] points
		{
			get
			{
				// A null array is replaced by an empty one, so callers can read Length without a
				// null check.
				if(privatePoints == null)
					privatePoints = new PointHandle[0];
				return privatePoints;
			}
		}

	public PointHandle first
	{
		get
		{
			if(points.Length > 0)
				return points[0];
			return null;
		}
	}

	public PointHandle last
	{
		get
		{
			if(points.Length > 0)
				return points[points.Length - 1];
			return null;
		}
	}

	void Awake() 
	{
		UpdatePointers();
	}

	void UpdatePointers()
	{
		for(int i = 0;i < points.Length;i++)
		{
			// Example with three circular points: i = 0 gives prv -1, wrapped to 2, and nxt 1; i =
			// 2 gives nxt 3 % 3 = 0. Without circular, the end points get null neighbours.
			int prv = i - 1;
			int nxt = i + 1;

			if(circular)
			{
				if(prv < 0)
					prv = points.Length - 1;

				nxt = nxt % points.Length;
			}

			if(prv >= 0)
				points[i].previous = points[prv];
			else points[i].previous = null;

			if(nxt < points.Length)
				points[i].next = points[nxt];
			else points[i].next = null;
				
		}
	}

	public void OnAddNode()
	{
		Vector3 pos;
		if(selected == null)
			pos = transform.position;
		else pos = selected.position;

		PointHandle ph = new PointHandle(pos + Vector3.up);

		System.Collections.Generic.List<PointHandle> newpoints = new System.Collections.Generic.List<PointHandle>(points);

		// The new handle is placed one unit above the selection, or above the object. It is
		// inserted before the selected point, or appended when nothing is selected or the
		// selection is not in the array.
		int idx = newpoints.IndexOf(selected);
		if(selected != null && idx >= 0)
			newpoints.Insert(idx, ph);
		else newpoints.Add(ph);

		privatePoints = newpoints.ToArray();

		// Linking before the rebuild lets the neighbour setters give the new point its default
		// distances and control fractions.
		UpdatePointers();

			dirty = true;
	}

	void ConstructCurve()
	{
		dirty = false;

        privateCurve = new CompoundedCurve();

		Bezier b;
		Line l;
		for(int i = 0;i < points.Length;i++)
		{
			// Each point adds a Bezier from its start point to its end point, then a Line to the
			// next point's start point. j wraps, so the last point joins the first, but that
			// closing line is skipped when the curve is not circular; three open points give B0 L0
			// B1 L1 B2.
			int j = (i + 1) % points.Length;
			b = new Bezier(points[i].startPoint, points[i].controlIn, 
                           points[i].controlOut, points[i].endPoint);
			l = new Line(points[i].endPoint, points[j].startPoint);

			privateCurve.Add(b);
			if(circular || i != (points.Length - 1))
			privateCurve.Add(l);
		}
	}

    /// <summary>
    /// Called to make sure the pointers are matching with the designed order of
    /// the points. This is sometimes not the case, eg. after resetting.
    /// </summary>
    public void Validate()
    {
        UpdatePointers();
    }

	public void OnClear()
	{
		privatePoints = new PointHandle[0];
	}

	public void Reverse()
	{
        foreach(PointHandle p in points)
        {
            p.Invert();
        }

		// Invert has already swapped each point's neighbours and handle values, so reversing the
		// array keeps the order consistent with them.
		System.Array.Reverse(privatePoints);

		dirty = true;
	}

	public void OnDrawGizmos()
	{
        for (int i = 0; i < gizmoSegments - 1; i++)
        {
            // t runs from 0 to 1 inclusive in 99 equal steps, and each step is drawn as a straight
            // line.
            float t1 = (float)i / (gizmoSegments - 1);
            float t2 = (float)(i+1) / (gizmoSegments - 1);

            Gizmos.DrawLine(curve.Evaluate(t1), curve.Evaluate(t2));
        }
	}
}

/// <summary>
/// A control point: an absolute position, distances to its start and end points along the neighbour
/// directions, and the control fractions ctrlIn and ctrlOut.
/// </summary>
[System.Serializable]
public class PointHandle
{
	public Vector3 position;
	public float distanceOfStartToCenter;
	public float distanceOfEndToCenter;

	public float ctrlIn, ctrlOut;

	PointHandle _previous;
	PointHandle _next;

	public PointHandle(Vector3 pos)
	{
		position = pos;
	}
	
	public Vector3 startPoint
	{
		get
		{
            // A zero distance counts as unset and falls back to 1, so a fresh handle still gets a
            // start point one unit toward its previous neighbour.
            float startDistance = distanceOfStartToCenter == 0f ? 1f : distanceOfStartToCenter;
			return position + startDistance * directionToPrevious;
		}
		set
		{
			distanceOfStartToCenter = (value - position).magnitude;
		}
	}
	
	public Vector3 endPoint
	{
		get
		{
            float endDistance = distanceOfEndToCenter == 0f ? 1f : distanceOfEndToCenter;
			return position + endDistance * directionToNext;
		}
		set
		{
			distanceOfEndToCenter = (value - position).magnitude;
		}
	}
	public Vector3 controlIn
	{
		get
		{

            float startDistance = distanceOfStartToCenter == 0f ? 1f : distanceOfStartToCenter;
            // controlIn lies between position and startPoint. With ctrlIn 0.5 it sits at half the
            // start distance, with 0.2 at 0.8 of it, and a value of 0 or NaN puts it on position.
            float controlFraction = 1f - (ctrlIn == 0f || float.IsNaN(ctrlIn) ? 1f : ctrlIn);
			return position + startDistance * controlFraction * directionToPrevious;
		}
		set
		{
			// Stores the distance from startPoint as a fraction of the start distance, which is
			// the inverse of the getter's 1 - ctrlIn.
			ctrlIn =  (value - startPoint).magnitude / (startPoint - position).magnitude;
		}
	}
	public Vector3 controlOut
	{
		get
		{
            float endDistance = distanceOfEndToCenter == 0f ? 1f : distanceOfEndToCenter;
            float controlFraction = 1f - (ctrlOut == 0f || float.IsNaN(ctrlOut) ? 1f : ctrlOut);
			return position + endDistance * controlFraction * directionToNext;
		}
		set
		{
			ctrlOut =  (value - endPoint).magnitude / (endPoint - position).magnitude;
		}
	}

	public Vector3 directionToPrevious
	{
		get
		{
			// Without a previous neighbour the direction mirrors the next one, and with neither
			// neighbour it defaults to -X; directionToNext does the same in reverse, defaulting to
			// +Y.
			if(_previous == null)
            {
                if (_next != null)
                    return -directionToNext;
				return -Vector3.right;
            }
			return (_previous.position - position).normalized;
		}
	}
	public Vector3 directionToNext
	{
		get
		{
            if (_next == null)
            {
                if (_previous != null)
                    return -directionToPrevious;
				return Vector3.up;
            }
			return (_next.position - position).normalized;
		}
	}

	public PointHandle previous
	{
		get { return _previous; }
		set 
        { 
            _previous = value;
            // Linking fills unset values with defaults: the start distance becomes 30% of the gap
            // to the neighbour (10 units give 3) and the control fraction becomes 0.5.
            if(_previous != null && distanceOfStartToCenter == 0) 
				distanceOfStartToCenter = (_previous.position - position).magnitude * 0.3f;
            if (ctrlIn == 0) ctrlIn = 0.5f;
        }
	}
	public PointHandle next
	{
		get { return _next; }
		set 
        { 
            _next = value;
            if(_next != null && distanceOfEndToCenter == 0) 
                distanceOfEndToCenter = (_next.position - position).magnitude * 0.3f;
            if (ctrlOut == 0) ctrlOut = 0.5f;
        }
	}

	public void Invert()
	{
		// Swaps start and end data and the neighbour links, so the handle stays the same when the
		// traversal direction flips.
		float d  = distanceOfStartToCenter;
		distanceOfStartToCenter = distanceOfEndToCenter;
		distanceOfEndToCenter = d;

		d = ctrlIn;
		ctrlIn = ctrlOut;
		ctrlOut = d;

		PointHandle p = _previous;
		_previous = _next;
		_next = p;
	}
}
