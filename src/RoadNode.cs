using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A node of the road network; its transform is the centre of the bend or junction and the tag of
/// its GameObject ("30", "50" or "80") is the speed zone. The neighbours must list this node too.
/// The road mesh of the node runs between its connection points, one on the way to each
/// neighbour; the straight road between two nodes joins their connection points.
/// </summary>
public class RoadNode : MonoBehaviour
{
	public List<RoadNode> neighbours = new List<RoadNode>();

	public RoadCurveType type = RoadCurveType.curved;
	// Fraction of the way from a connection point to the node centre where the Bezier control
	// point goes.
	public float sharpness = 0.5f;
	public int segments = 8;
	public float tiltIn = 0f;
	public float tiltOut = 0f;

	public int laneCount = 2;
	public int internalLaneCount = 2;
	public float internalLaneLength = 0f;
	public float externalLaneLength = 0f;

	List<Hashtable> _neighbourData;

	/// <summary>
	/// One table per neighbour, in the order of neighbours, with the keys "Node" (RoadNode),
	/// "ConnectionPoint" (Vector3, world space) and "TexCoord" (float); the second table of a node
	/// with two neighbours also has "AltCoord". Hashtables are not kept with the scene, so the list
	/// is built on first use.
	/// </summary>
	public List<Hashtable> neighbourData
	{
		get
		{
			if(_neighbourData == null)
				UpdateNeighbourData();
			return _neighbourData;
		}
	}

	/// <summary>
	/// Builds fresh tables from neighbours, dropping everything added to the old ones (the mesh
	/// generator adds "Index").
	/// </summary>
	public void UpdateNeighbourData()
	{
		_neighbourData = new List<Hashtable>();
		foreach(RoadNode n in neighbours)
		{
			Hashtable data = new Hashtable();
			data["Node"] = n;
			data["ConnectionPoint"] = ConnectionPointTowards(n);
			data["TexCoord"] = TexCoordTowards(n);
			_neighbourData.Add(data);
		}

		// Both ends of a bend get the texture coordinate of the straight road they meet, so the
		// second end is moved by whole repeats to lie one bend length past the first; otherwise
		// the texture could run backwards or stand still across the bend.
		if(_neighbourData.Count == 2)
		{
			Vector3 a = (Vector3)_neighbourData[0]["ConnectionPoint"];
			Vector3 b = (Vector3)_neighbourData[1]["ConnectionPoint"];
			Vector3 centre = transform.position;
			Bezier bend = new Bezier(a, a + (centre - a) * sharpness, b + (centre - b) * sharpness, b);
			float start = (float)_neighbourData[0]["TexCoord"];
			float end = (float)_neighbourData[1]["TexCoord"];
			float run = bend.length * RoadMesh.GetRoadMeshForNode(this).texturePerMeter;
			_neighbourData[1]["AltCoord"] = end + Mathf.Round(start + run - end);
		}
	}

	/// <summary>
	/// The point on the way to other at the full road width (twice meshWidth) from the centre, so
	/// that at a right-angled junction the corners of two roads do not overlap; at most half way,
	/// so the two nodes' points never cross.
	/// </summary>
	Vector3 ConnectionPointTowards(RoadNode other)
	{
		Vector3 way = other.transform.position - transform.position;
		float reach = Mathf.Min(2f * RoadMesh.GetRoadMeshForNode(this).meshWidth, way.magnitude / 2f);
		return transform.position + way.normalized * reach;
	}

	/// <summary>
	/// The texture coordinate the straight road to other has at this node's end, as MeshConnector
	/// lays it: 0 at the low end of the Connection, the road's length in texture repeats at the high
	/// end.
	/// </summary>
	float TexCoordTowards(RoadNode other)
	{
		Connection c = new Connection(this, other);
		if(c.low == this)
			return 0f;
		Vector3 lowLoc = c.low.ConnectionPointTowards(c.high);
		Vector3 highLoc = c.high.ConnectionPointTowards(c.low);
		return (lowLoc - highLoc).magnitude * RoadMesh.GetRoadMeshForNode(c.low).texturePerMeter;
	}

	/// <summary>
	/// The value under key from every neighbour table that has it, as a new list.
	/// </summary>
	public List<T> GetDataList<T>(string key)
	{
		List<T> list = new List<T>();
		foreach(Hashtable data in neighbourData)
		{
			if(data.Contains(key))
				list.Add((T)data[key]);
		}
		return list;
	}

	/// <summary>
	/// The table for the given neighbour, or null when it is not one.
	/// </summary>
	public Hashtable DataOf(RoadNode neighbour)
	{
		foreach(Hashtable data in neighbourData)
		{
			if((RoadNode)data["Node"] == neighbour)
				return data;
		}
		return null;
	}
}
