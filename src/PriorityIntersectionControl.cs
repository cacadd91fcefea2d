/*
 * Gives an occupancy-driven intersection a main road. Connections running between the two priority
 * points always win HasPriority, and stop markings are drawn at every other approach. If either
 * point is unassigned or destroyed, the straightest pair of approach points is chosen before the
 * markings are drawn.
 */
using UnityEngine;

public class PriorityIntersectionControl : EqualIntersection {
    public GameObject stopMarkingPrefab;
    public NavigationPoint priorityA;
    public NavigationPoint priorityB;

    /// <summary>
    /// Both ends must be priority points, so a turn from the main road onto a side road gets no
    /// main priority.
    /// </summary>
    protected override bool HasMainPriority(TrafficLightConnection tlc) {
        NavigationPoint source = tlc.connection.source;
        NavigationPoint destination = tlc.connection.destination;

        return (source == priorityA || source == priorityB) && (destination == priorityA || destination == priorityB);
    }

    /// <summary>
    /// The dot compares the inbound direction i→centre with the outbound centre→j: it is 1 for
    /// points straight across and near -1 for points on the same side. Strict &gt; keeps the first
    /// pair on ties, and with fewer than two points nothing is assigned.
    /// </summary>
    protected void GeneratePriorities() {
        // Starts at the lowest possible dot.
        float bestDot = -1.0f;

        Vector3 pos = intersection.transform.position;
        for(int i = 0; i < affectedNavigationPoints.Length; i++) {
            Vector3 pos1 = affectedNavigationPoints[i].transform.position;

            for(int j = i+1; j < affectedNavigationPoints.Length; j++) {
                Vector3 pos2 = affectedNavigationPoints[j].transform.position;
            
                float dot = Vector3.Dot((pos-pos1).normalized, (pos2-pos).normalized);
                if(dot > bestDot) {
                    priorityA = affectedNavigationPoints[i];
                    priorityB = affectedNavigationPoints[j];
                    bestDot = dot;
                }
            }
        }
    }

    protected override void DrawMarkings() {
        // Unity's bool check also catches destroyed points, which a plain null test would pass.
        if(priorityA == null || priorityB == null || !priorityA || !priorityB) {
            GeneratePriorities();
        }
    
        foreach(NavigationPoint other in affectedNavigationPoints) {
            if(other != priorityA && other != priorityB) {
                Vector3 pos = other.transform.position;
                Vector3 direction = (intersection.transform.position - pos).normalized;
                // Cross(direction, up) is the left of the approach, so across points to its right.
                Vector3 across = -Vector3.Cross(direction, Vector3.up);
                
                LinePlacement.MakeLine(transform, stopMarkingPrefab, "Traffic Light (Stop Markings)", pos, across, -direction, 4f);
            }
        }
    }
}
