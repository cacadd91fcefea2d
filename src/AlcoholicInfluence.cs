/*
 * Simulates drunk driving while drunken is true by slowly drifting driving modifiers and the
 * camera field of view. Setting drunken starts StartAllEffects, which waits for the camera that
 * Start finds and then launches four self-restarting coroutines. The public getters return neutral
 * values whenever drunken is false. Reading canBrake or canSteer also starts a short blocking
 * coroutine, which stays latched until the matching Reset method clears its flag.
 */
using UnityEngine;
using System.Collections;

public class AlcoholicInfluence : MonoBehaviour {

	bool _drunken = false;
	public bool drunken
	{
		get { return _drunken; }
		set
		{
			_drunken = value;
			// Restarts every effect coroutine each time drunken is set true; setting it false stops
			// them and the motion blur.
			StopAllCoroutines();
			if(_drunken)
			{
				StartCoroutine(StartAllEffects());
			}
			else if(cam != null)
			{
				cam.GetComponent<MotionBlur>().enabled = false;
			}
		}
	}
	public Camera cam;
	float _straightness = 0f;
	public float straightness 
	{
		get { 
			if(!drunken)
				return 0;
			return _straightness; 
		}
	}
	float _steeringSpeed = 1f;
	public float steeringSpeed
	{
		get {
			if(!drunken)
				return 1;
			return _steeringSpeed;
		}
	}
	float _accelInfluence = 1f;
	public float acceleratorInfluence {
		get {
			if(!drunken)
				return 1;
			return _accelInfluence;
		}
	}
	bool braking = false;
	bool _canBrake = true;
	public bool canBrake {
		get {
			if(!drunken)
				return true;
			if(!braking)
				StartCoroutine("BlockBrakes");
			return _canBrake;
		}
	}
	IEnumerator BlockBrakes()
	{
		braking = true;
		_canBrake = false;
		yield return new WaitForSeconds(UnityEngine.Random.value * 0.5f);
		_canBrake = true;
	}
	public void ResetBrakeBlocking()
	{
		StopCoroutine("BlockBrakes");
		braking = false;
	}
	bool steering = false;
	bool _canSteer = true;
	public bool canSteer {
		get {
			if(!drunken)
				return true;
			if(!steering)
				StartCoroutine("BlockSteering");
			return _canSteer;
		}
	}
	IEnumerator BlockSteering()
	{
		steering = true;
		_canSteer = false;
		yield return new WaitForSeconds(UnityEngine.Random.value * 0.1f);
		_canSteer = true;
	}
	public void ResetSteerBlocking()
	{
		StopCoroutine("BlockSteering");
		steering = false;
	}

	void Start()
	{
		cam = GameObject.FindGameObjectWithTag("FirstPersonCamera").GetComponent<Camera>();
	}
		
	/// <summary>
	/// ChangeStraightness flips this sign on each run, so consecutive targets alternate sides, e.g.
	/// +0.1 then -0.05.
	/// </summary>
	float dir = -1f;
	IEnumerator StartAllEffects()
	{
		while(cam == null)
			yield return null;
		StartCoroutine("ChangeStraightness");
		StartCoroutine("ChangeSteeringSpeed");
		StartCoroutine("ChangeFOV");
		StartCoroutine("ChangeAccelInfluence");
		MotionBlur mb = cam.GetComponent<MotionBlur>();
		mb.enabled = true;
	}

	IEnumerator ChangeAccelInfluence()
	{
		Timer timer = new Timer(Random.Range(2f, 5f));
		float source = _accelInfluence;
		float target = Random.Range(0.5f, 1.3f);
		// Each frame, while the timer evaluates true, the value is lerped from its start by the
		// timer's progress; afterwards the coroutine restarts itself with a new random target and
		// duration.
		while(timer)
		{
			_accelInfluence = Mathf.Lerp(source, target, timer.progress);
			yield return null;
		}
		StartCoroutine("ChangeAccelInfluence");
	}

	IEnumerator ChangeFOV()
	{
		Timer timer = new Timer(UnityEngine.Random.Range(5f, 10f));
		float source = cam.fieldOfView;
		float dest = UnityEngine.Random.Range(50f, 70f);
		while(timer)
		{
			cam.fieldOfView = Mathf.Lerp(source, dest, timer.progress);
			yield return null;
		}
		StartCoroutine("ChangeFOV");
	}

	IEnumerator ChangeSteeringSpeed()
	{
		Timer timer = new Timer(3f);
		float source = _steeringSpeed;
		float dest = UnityEngine.Random.Range(0.2f, 1.8f);
		while(timer)
		{
			_steeringSpeed = Mathf.Lerp(source, dest, timer.progress);
			yield return null;
		}
		StartCoroutine("ChangeSteeringSpeed");
	}

	IEnumerator ChangeStraightness()
	{
		Timer timer = new Timer(UnityEngine.Random.Range(1.5f, 4.0f));
		dir *= -1f;
		float source = _straightness;
		float dest = UnityEngine.Random.Range(0f, 0.15f) * dir;
		while(timer)
		{
			_straightness = Mathf.Lerp(source, dest, timer.progress);
			yield return null;
		}
		StartCoroutine("ChangeStraightness");
	}
}
