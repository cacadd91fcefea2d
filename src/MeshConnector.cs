/*
 * Generates straight road meshes between pairs of road nodes. It collects the outside connections
 * of every RoadMesh in the scene, merges out duplicates, and builds each connection as child
 * objects named with meshObjectName. Clean deletes those children and their meshes, so a rebuild
 * starts from nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MeshConnector : MonoBehaviour
{
	const string meshObjectName = "Connection Mesh";
	
	public void Clean(){
		// Matching children are gathered first and destroyed afterwards, so the transform's
		// children are not changed while it is being iterated.
		ArrayList oldMeshObj = new ArrayList();
		foreach(Transform child in transform){
			if(child.name == meshObjectName){
				oldMeshObj.Add(child);
			}
		}
		foreach(Transform child in oldMeshObj){
			MeshFilter mf = (MeshFilter)(child.GetComponent(typeof(MeshFilter)));
			if(mf != null){
				// The shared mesh is destroyed along with the object, so generated meshes are not
				// left behind.
				DestroyImmediate(mf.sharedMesh);
			}
			DestroyImmediate(child.gameObject);
		}
	}
	
	/// <summary>
	/// Adds one vertex per profile entry. u comes from the profile's z and v is texc. Returns the
	/// index of the strip's first vertex.
	/// </summary>
	public int AddVertexStrip(List<Vector3> vertices, List<Vector2> texCoords, RoadMesh rm, Vector3 pos, Vector3 dir, float texc){
		int index = vertices.Count;
		Vector3 norm = Vector3.up;
		for (int i = 0; i < rm.profile.Length; i++) {
			Vector3 loc = rm.GetProfileCoordinate(i, pos, dir, norm);
			vertices.Add(loc);
			texCoords.Add(new Vector2(rm.profile[i].z, texc));
		}
		return index;
	}
	
	void Connect(Connection c){
		
		RoadMesh templ = RoadMesh.GetRoadMeshForNode(c.low);
		
		List<Vector3> Vertices = new List<Vector3>();
		List<Vector2> TexCoords = new List<Vector2>();
		
		Vector3 lowLoc = (Vector3)c.low.DataOf(c.high)["ConnectionPoint"];
		Vector3 highLoc = (Vector3)c.high.DataOf(c.low)["ConnectionPoint"];
		
		// dir is the horizontal direction perpendicular to the low-to-high segment.
		Vector3 dir = -Vector3.Cross(Vector3.up, (lowLoc - highLoc).normalized).normalized;
		
		int start = AddVertexStrip(Vertices, TexCoords, templ, lowLoc, dir * templ.meshWidth, 0f);
		// The far end's v is the segment length in texture units. For example, 10 m at 0.2 per
		// meter gives 2.
		int pend = AddVertexStrip(Vertices, TexCoords, templ, highLoc, dir * templ.meshWidth, (lowLoc - highLoc).magnitude * templ.texturePerMeter);
		
		List<TriangleSet> oldTris = new List<TriangleSet>();
		
		TriangleSet PlainTris = new TriangleSet();
		
		// pend - start equals the profile length, so i walks each gap between neighbouring profile
		// vertices. A gap without a quad closes the current triangle set and starts a new one. Set
		// number i then picks defaultMaterials[i] and defaultTags[i].
		for (int i = 0; i < pend - start - 1; i++) {
			
			if(templ.HasQuad(i)){
				PlainTris.AddTriangle(start + i + 1, start + i, pend + i);
				PlainTris.AddTriangle(pend + i + 1, start + i + 1, pend + i);
			} else{
				oldTris.Add(PlainTris);
				PlainTris = new TriangleSet();
			}
		}
		
		oldTris.Add(PlainTris);
		
		for (int i = 0; i < oldTris.Count; i++) {
			templ.CreateMeshObject(Vertices, TexCoords, oldTris[i], templ.defaultMaterials[i], templ.defaultTags[i], meshObjectName, transform);
		}
	}
	
	/// <summary>
	/// Appends to listA in place. Each item of listB is compared against all of listA with Equate.
	/// </summary>
	static List<Connection> MergeWithoutDuplicates(List<Connection> listA, List<Connection> listB){
		foreach (Connection cB in listB) {
			bool dupe = false;
			foreach (Connection cA in listA) {
				if(cA.Equate(cB)){
					dupe = true;
					break;
				}
			}
			if(!dupe){
				listA.Add(cB);
			}
		}
		return listA;
	}
	
	public void GenerateMeshes(){
		List<Connection> allCons = new List<Connection>();
		
		foreach (RoadMesh i in FindObjectsOfType(typeof(RoadMesh))) {
			allCons = MergeWithoutDuplicates(allCons, i.AllOutsideConnections());
		}
		
		foreach (Connection i in allCons) {
			Connect(i);
		}
	}
}
