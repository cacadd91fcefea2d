/*
 * Moves an object along a network of navigation curves: Start snaps it to the nearest connection
 * and records a signed sideways offset, and each Update places it on the curve for its progress,
 * shifted by that offset, then hands over to a following connection once progress passes 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class CyclistControl : MonoBehaviour {

    public float speed = 12;

    private NavigationConnection currentConnection = null;

    private float distance;
    private float progress;

    private Transform trans;

    void Start () {
		trans = transform;
		progress = 0;
		currentConnection = FindNearestConnection (out distance);
		GetComponentInChildren<Animation> ()["Cycle"].wrapMode = WrapMode.Loop;
	}

    private NavigationConnection FindNearestConnection(out float distance)
    {
        NavigationConnection availableConnection = null;
        Vector3 cyclistPos = transform.position;
        distance = Mathf.Infinity;
        float side = 0;
        List<NavigationPoint> navPoints = Utils.FindObjectsWithTypeAndTag<NavigationPoint>("NavigationPoint");
        foreach (NavigationPoint point in navPoints)
        {
            foreach (NavigationConnection conn in point.neighbours)
            {
                float t, d;
                Vector3 pos = conn.curve.ClosestPointOnCurve(cyclistPos, 10, out t);
                // Squared distances are compared so only the final winner needs a square root.
                d = (cyclistPos - pos).sqrMagnitude;
                if (d < distance)
                {
                    availableConnection = conn;
                    distance = d;
                    // Negative left of the travel direction, as Update lays the offset along the right vector.
                    side = Vector3.Dot(cyclistPos - pos, Vector3.Cross(Vector3.up, conn.curve.Derivative(t)));
                }
            }
        }
        // The offset is signed by side; if no connection exists it stays infinite and null is
        // returned, which leaves Update idle.
        distance = side < 0 ? -Mathf.Sqrt(distance) : Mathf.Sqrt(distance);
        return availableConnection;
    }

	// Update is called once per frame
	void Update () {
		if (currentConnection == null) {
			return;
		}

		float u = currentConnection.curve.Reparameterize (progress, 12);

		Vector3 forward = currentConnection.curve.Derivative(u);
		Vector3 right = Vector3.Cross(Vector3.up, forward).normalized;

		trans.forward = forward;
		trans.position = currentConnection.curve.Evaluate (u) + right * distance;

        // speed is in km/h, so 12 * 1000 / 3600 ≈ 3.33 units per second, divided by the curve
        // length to give the fraction of this connection covered this frame.
        progress += (speed * 1000 / 3600) * Time.deltaTime / currentConnection.curve.length;

        if (progress > 1)
        {
            // The overshoot carries over, e.g. 1.03 becomes 0.03.
            progress = progress % 1f;
            List<NavigationConnection> nextConnections = RoutePlanner.FindAvailableConnections(currentConnection, new List<NavigationPoint>());
            // Dot products of unit vectors are at least -1, so the first candidate always wins; an
            // empty list leaves res null and halts the cyclist.
            float bestDot = -2;
            NavigationConnection res = null;
            Vector3 cyclistDir = currentConnection.curve.Derivative(1f).normalized;
            foreach (NavigationConnection nextConnection in nextConnections)
            {

                Vector3 conDir = -nextConnection.curve.Derivative(1f).normalized;
                // Cross(cyclistDir, up) is the opposite of the right vector used for the offset,
                // so the candidate whose negated end tangent leans furthest that way is chosen.
                float dot = Vector3.Dot(Vector3.Cross(cyclistDir, Vector3.up), conDir);
                if (dot > bestDot)
                {
                    res = nextConnection;
                    bestDot = dot;
                }
            }
            currentConnection = res;
        }
    }

    void OnDrawGizmosSelected()
    {
        if (currentConnection != null)
        {
            currentConnection.DrawGizmos();
        }
    }
}
