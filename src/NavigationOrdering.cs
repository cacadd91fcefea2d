using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Orders navigation points by their clockwise angle around the intersection centre, seen from
/// above and measured from +Z (as ConnectionOrdering does for plain positions). Reversed, the list
/// runs counter-clockwise: after an entry come its right turn, straight on, then left, and the
/// lanes of one approach run from left-most to right-most, which is the order TrafficControl counts
/// turns in.
/// </summary>
public class NavigationOrdering : IComparer<NavigationPoint>
{
	Vector3 centre;

	public NavigationOrdering(RoadNode intersection)
	{
		centre = intersection.transform.position;
	}

	public int Compare(NavigationPoint lhs, NavigationPoint rhs)
	{
		return ConnectionOrdering.CalculateAngle(lhs.transform.position - centre).CompareTo(ConnectionOrdering.CalculateAngle(rhs.transform.position - centre));
	}
}
