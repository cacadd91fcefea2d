/*
 * Makes a camera trail a rigidbody target. It moves toward a spot behind the target's horizontal
 * velocity and aims at a point led by that velocity.
 */
using UnityEngine;


public class SmoothFollow : MonoBehaviour {
	public Transform target;
	public float baseDistance = 4.5f;
	public float baseHeight = 1.5f;
	public float damping = 2.0f;
	public float forwardOffset = 5.0f;

	private float lookatDamping = 2.0f;
	private Vector3 prevOffset = Vector3.zero;

	void Awake () {
		transform.position = target.position - target.forward * baseDistance + Vector3.up * baseHeight;
		
	}

	Vector3 DesiredPosition () {
		Vector3 velocity = target.rigidbody.velocity;

		velocity.y = 0;

		// Below 3 units per second of horizontal speed the camera holds its position rather than
		// chasing a noisy direction.
		if (velocity.magnitude < 3) {
			return transform.position;
		}

		return target.position - velocity.normalized * baseDistance + Vector3.up * baseHeight;
	}

	Vector3 LookAtOffset () {
		Vector3 velocity = target.rigidbody.velocity;
		// When velocity strays over 35 degrees from the target's facing, the look offset decays to
		// zero at rate 5; otherwise it approaches velocity times 10 at rate 10.
		if (Vector3.Angle (velocity, target.forward) > 35) {
			velocity = Vector3.zero;
			lookatDamping = 5.0f;
		} else {
			lookatDamping = 10.0f;
		}

		prevOffset = Vector3.Lerp (prevOffset, velocity * 10, Time.deltaTime * lookatDamping);
		return prevOffset;
	}

	void LateUpdate () {
		transform.position = Vector3.Lerp (transform.position, DesiredPosition (), Time.deltaTime * damping);
		transform.LookAt (target.position + LookAtOffset ());
	}
}
