/*
 * Puts two road nodes in a fixed low/high order so Equate matches a pair whichever way round it
 * was built.
 */
using UnityEngine;

public class Connection
{
	public RoadNode low;
	public RoadNode high;
	public Connection(RoadNode a, RoadNode b)
	{
		RoadMesh mesha = RoadMesh.GetRoadMeshForNode(a);
		RoadMesh meshb = RoadMesh.GetRoadMeshForNode(b);
		float pla = mesha.profile.Length;
		float plb = meshb.profile.Length;
		// A shorter mesh profile goes low; equal lengths fall back to the mesh instance IDs.
		if (pla != plb)
		{
			low = (pla < plb ? a : b);
			high = (pla < plb ? b : a);
		}
		else
		{
			low = (mesha.GetInstanceID() < meshb.GetInstanceID() ? a : b);
			high = (mesha.GetInstanceID() < meshb.GetInstanceID() ? b : a);
		}
	}
	public bool Equate(Connection c)
	{
		return (low == c.low && high == c.high);
	}
}
