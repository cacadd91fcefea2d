using UnityEngine;

/**
 *	This camera smoothes out rotation around the y-axis and height.
 *	Horizontal Distance to the target is always fixed.
 *
 *  The original script SmoothFollow2 was released as part of the Character Controllers tutorial,
 *  but was changed to allow freelooking something needed when looking behind yourself.
 */
public class SmoothFollowMixed : MonoBehaviour {

	// The target we are following
	public Transform target;
	// The distance in the x-z plane to the target
	public float distance = 5.0f;
	// the height we want the camera to be above the target
	public float height = 2.0f;

	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	public float lookAtDamping = 5.0f;
	public Vector3 lookOffset = Vector3.up;

	public float sideOffset = 0f;

	private Vector3 prevOffset;
	private Vector3 prevVelocity;

	private Transform trans;

	// Use this for initialization
	void Start()
	{
		// Starts the smoothed look offset at its configured value so the first frame does not
		// swing.
		prevOffset = lookOffset;
		trans = transform;
		target = GameObject.FindGameObjectWithTag("Player").transform;
	}

	private Vector3 LookAtOffset(Vector3 velo)
	{
		float damping;
		// Looking away from the car's heading (over 35 degrees) halves the damping, so turns to
		// look behind are slower.
		if(Vector3.Angle(velo, target.forward) > 35f)
		{
			damping = lookAtDamping;
		}
		else
		{
			damping = lookAtDamping*2f;
		}

		// lookOffset.z pushes the look point along travel direction, y lifts it; x is unused here.
		prevOffset = Vector3.Lerp(prevOffset, velo.normalized * lookOffset.z + Vector3.up * lookOffset.y, Time.deltaTime * damping);
		return prevOffset;
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if(!target) return;
		Vector3 velo = target.rigidbody.velocity;
		
		// Below 0.5 m/s the last usable velocity is kept so the camera does not spin while
		// standing still.
		if(velo.magnitude < .5)
		{
			velo = prevVelocity;
		}
		
		float velocityYAngle = 0;
		// LookRotation of a zero vector is undefined, so heading defaults to 0 until the car has
		// moved.
		if(velo.magnitude > 0)
		{
			velocityYAngle = Quaternion.LookRotation(velo).eulerAngles.y;
		}
		
		// Calculate the current rotation angles
		float wantedRotationAngle = Mathf.LerpAngle (trans.eulerAngles.y, velocityYAngle, rotationDamping * Time.deltaTime);

		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, wantedRotationAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		trans.position = target.position;
		trans.position -= currentRotation * Vector3.forward * distance;
		trans.position += Vector3.up * height;

		RaycastHit hit;
		// Pulls the camera in to the first surface between car and camera so walls do not block
		// the view.
		if( Physics.Linecast( target.position, trans.position, out hit, Utils.GetLayer("surface") | Utils.GetLayer("cameraCollider")))
		{
			trans.position = hit.point;
		}

		// Always look at the target
		trans.LookAt (target.position + LookAtOffset(velo));
		prevVelocity = velo;
	}
}
