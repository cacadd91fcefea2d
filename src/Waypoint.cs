/*
 * Links waypoints into a graph through next and an optional alternative branch, with a cached
 * travel direction. Renumber, Orient and ObtainAllNodes each walk depth-first from this waypoint,
 * following next before alternative and keeping a visited list so loops end. Gizmos draw the
 * links, green for next and blue for alternative.
 */
using UnityEngine;
using System.Collections;

public class Waypoint : MonoBehaviour {
	public int number;
	public Waypoint next;
	public Waypoint alternative;
	public bool taggedForCircle = false;
	public Texture curvePointer;
	public Vector3 tangent;

	public float size = 14.0f;
	public float dropSpeed = 1.0f;
	public float tightness = 1.0f;
	public bool rubberBanding = true;
	public bool isRespawn = true;

	private Vector3 _dir = Vector3.zero;
    private Transform _loc;
    public Transform location {
        get {
            if(_loc == null) { _loc = transform; }
            return _loc;
        }
    }

	public Vector3 direction {
		get {
			// Vector3.zero marks a direction not yet computed. When next sits on the same spot,
			// next's own direction is borrowed. Without next, forward is returned but not cached,
			// so a next set later still takes effect.
			if(_dir == Vector3.zero) {
				if(next != null) {
					_dir = (next.location.position - location.position).normalized;
					if(_dir == Vector3.zero) {
						_dir = next.direction;
					}
				} else {
					return Vector3.forward;
				}
			}
			return _dir;
		}
	}

	private void Renumber(int num, ArrayList stop) {
		// Because of the visited list, a waypoint reachable two ways keeps the number from the
		// first path that reaches it, and the whole next chain is numbered before the alternative
		// branch.
		if(stop.Contains(this)) { return; }
		stop.Add(this);

		number = num;
		name = "Waypoint " + number;
		if(next)
			next.Renumber(num+1, stop);
		if(alternative)
			alternative.Renumber(num+1, stop);
	}

	public void Renumber() {
		Renumber(0, new ArrayList());
	}

    private void Orient(ArrayList stop) {
		if(stop.Contains(this)) { return; }
		stop.Add(this);

        Vector3 newDirection = direction;
        newDirection.y = 0; // Keep the rotation only horizontal
        transform.rotation = Quaternion.LookRotation(newDirection);

        if(next) 
			next.Orient(stop);
        if(alternative) 
			alternative.Orient(stop);
    }

	public void Orient() {
		Orient(new ArrayList());
	}

	private void Obtain(ArrayList ar) {
		if(ar.Contains(this)) { return; }
		ar.Add(this);

		if(next) 
			next.Obtain(ar);
        if(alternative) 
			alternative.Obtain(ar);
	}

	public Waypoint[] ObtainAllNodes() {
		ArrayList ar = new ArrayList();
		Obtain(ar);
		// The typed ToArray gives a Waypoint array in depth-first visit order, starting with this
		// waypoint.
		return (Waypoint[])ar.ToArray(typeof(Waypoint));
	}

	private void OnTriggerEnter(Collider other) { }

	private void OnDrawGizmosSelected() {
		Gizmos.DrawIcon(location.position, "Pseudo Scale.tiff");
		if(next != null) {
			Gizmos.color = Color.green;
			Gizmos.DrawLine(location.position, next.location.position);
		} if(alternative != null) {
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(location.position, alternative.location.position);	
		}
	}
}
