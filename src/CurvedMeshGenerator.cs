/*
 * Builds road mesh geometry for a single node into a target RoadMesh. A node with one or two
 * neighbours becomes one Bezier strip that runs from the first connection point, bends past the
 * node and ends at the second point. A dead end bends back to the node. A node with more
 * neighbours is a junction. Each neighbour gets an edge strip, the neighbours are sorted by angle,
 * and adjacent pairs are joined by half-curves. The inner points of those half-curves are chained
 * into one hull and triangulated. Both paths write the vertex index of each edge strip back into
 * the neighbour's Hashtable under "Index".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CurvedMeshGenerator : RoadMeshGenerator
{
	public CurvedMeshGenerator(RoadMesh tgt){
		target = tgt;
	}
	
	RoadMesh target;
	
	/// <summary>
	/// Always returns null.
	/// </summary>
	public Bezier[] debugData{ get{ return null; } }
	
	void Curve(RoadNode node){
		
		// With a single neighbour, the curve runs from that neighbour's connection point back to
		// the node itself.
		bool deadEnd = node.neighbourData.Count == 1;
		
		Vector3 thisLoc = node.transform.position;
		Vector3 neighLoc = (Vector3)node.neighbourData[0]["ConnectionPoint"];
		float texStart = 0f;
		// "AltCoord" is read after "TexCoord", so it wins when both are present.
		if(node.neighbourData[0].Contains("TexCoord"))
			texStart = (float)node.neighbourData[0]["TexCoord"];
		if(node.neighbourData[0].Contains("AltCoord"))
			texStart = (float)node.neighbourData[0]["AltCoord"];
		Vector3 otherLoc;
		float texEnd = 0f;
		if(!deadEnd){
			otherLoc = (Vector3)node.neighbourData[1]["ConnectionPoint"];
			if(node.neighbourData[1].Contains("TexCoord"))
				texEnd = (float)node.neighbourData[1]["TexCoord"];
			if(node.neighbourData[1].Contains("AltCoord"))
				texEnd = (float)node.neighbourData[1]["AltCoord"];
		}else{
			otherLoc = thisLoc;
			// The dead-end texture end is the start plus the length in texture units. For example,
			// a 4 m stretch at 0.5 per meter gives texStart + 2.
			texEnd = texStart + (neighLoc - thisLoc).magnitude * target.texturePerMeter;
		}
		
		float segmentSize = 1f/node.segments;
		float j = 0f;
		
		// The inner control points move from each end toward the node by the sharpness fraction.
		// At 0 the curve is straight; at 1 both control points sit on the node.
		Bezier curve = new Bezier(neighLoc, neighLoc + (thisLoc - neighLoc)*node.sharpness, otherLoc + (thisLoc - otherLoc)*node.sharpness, otherLoc);
		
		int prevIndex = target.AddVertexStrip(curve.Evaluate(0f), Vector3.Cross(Vector3.up, curve.Derivative(0f)).normalized, texStart, node.tiltIn);
		// Hashtable.Add throws if "Index" already exists, so a node's neighbour data can only be
		// meshed once.
		node.neighbourData[0].Add("Index", prevIndex);
		
		for(int i = 0; i < node.segments; i++){
			
			j += segmentSize;
			
			Vector3 location = curve.Evaluate(j);
			Vector3 direction = curve.Derivative(j);
			Vector3 normal = Vector3.Cross(Vector3.up, direction).normalized;
			
			// Texture coordinate and tilt are lerped by the fraction of segments done. With 4
			// segments, i = 1 uses 0.5.
			prevIndex = target.AddQuadStrip(prevIndex, location, normal, Mathf.Lerp(texStart, texEnd, (float)(i+1)/(float)node.segments), Mathf.Lerp(node.tiltIn, node.tiltOut, (float)(i+1)/(float)node.segments));
		}
		
		if(!deadEnd){
			node.neighbourData[1].Add("Index", prevIndex);
		}
	}
	
	/// <summary>
	/// Draws a half-curve from start to end that bends toward control. It links consecutive semi
	/// strips and appends each strip's inner point to inners, so the caller can build the junction
	/// hull.
	/// </summary>
	void SemiCurve(Vector3 control, Vector3 start, Vector3 end, List<Vector3> inners, int segments, float sharpness){
		
		float segmentSize = 1f/segments;
		float j = 0f;
		
		Bezier curve = new Bezier(start, start + (control - start)*sharpness, end + (control - end)*sharpness, end);
		
		float prevDistance = 0f;
		Vector3 prevPoint = curve.Evaluate(0f);
		Vector3 prevInner;
		int prevIndex = target.AddSemiStrip(prevPoint, Vector3.Cross(Vector3.up, curve.Derivative(0f)).normalized, out prevInner, prevDistance);
		inners.Add(prevInner);
		
		for(int i = 0; i < segments; i++){
			
			j += segmentSize;
			
			Vector3 location = curve.Evaluate(j);
			// The texture coordinate is the running arc length along the sampled points, scaled by
			// texturePerMeter.
			prevDistance += (location - prevPoint).magnitude * target.texturePerMeter;
			prevPoint = location;
			
			Vector3 direction = curve.Derivative(j);
			Vector3 normal = Vector3.Cross(Vector3.up, direction).normalized;
			
			Vector3 newInner;
			int newIndex = target.AddSemiStrip(prevPoint, normal, out newInner, prevDistance);
			inners.Add(newInner);
			
			target.ConnectSemi(prevIndex, newIndex);
			prevIndex = newIndex;
		}
	}
	
	/// <summary>
	/// Appends b to a when a's last point equals b's first point, or b's last point, in which case
	/// b is reversed first. The shared point is dropped from a so it is not duplicated. Returns
	/// false and leaves both lists alone when neither end matches.
	/// </summary>
	static bool TryAdd(List<Vector3> a, List<Vector3> b){
		Vector3 endA = a[a.Count - 1];
		Vector3 endB = b[b.Count - 1];
		Vector3 startB = b[0];
		
		if(endA == startB){
			a.RemoveAt(a.Count - 1);
			a.AddRange(b);
			return true;
		}
		if(endA == endB){
			a.RemoveAt(a.Count - 1);
			b.Reverse();
			a.AddRange(b);
			return true;
		}
		return false;
	}
	
	void Split(RoadNode node){
		
		Vector3 thisLoc = node.transform.position;
		foreach(Hashtable neighbour in node.neighbourData){
			Vector3 neighbourLoc = (Vector3)neighbour["ConnectionPoint"];
			float texCoord;
			if(!neighbour.Contains("AltCoord")){
				if(!neighbour.Contains("TexCoord")){
					// Every neighbour must carry "AltCoord" or "TexCoord"; otherwise the junction
					// cannot be built.
					throw new System.Exception("no texcoord in node: " + node.name + " to " + ((RoadNode)neighbour["Node"]).name);
				}
				texCoord = (float)neighbour["TexCoord"];
			}else{
				texCoord = (float)neighbour["AltCoord"];
			}
			// The edge strip sits at the connection point, faces along the direction from the node
			// to that point, and has zero tilt.
			neighbour.Add("Index", target.AddVertexStrip(neighbourLoc, Vector3.Cross(Vector3.up, neighbourLoc - thisLoc).normalized, texCoord, 0f));
		}
		
		List<List<Vector3>> sorters = new List<List<Vector3>>();
		
		List<Vector3> neighbours = node.GetDataList<Vector3>("ConnectionPoint");
		neighbours.Sort(new ConnectionOrdering(thisLoc));
		
		// The modulo pairs the last neighbour with the first. Three neighbours give the pairs
		// (0,1), (1,2) and (2,0).
		for (int i = 0; i < neighbours.Count; i++) {
			sorters.Add(new List<Vector3>());
			SemiCurve(thisLoc, neighbours[i], neighbours[(i+1)%neighbours.Count], sorters[sorters.Count - 1], node.segments, node.sharpness);
		}
		
		List<Vector3> hull = new List<Vector3>(sorters[0]);
		sorters.RemoveAt(0);
		
		int tryAdd = 0;
		// Each success restarts the scan at the front. The loop stops when every piece is joined
		// or when a full pass finds no piece that fits.
		while(sorters.Count > 0 && tryAdd < sorters.Count){
			if (TryAdd(hull, sorters[tryAdd])){
				sorters.RemoveAt(tryAdd);
				tryAdd = 0;
			}else{
				tryAdd++;
			}
		}
		// The final point of the chain is dropped and the order reversed before triangulation.
		hull.RemoveAt(hull.Count - 1);
		hull.Reverse();
		target.AddTriangulatedHull(hull);
	}
	
	/// <summary>
	/// Nodes with no neighbours produce no geometry.
	/// </summary>
	public void GenerateNodeMesh(RoadNode node){
		
		if (node.neighbourData.Count > 2){
			Split(node);
		}else if (node.neighbourData.Count > 0){
			Curve(node);
		}
	}
}
