/*
 * Marks an entry point of a road node, holding its outgoing connections plus the lane count and
 * spread used to place lanes. The three initializers differ in which lane count they copy, and
 * only Initialize moves a point that is not a main entry.
 */
using UnityEngine;

public class NavigationPoint : MonoBehaviour
{
	public NavigationConnection[] neighbours;
	public Vector3 bezierControlPoint;
	public RoadNode sourceNode;
	public int laneCount = 2;
	public float spread = 9f;
	public Color gizmoColor = Color.green;
	public bool blocked = false;
	public float interest = 0f;
	
	public Vector3 controlVector
	{
		get
		{
			// Points toward the node, at 0.75 of the distance for straight nodes and otherwise
			// scaled by the node's sharpness.
			return (sourceNode.transform.position - transform.position) * (sourceNode.type == RoadCurveType.straight ? 0.75f : sourceNode.sharpness);
		}
	}
	
	public bool isMainEntry
	{
		get
		{
			return sourceNode.laneCount == sourceNode.internalLaneCount || laneCount == sourceNode.internalLaneCount;
		}
	}
	
	void Awake () 
	{
		tag = "NavigationPoint";
	}
	
	private Transform _loc;
	public Transform location
	{
		get
		{
			if(_loc == null)
			{
				_loc = transform;
			}
			return _loc;
		}
	}
	
	public void Initialize(RoadNode source)
	{
		neighbours = new NavigationConnection[0];
		sourceNode = source;
		laneCount = source.laneCount;
		// Spread is twice the mesh width divided by the lane count; for example, a width of 9 with
		// 2 lanes gives 9.
		spread = 2f*RoadMesh.GetRoadMeshForNode(source).meshWidth / laneCount;
        if (!isMainEntry)
        {
            // Pushes a side entry away from the node by externalLaneLength along the node-to-point
            // direction.
            transform.position = transform.position - (sourceNode.transform.position - transform.position).normalized * source.externalLaneLength;
        }
	}
	
	public void InitializeInternal(RoadNode source)
	{
		neighbours = new NavigationConnection[0];
		sourceNode = source;
		laneCount = source.internalLaneCount;
		spread = 2f*RoadMesh.GetRoadMeshForNode(source).meshWidth / laneCount;
	}

    public void InitializeExternal(RoadNode source)
    {
        neighbours = new NavigationConnection[0];
        sourceNode = source;
        laneCount = source.laneCount;
        spread = 2f * RoadMesh.GetRoadMeshForNode(source).meshWidth / laneCount;
    }

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawIcon(location.position, "Pseudo Scale.tiff");
		Gizmos.color = gizmoColor;
		
		Gizmos.DrawSphere(location.position, 2.5f);
		foreach(NavigationConnection c in neighbours)
		{
			c.DrawGizmos();
		}
	}
}
