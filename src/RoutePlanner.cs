/*
 * Plans AI routes across navigation connections and moves objects along them. RoutePlanner extends
 * a starting connection by a fixed number of steps; each step picks, by interest or by
 * straightness, among neighbours that begin where the previous connection ends and lead to
 * unblocked points. Route stores each connection with its cumulative start distance, so a progress
 * fraction times length locates the current connection. Travel uses that lookup on each frame to
 * move a transform, slows it through bends and returns the advanced progress.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

class ConnectionInfo
{
	public NavigationConnection conn;
	public float startTime;

	public ConnectionInfo(float start, NavigationConnection c)
	{
		startTime = start;
		conn = c;
	}
}

public class Route
{
	public float length;
	List<ConnectionInfo> connections;

	public Route()
	{
		length = 0;
		connections = new List<ConnectionInfo>();
	}

	public NavigationConnection this[int index]
	{
		get {return connections[index].conn;}
	}

	public NavigationConnection first
	{
		get {return connections[0].conn;}
	}

	public NavigationConnection last
	{
		get {return connections[connections.Count - 1].conn;}
	}

	public void Add(NavigationConnection conn)
	{
		// startTime is the route distance where this connection begins: adding lengths 10 and 20
		// gives start times 0 and 10 and a length of 30.
		connections.Add(new ConnectionInfo(length, conn));
		length += conn.length;
	}

	ConnectionInfo FindConnection(float dist)
	{
		// Returns the connection whose range from its startTime up to the next startTime holds
		// dist; a dist past the last boundary, or below 0, falls to the last connection.
		for(int i=0; i < connections.Count - 1; i++)
		{
			if(connections[i].startTime <= dist && connections[i+1].startTime > dist)
				return connections[i];
		}
		return connections[connections.Count - 1];
	}

	/// <summary>
	/// Returns the index of the connection holding progress*length, plus offset, and sets distance
	/// to what remains of that current connection. On the last connection, offset 0 returns it and
	/// any other offset throws.
	/// </summary>
	int FindConnectionWithOffset(float progress, out float distance, int offset)
	{
		distance = 0f;
		float dist = progress*length;
		for(int i=0; i < connections.Count - 1; i++)
		{
			if(connections[i].startTime <= dist && connections[i+1].startTime > dist)
			{
				distance = connections[i+1].startTime - dist;
				return i + offset;
			}
		}
		if(offset == 0)
		{
			distance = length - dist; // Last connection
			return connections.Count - 1;
		}
		throw new Exception(progress.ToString("F2") + " progress not found: " + connections.Count);
	}

	public NavigationConnection CurrentConnection(float progress, out float distance)
	{
		return connections[FindConnectionWithOffset(progress, out distance, 0)].conn;

	}

	public NavigationConnection NextConnection(float progress, out float distance)
	{
		int idx = FindConnectionWithOffset(progress, out distance, 1);
		if(idx >= 0 && idx < connections.Count)
			return connections[idx].conn;
		return null;
	}

	public NavigationConnection NextOfNextConnection(float progress, out float distance)
	{
		int idx = FindConnectionWithOffset(progress, out distance, 2);
		if(idx >= 0 && idx < connections.Count)
			return connections[idx].conn;
		return null;
	}

	public bool WillPass(float progress, NavigationConnection pass)
	{
		float distance;
		int idx = FindConnectionWithOffset(progress, out distance, 0);
		// Checks the current connection and up to three after it.
		for(int i=idx; i < Mathf.Min(connections.Count, idx + 4); i++)
		{
			if(connections[i].conn == pass)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns a speed factor for Bezier curves whose end tangents diverge. t falls from 1 toward
	/// dot squared as the control arms grow relative to the path through control, and the factor
	/// equals t mid-curve but 1 at both ends. Example: dot 0.5 with arms as long as that path gives
	/// 0.25 at inner 0.5.
	/// </summary>
	float CurveModifier(Curve curve, Vector3 control, float inner)
	{
		if(curve is Bezier)
		{
			Bezier bc = (Bezier)curve;
			Vector3 dir1 = bc.controlPoint1 - bc.origin;
			Vector3 dir2 = bc.destination - bc.controlPoint2;
			float dot = Mathf.Clamp(Vector3.Dot(dir1.normalized, dir2.normalized), 0.1f, 1f);
			float realLen = (control - bc.origin).magnitude + (control - bc.destination).magnitude;
			float curveBendLen = dir1.magnitude + dir2.magnitude;
			float t = Mathf.Lerp(1f, dot*dot, Mathf.Clamp01(curveBendLen/realLen));
			inner = Mathf.Abs(inner*2 - 1); // inner: 0 -> 1 -> 0
			return Mathf.Lerp(t, 1f, inner);
		}
		return 1f;
	}

	NavigationConnection CurrentNav(out float innerDist, float progress, float speed)
	{
		// Looks ahead by one frame's travel, clamped to the route, and returns the connection
		// there with innerDist as the 0..1 fraction along it.
		float travelDist = speed*Time.deltaTime;
		float startDist = progress*length;
		float travelPos = Mathf.Clamp(startDist + travelDist, 0f, length);
		ConnectionInfo ci = FindConnection(travelPos);
		innerDist = Mathf.Clamp((travelPos - ci.startTime)/ci.conn.length, 0f, 1f);
		return ci.conn;
	}

	public float Travel(Transform t, float progress, float speed, float yOffset, float xzOffset, bool precise)
	{
		float inner;
		float speedMps = speed * Constants.kmphToMps;
		var conn = CurrentNav(out inner, progress, speedMps);
		var curve = conn.curve;
		float mod = CurveModifier(curve, conn.source.sourceNode.transform.position, inner);
		// When slowed, the lookup is redone with the reduced speed, so the position and the
		// progress step match.
		if(mod < 1f)
		{
			speedMps *= mod;
			curve = CurrentNav(out inner, progress, speedMps).curve;
		}
		float newInner = inner;
		if(precise)
			newInner = curve.Reparameterize(newInner, 10);
		Vector3 diff = curve.Derivative(newInner).normalized;
		t.forward = diff;
		Vector3 offset = Vector3.Cross(Vector3.up, diff) * xzOffset;
		t.position = curve.Evaluate(newInner) + offset + Vector3.up * yOffset;
		// Progress is a fraction of the whole route: 10 m/s over 0.02 s on a 200 m route adds
		// 0.001.
		progress += (speedMps * Time.deltaTime / length);

		return progress;
	}

	public void DrawGizmos()
	{
		foreach(var conn in connections)
			conn.conn.DrawGizmos();
	}
}

public class RoutePlanner : MonoBehaviour 
{
	public static List<NavigationConnection> FindAvailableConnections(NavigationConnection from, List<NavigationPoint> exceptionSet)
	{
		List<NavigationConnection> res = new List<NavigationConnection>();
		foreach (var conn in from.destination.neighbours) {
			if (!exceptionSet.Contains(conn.destination) && Utils.ApproximatelyEqual(from.endLocation, conn.startLocation) && !conn.destination.blocked)
				res.Add(conn);
		}
		return res;
	}

	/// <summary>
	/// random weights candidates by destination interest normalised to a sum of 1, so interests 1
	/// and 3 give odds 0.25 and 0.75.
	/// </summary>
	NavigationConnection Pick(List<NavigationConnection> ncl, PlanType plan)
	{
		NavigationConnection res = null;
		switch(plan)
		{
			case PlanType.random:
				float sum = 0f;
				List<float> odds = new List<float>(ncl.Count);
				for(int i=0; i < ncl.Count; i++)
				{
					odds.Add(ncl[i].destination.interest);
					sum += odds[i];
				}
				for(int i=0; i < odds.Count; i++)
				{
					odds[i] /= sum;
				}
				res = (NavigationConnection)Utils.PickRandom(ncl, odds);
				break;
			case PlanType.straightest:
				float bestDot = -10;
				var scope = ncl;
				// When leaving a non-entry point into a main entry, candidates are judged by the
				// connections that continue past the entry from their ends, and the winner maps
				// back to the candidate leading onto it.
				if(ncl.Count > 1 && !ncl[0].source.isMainEntry && ncl[0].destination.isMainEntry)
				{
					scope = new List<NavigationConnection>();
					foreach(var c1 in ncl)
					{
						foreach(var c2 in ncl[0].destination.neighbours)
						{
							if(Utils.ApproximatelyEqual(c1.endLocation, c2.startLocation))
								scope.Add(c2);
						}
					}
				}
				for(int i=0; i < scope.Count; i++)
				{
					var conn = scope[i];
					// Dot of end and start tangent directions; the highest value is the
					// straightest connection. bestDot starts at -10, below any possible dot, so
					// the first candidate always wins initially.
					float t = Vector3.Dot((conn.endLocation - conn.endControl).normalized, (conn.startControl - conn.startLocation).normalized);
					if(t > bestDot)
					{
						// The candidate that leads onto scope[i] (scope is ncl unless it was replaced above).
						res = scope == ncl ? ncl[i] : ncl.Find(c => Utils.ApproximatelyEqual(c.endLocation, conn.startLocation));
						bestDot = t;
					}
				}
				break;
		}
		return res;
	}

	Route GetRoute(NavigationConnection conn, int length, PlanType plan)
	{
		List<NavigationPoint> exceptionSet = new List<NavigationPoint>();
		List<NavigationConnection> candidates;
		Route route = new Route();
		route.Add(conn);
		// A request for 15 steps yields 16 connections including conn, and any dead end within
		// those steps throws.
		for(int i=0; i < length; i++)
		{
			candidates = FindAvailableConnections(conn, exceptionSet);
			if(candidates.Count == 0)
				throw new Exception("Error: cannot find path of length " + length + " for " + name);
			conn = Pick(candidates, plan);
			route.Add(conn);
		}
		return route;
	}

	public Route FindRoute(NavigationConnection first, int length, PlanType plan)
	{
		return GetRoute(first, length, plan);
	}
}
