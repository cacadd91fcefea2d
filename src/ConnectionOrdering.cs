/*
 * Sorts points by their clockwise angle around a control point, seen from above, so a junction's
 * connections can be walked in turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConnectionOrdering : IComparer<Vector3>
{
	Vector3 control;
	
	public ConnectionOrdering(Vector3 control){
		this.control = control;
	}
	
	public static float CalculateAngle(Vector3 vector){
		vector.y = 0f;
		Vector3 direction = vector.normalized;
		float angle = Vector3.Angle(direction, Vector3.forward);
		
		// Angles only run 0 to 180 on their own; a point with negative x is mapped to 360 minus
		// its angle. For example, (1,0,0) gives 90 and (-1,0,0) gives 270.
		if(Vector3.Dot(direction, Vector3.right) < 0){
			return 360 - angle;
		}
		
		return angle;
	}
	
	public int Compare(Vector3 lhs, Vector3 rhs){
		return CalculateAngle(lhs - control).CompareTo(CalculateAngle(rhs - control));
	}
}
