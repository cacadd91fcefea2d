/*
 * Drives a player car on Unity physics. MotorEngineControl turns input into a motor speed and a
 * steering angle in each FixedUpdate and passes both to every child WheelControl. Each wheel
 * raycasts down, pushes suspension, damping and friction forces into the root Rigidbody, and
 * returns a feedback value that pulls the motor speed toward what the ground allows. WheelSettings
 * holds the tuning, which Initialize copies into each wheel through Setup; Start runs Initialize
 * before the first physics step. SoundEffectsPlayer mixes engine loops and plays crash, brake and
 * horn clips from the vehicle's speed and indicator state, while the two small components place a
 * shadow projector and build an off-axis projection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

#region Vehicle mode
/// <summary>
/// Update sets the indicator state and FixedUpdate sets speed and braking, and other components
/// read them back through the Vehicle properties.
/// </summary>
public class MotorEngineControl : MonoBehaviour, Vehicle
{
	/// <summary>
	/// When set, FixedUpdate ignores the axes, centres steering and sets motor input against the
	/// direction of travel, so a forward-rolling car gets -1 (brake) and a backward-rolling one
	/// gets +1.
	/// </summary>
	public bool disableControls;
	
	/// <summary>
	/// Each wheel gets its own copy in ApplyWheelSetup, so later edits here reach the wheels only
	/// after ApplyWheelSetup runs again.
	/// </summary>
	public WheelSettings wheels;
	
	/// turn movement on or off at your will
	public bool rearWheelDrive = true;
	
	/// <summary>
	/// Read in Initialize to mark wheels driven, and in every FixedUpdate to decide which wheels
	/// receive motorSpeed; Initialize only ever sets driven to true.
	/// </summary>
	public bool frontWheelDrive = false;
	
	/// <summary>
	/// A wheel is steered when its location matches an enabled flag, and both flags may be on at
	/// once.
	/// </summary>
	public bool frontWheelSteering = true;
	
	public bool rearWheelSteering = false;
	
	/// how the car steers
	public float minSteeringAngle = 6.0f;
	
	public float maxSteeringAngle = 15.0f;
	
	/// <summary>
	/// Steering angle lerps from maxSteeringAngle at rest to minSteeringAngle at this ground speed,
	/// and Lerp clamps beyond it; at 9.5 it is Lerp(15, 6, 0.5) = 10.5.
	/// </summary>
	public float highSpeed = 19.0f;
	
	public float motorDrag = 1.0f; /// slows down the car
	
	public float maxAcceleration = 40.0f; /// the car's max acceleration force
	
	public float maxMotorSpeed = 50.0f; /// the car's max speed
	
	/// <summary>
	/// FixedUpdate divides both torques by 30 and blends them by motorSpeed / maxMotorSpeed, so
	/// full throttle from rest gives 45 / 30 = 1.5.
	/// </summary>
	public float minTorque = 35.0f; /// the engine wattage when reaching max motor speed
	
	public float maxTorque = 45.0f; /// the car's torque

	/// <summary>
	/// Scaled by the alcohol component's steeringSpeed to set the per-step smoothing rate of the
	/// steering input.
	/// </summary>
	public float steeringDamp = 10.0f; /// how fast the car automatically steers to the middle
	
	/// a typical car's center of gravity is a little below the body
	public Vector3 centerOfGravity = new Vector3(0.0f, -0.78f, 0.0f);
	
	/// Direction state
	private float _currentSpeed = 0.0f;
	/// <summary>
	/// Indicator states toggled in Update; at most one of the two is true after any toggle.
	/// </summary>
	private bool _rightOn = false;
	private bool _leftOn = false;
	/// <summary>
	/// True only during physics steps that brake while moving forward.
	/// </summary>
	private bool _braking = false;

	public float currentSpeed
	{
		get { return _currentSpeed; }
	}
	
	public float currentBrakeDistance
	{
		get { return Constants.BrakeDistance(rigidbody.velocity.magnitude); }
	}
	
	public bool rightDirectionOn
	{
		get { return _rightOn; }
	}
	
	public bool leftDirectionOn
	{
		get { return _leftOn; }
	}
	
	public bool braking
	{
		get { return _braking; }
	}
	
	/// <summary>
	/// Reads the tag of whatever the first wheel's raycast last hit: "30", "50" and "80" give those
	/// limits, and any other tag, no hit, or no wheels yet gives 120.
	/// </summary>
	public float allowedSpeed
	{
		get
		{
			var allowedSpeed = 120f;
			if (wheelScripts == null || wheelScripts.Length == 0)
				return allowedSpeed;
				
			if (wheelScripts[0].currentHit != null)
			{
				var tag = wheelScripts[0].currentHit.tag;
				switch (tag)
				{
					case "30": allowedSpeed = 30f; break;
					case "50": allowedSpeed = 50f; break;
					case "80": allowedSpeed = 80f; break;
				}
			}
			
			return allowedSpeed;
		}
	}
	
	/// <summary>
	/// Returns the limit of the most recently started engine, or 50 before any engine has started.
	/// </summary>
	public static float speedLimit
	{
		get
		{
			if (instance != null)
				return instance.allowedSpeed;
			return 50f;
		}
	}
	
	public bool IsOnConnection(NavigationConnection nc)
	{
		return true;
	}

	/// currentspeed maintainer
	public static MotorEngineControl instance;
	
	/// <summary>
	/// Fetched in Initialize and used on every physics step for steering speed, blocking,
	/// accelerator influence and straightness, so the component has to sit on the same GameObject.
	/// </summary>
	private AlcoholicInfluence alcohol;
	
	/// <summary>
	/// Zero velocity counts as not reversing; the local of the same name in FixedUpdate runs the
	/// same test on the same velocity.
	/// </summary>
	public bool reversing
	{
		get { return Vector3.Dot(transform.forward, rigidbody.velocity) < 0; }
	}
	
	/// <summary>
	/// Caches horizontal speed once per rendered frame, so several FixedUpdate calls inside one
	/// frame share the value cached by the first.
	/// </summary>
	int _groundSpeedFrame = -1;
	float _currentGroundSpeed = 0f;
	public float currentGroundSpeed
	{
		get
		{
			if (_groundSpeedFrame != Time.frameCount)
			{
				_groundSpeedFrame = Time.frameCount;
				Vector3 vel = rigidbody.velocity;
				vel.y = 0f;
				_currentGroundSpeed = vel.magnitude;
			}
			
			return _currentGroundSpeed;
		}
	}

	public WheelControl[] wheelControl
	{
		get { return wheelScripts; }
	}
	
	/// timing the transitin from backwards to forward
	bool reverseAllow = true;
	
	/// input variables
	private float steeringInput;

	private float motorInput;
	
	/// engine variables
	private float motorSpeed;

	private float motorTorque;

	private float motorAccel;
	
	/// steering variables
	private float steeringAngle;

	/// wheel graphics
	private Transform[] wheelTransforms;
	private WheelControl[] wheelScripts;
	
	/// <summary>
	/// GetComponentsInChildren also finds a WheelControl on this GameObject itself. The order
	/// matters: wheels must be collected before ApplyWheelSetup, and wheelScripts stays null until
	/// this runs.
	/// </summary>
	public void Initialize()
	{	
		// Rigidbody.centerOfMass is in local space, so the default puts the mass 0.78 below the
		// body origin, which resists rolling.
		rigidbody.centerOfMass = centerOfGravity;

		var comps = GetComponentsInChildren(typeof(WheelControl));
		wheelScripts = new WheelControl[comps.Length];
		for (int i = 0; i < comps.Length; i++)
		{
			wheelScripts[i] = (WheelControl)comps[i];
		}
		
		foreach(var ws in wheelScripts) 
		{
			if(ws.wheelType == WheelLocation.front && frontWheelDrive)
				ws.driven = true;
				
			if(ws.wheelType == WheelLocation.rear && rearWheelDrive)
				ws.driven = true;
		}
		
		ApplyWheelSetup();
		alcohol = GetComponent<AlcoholicInfluence>();
	}
	
	public void ApplyWheelSetup()
	{
		foreach(WheelControl w in wheelScripts)
			w.Setup(wheels);
	}

	void Start()  
	{
		// The last engine to start becomes the one speedLimit reports.
		instance = this;
		Initialize();
	}
	
	/// <summary>
	/// The running flag keeps a second coroutine from starting while one is already waiting out its
	/// second.
	/// </summary>
	IEnumerator StartReverse()
	{
		running = true;
		yield return new WaitForSeconds(1);
		reverseAllow = true;
		running = false;
	}
	
	bool running = false;
	
	void Update()
	{
		// Pressing an indicator toggles it, clears the other one, and records the heading so that
		// a later turn can cancel it.
		if (Input.GetButtonDown("DirectionLeft"))
		{
			rotFwd = transform.forward;
			_leftOn = !_leftOn;
			_rightOn = false;
		}

		if (Input.GetButtonDown("DirectionRight"))
		{
			rotFwd = transform.forward;
			_rightOn = !_rightOn;
			_leftOn = false;
		}
		
		// Indicators cancel once the steering axis is released and the car has turned more than
		// about 25.8 degrees (a dot product of 0.9) from the heading recorded at the toggle.
		if (Input.GetAxis("Horizontal") == 0f && Vector3.Dot(rotFwd, transform.forward) < 0.9f)
		{
			_leftOn = false;
			_rightOn = false;
		}
	}
	
	Vector3 rotFwd = Vector3.zero;

	/// <summary>
	/// Order matters here: shape the input, then derive torque, acceleration and steering angle
	/// from the previous motorSpeed, then integrate, then let each wheel apply forces and feed grip
	/// back, then apply drag.
	/// </summary>
	void FixedUpdate()
	{
		// connect the torque to motor input
		Vector3 vel = rigidbody.velocity;
		var speed = vel.magnitude;
		
		/// input
		var reversing = Vector3.Dot(vel, transform.forward) < 0f;
	
		if (disableControls)
		{
			steeringInput = 0.0f;
			motorInput = 0.0f;
			if (speed > 0.0f)
				motorInput = reversing ? 1 : -1;
		}
		else
		{
			/// smoothen the effect of the controls
			var steeringDampApplied = steeringDamp * alcohol.steeringSpeed;
			// Exponential smoothing: with a damp of 10, a steeringSpeed of 1 and a 0.02 s step,
			// each step closes 20% of the gap to the axis.
			steeringInput = Mathf.Lerp(steeringInput, Input.GetAxis("Horizontal"), Time.deltaTime * steeringDampApplied);
			
			motorInput = Input.GetAxis("Vertical");
		}
		
		// A deflection past the 0.05 dead zone can be vetoed by the alcohol component, and a
		// centred stick clears that block.
		if (Mathf.Abs(steeringInput) > 0.05f)
		{
			if (!alcohol.canSteer)
				steeringInput = 0.0f;
		}
		else
		{
			alcohol.ResetSteerBlocking();
		}
		
		// you are trying to brake and you are not reversing
		if (motorInput < 0 && !this.reversing)
		{
			// Negative input while moving forward is a brake that the alcohol component may
			// cancel; every other case is scaled by acceleratorInfluence instead.
			if(!alcohol.canBrake)
				motorInput = 0.0f;
		}
		else
		{
			motorInput *= alcohol.acceleratorInfluence;
			alcohol.ResetBrakeBlocking();
		}
		
		
		/// magic numbers
		float motorControl = -0.7f;
		// While rolling backward the lower clamp shrinks with speed: at 2 it is -0.35, while below
		// 0.7 it passes the full -1 of the axis. A stopped car never counts as reversing, so speed
		// is never zero here.
		if (reversing)
			motorControl = motorControl / speed;
			
		// brake input, ease up on brake if we are not breaking anymore
		float motorOutput = Mathf.Clamp(motorInput, motorControl, 1);
		
		/// for tweaking car stability
		float steeringControl = Mathf.Clamp(steeringInput, -1, 1);
		
		// Straightness is added after the clamp, so steeringControl can leave the ±1 range.
		steeringControl += alcohol.straightness;

		// brake?
		_braking = false;
		if (motorOutput < 0)
		{	
			// YOU ARE BRAKING!
			if (!this.reversing)
			{
				_braking = true;
			
				reverseAllow = false;
				
				// Braking steers 1.3 times harder and doubles the output, so a clamped -0.7
				// becomes -1.4.
				steeringControl *= 1.3f;
				motorOutput *= 2.0f;
			}
			// you are reversing!
			else if (!reverseAllow)
			{
				// The first backward step starts the one-second timer, and until it ends all
				// velocity is zeroed, the vertical component included.
				if (!running)
					StartCoroutine(StartReverse());

				// wait before you really reverse
				motorOutput = 0;
				rigidbody.velocity = Vector3.zero;
			}
			else
			{ // REVERSING!... oooo i can't cope with more identations
				// Once reversing is allowed, steering is doubled and the output quadrupled, so
				// -0.35 becomes -1.4.
				steeringControl *= 2;
				motorOutput *= 4;
			}
		}

		//motor torque
		motorTorque = Mathf.Lerp(maxTorque / 30.0f, minTorque / 30.0f, motorSpeed / maxMotorSpeed) * Mathf.Abs(motorOutput);
		// The floor of 1 keeps the feedback and drag divisions below bounded.
		if (motorTorque < 1)
		{
			motorTorque = 1;
		}

		//acceleration
		motorAccel = Mathf.Lerp(maxAcceleration, 0.0f, motorSpeed / maxMotorSpeed);
		
		//steering torque
		steeringAngle = Mathf.Lerp(maxSteeringAngle, minSteeringAngle, currentGroundSpeed / highSpeed);
		
		// calculate the position of the car
		motorSpeed += (motorOutput * motorAccel) * Time.fixedDeltaTime;

		// turn the car! motor speed is the kinetic energy of the car.
		foreach (WheelControl w in wheelScripts)
		{
			// The look vector is (s, 0, 1 - |s|) with s = steeringControl * angle / 90, the same
			// formula as WheelControl.Turn. Full lock at 15 degrees gives s ≈ 0.167 and a yaw of
			// about 11.3 degrees.
			if ((frontWheelSteering && w.wheelType == WheelLocation.front) || (rearWheelSteering && w.wheelType == WheelLocation.rear))
				 w.transform.localRotation = Quaternion.LookRotation(new Vector3(steeringControl * (steeringAngle / 90.0f), 0 , 1 + -1 * Mathf.Abs(steeringControl * (steeringAngle / 90.0f))));
			
			// rotationSpeed is set before ControlledUpdate so the wheel measures slip against the
			// current motor speed.
			if((frontWheelDrive && w.wheelType == WheelLocation.front) || (rearWheelDrive && w.wheelType == WheelLocation.rear))
				w.rotationSpeed = motorSpeed;
			
			w.ControlledUpdate();
			
			// Grip feedback is negative when the ground turns the wheel slower than the motor, so
			// motorSpeed is pulled toward ground speed, and a higher torque weakens the pull.
			if (motorTorque != 0.0f && w.driven && w.grounded)
				motorSpeed += w.motorFeedback / motorTorque;
		}

		// much better for braking
		if (motorTorque != 0.0f)
			motorSpeed += (-motorSpeed * (motorDrag / motorTorque)) * Time.fixedDeltaTime;
		
		// With no motor output, a slow backward creep under 0.2 is stopped outright.
		if (motorOutput == 0 && speed > 0f && speed < 0.2f)
		{
			if (Vector3.Dot(rigidbody.velocity.normalized, transform.forward) < 0f)
			{
				rigidbody.velocity = Vector3.zero;
			}
		}
		
		// Scaled by Constants.mpsToKmph, and this is the value that SoundEffectsPlayer compares
		// against 45 and feeds into pitch.
		_currentSpeed = rigidbody.velocity.magnitude * Constants.mpsToKmph;
	}
}
#endregion



/// <summary>
/// Keeps the world-space offset from the parent captured in Start, ignoring the parent's rotation,
/// and aims straight down with its up axis along the parent's forward so the projection turns with
/// the parent's yaw.
/// </summary>
public class ShadowProjectorDown : MonoBehaviour
{
	private Transform trans;
	private Transform parent;
	private Vector3 offset;
	
	void Start ()
	{
		trans = transform;
		parent = trans.parent;
		
		
		offset = trans.position - parent.position;
	}

	void Update ()
	{
		trans.position = parent.position + offset;
		
		trans.rotation = Quaternion.LookRotation(-Vector3.up, trans.parent.forward);
	}
}



public class SoundEffectsPlayer : MonoBehaviour
{
	public AudioClip stationairLoop;
	public AudioClip engineLoop;
	public AudioClip startSound;
	public AudioClip indicatorSound;
	public AudioClip mildCrash;
	public AudioClip suspensionSound;
	public AudioClip horn;
	public AudioClip brakeSound;
	public AudioClip pitchSound;
	public AudioClip[] heavyCrashes;
	
	private AudioSource indicatorSrc;
	private AudioSource stationarySrc;
	private AudioSource engineSrc;
	private AudioSource pitcherSrc;
	private AudioSource brakeSrc;
	
	public float noiseFactor = 1.0f;
	private bool indicatorSoundOn = false;
	private Vehicle engine;
	public float mildCrashThreshold = 10.0f;
	public float stationarySwitchSpeed = 5.0f;
	public float stationarySwitchRange = 20.0f;
	private AudioSource hornSrc;

	/// <summary>
	/// The three loops are created only after the fade-in and a further half second, and Update
	/// skips mixing while their sources are still null.
	/// </summary>
	IEnumerator Start ()
	{
		engine = (Vehicle)GetComponent(typeof(Vehicle));
		
		AudioManager.PlayClip(startSound, 1.0f, transform);
		yield return Fader.FadeIn(0.4f);
		
		yield return new WaitForSeconds(0.5f);
		pitcherSrc = AudioManager.PlayClip(pitchSound, 0.0f, transform);
		pitcherSrc.loop = true;
		pitcherSrc.priority = 0;
		stationarySrc = AudioManager.PlayClip(stationairLoop, 1.0f, transform);
		stationarySrc.loop = true;
		stationarySrc.priority = 0;
		engineSrc = AudioManager.PlayClip(engineLoop, 0.0f, transform);
		engineSrc.loop = true;
		engineSrc.pitch = 1.0f;
		engineSrc.priority = 0;
	}
	
	/// <summary>
	/// Creates the looping indicator source on first use and afterwards only changes its volume, so
	/// the clip keeps looping silently while off.
	/// </summary>
	void SetDirectionAudio(bool on) {
		if (indicatorSrc == null) {
			indicatorSrc = AudioManager.PlayClip(indicatorSound, 1.0f, transform);
			indicatorSrc.loop=true;
		}
		
		if (on) {
			AudioManager.SetVolumeFor(indicatorSrc, 1.0f);
		} else {
			AudioManager.SetVolumeFor(indicatorSrc, 0.0f);
		}
	}
	
	/// <summary>
	/// Road contacts below 10 are ignored, and harder ones play the suspension clip at 0.3. Every
	/// other contact plays a random heavy crash above the threshold, and the mild crash otherwise,
	/// however soft it is.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		var mag = col.relativeVelocity.magnitude;
		
		var threshold = mildCrashThreshold;
		if (col.gameObject.layer == LayerMask.NameToLayer("Road"))
		{
			if (mag < 10)
				return;
			
			AudioManager.PlayClip(suspensionSound, 0.3f, transform);
			return;
		}
			
		if (mag > threshold)
		{
			var hit = (AudioClip)Utils.PickRandom(heavyCrashes);
			var aud = AudioManager.PlayClip(hit, 1.0f, transform);
			aud.priority = 0;
		}
		else
		{
			var aud = AudioManager.PlayClip(mildCrash, 1.0f, transform);
			aud.priority = 0;
		}
	}
	
	/// <summary>
	/// Lowers the pitch in 40, 60 and 80 bands: at 39.9 the pitch is 0.7796, and at 40 it drops to
	/// 0.73.
	/// </summary>
	float GearOffset(float speed)
	{
		if (speed < 40)
			return 0f;
		
		if (speed < 60)
			return -0.05f;
			
		if (speed < 80)
			return -0.10f;
			
		return -0.15f;		
	}

	void Update ()
	{
		var anyIndicatorOn = engine.rightDirectionOn || engine.leftDirectionOn;
		// The indicator audio changes only when the combined indicator state flips.
		if (indicatorSoundOn != anyIndicatorOn) {
			indicatorSoundOn = anyIndicatorOn;
			SetDirectionAudio(indicatorSoundOn);
		}
		
		// The horn plays for as long as the button is held, with at most one source at a time, and
		// releasing it stops the horn and forgets the source.
		if (hornSrc == null)
		{
			if (Input.GetButtonDown("Honk"))
			{
				hornSrc = AudioManager.PlayClip(horn, 1.0f, transform);
				hornSrc.priority = 0;
			}
		}
		
		if (hornSrc != null)
		{
			if (Input.GetButtonUp("Honk"))
			{
				if (hornSrc.isPlaying)
					hornSrc.Stop();
				hornSrc = null;
			}
		}

		var speed = engine.currentSpeed;
		if (brakeSrc == null)
		{
			// The brake sound starts above 45 km/h whenever the vertical input is below zero, and
			// stops once the input is back at zero or more.
			if (speed > 45f && Input.GetAxis("Vertical") < 0f)
			{
				brakeSrc = AudioManager.PlayClip(brakeSound, 0.7f, transform);
				brakeSrc.priority = 1;
			}
		}
		
		if (brakeSrc != null)
		{
			if (Input.GetAxis("Vertical") >= 0f)
			{
				if (brakeSrc.isPlaying)
					brakeSrc.Stop();
				brakeSrc = null;
			}
		}
		
		// Crossfade with t = (speed - 5) / 20: engine and pitch volumes rise from 0 at 5 to
		// noiseFactor at 25 while the idle loop falls, so at 15 each is 0.5 times noiseFactor.
		if (engineSrc != null)
			AudioManager.SetVolumeFor(engineSrc, Mathf.Lerp(0f, noiseFactor, (speed - stationarySwitchSpeed) / stationarySwitchRange));
		
		if (pitcherSrc != null)
		{
			AudioManager.SetVolumeFor(pitcherSrc, Mathf.Lerp(0f, noiseFactor, (speed - stationarySwitchSpeed) / stationarySwitchRange));
			
			// At 50 the pitch is 0.6 + 0.5 * 0.45 - 0.05 = 0.775.
			pitcherSrc.pitch = 0.6f + (speed / 100f) * 0.45f + GearOffset(speed);
		}

		if (stationarySrc != null)
			AudioManager.SetVolumeFor(stationarySrc, Mathf.Lerp(noiseFactor, 0f, (speed - stationarySwitchSpeed) / stationarySwitchRange));
	}
}



/// <summary>
/// Serializable so it can be edited as a field. The copy constructor lets Setup scale a wheel's own
/// copy without touching the shared values.
/// </summary>
[System.Serializable]
public class WheelSettings
{
	public float mass;
	
	public float wheelRadius;
	
	public float gyroForce;
	
	public float downForce = 5f;
	
	public float sidewaysDamp;
	public float suspensionDamp;
	
	public float suspensionRange;
	
	public float suspensionForce;
	
	public float compressionFrictionFactor;
	
	public float sidewaysFriction;
	public float sidewaysSlipVelocity;
	public float sidewaysSlipForce;
	public float sidewaysSlipFriction;
	public float sidewaysStiffnessFactor;
	
	public float forwardFriction;
	public float forwardSlipVelocity;
	public float forwardSlipForce;
	public float forwardSlipFriction;
	public float forwardStiffnessFactor;
	
	/// <summary>
	/// Used as a divisor of the step time; at 1 with a 0.02 s step, the used friction moves 2%
	/// toward its target per step, and Lerp's clamp makes 0 mean no smoothing.
	/// </summary>
	public float frictionSmoothing;
	
	public bool lockGraphics;
	public bool rotateWheelGraphics;
	
	/// <summary>
	/// Copies every field, giving each wheel its own copy; a null argument throws.
	/// </summary>
	public WheelSettings(WheelSettings ws)
	{
		mass = ws.mass;
		wheelRadius = ws.wheelRadius;
		gyroForce = ws.gyroForce;
		downForce = ws.downForce;
		suspensionRange = ws.suspensionRange;
		suspensionForce = ws.suspensionForce;
		suspensionDamp = ws.suspensionDamp;
		compressionFrictionFactor = ws.compressionFrictionFactor;
		sidewaysFriction = ws.sidewaysFriction;
		sidewaysDamp = ws.sidewaysDamp;
		sidewaysSlipVelocity = ws.sidewaysSlipVelocity;
		sidewaysSlipForce = ws.sidewaysSlipForce;
		sidewaysSlipFriction = ws.sidewaysSlipFriction;
		sidewaysStiffnessFactor = ws.sidewaysStiffnessFactor;
		forwardFriction = ws.forwardFriction;
		forwardSlipVelocity = ws.forwardSlipVelocity;
		forwardSlipForce = ws.forwardSlipForce;
		forwardSlipFriction = ws.forwardSlipFriction;
		forwardStiffnessFactor = ws.forwardStiffnessFactor;
		frictionSmoothing = ws.frictionSmoothing;
		lockGraphics = ws.lockGraphics;
		rotateWheelGraphics = ws.rotateWheelGraphics;
	}
	
	public WheelSettings() 
	{
		mass = 1;
		wheelRadius = 0.27f;
		downForce = 5f;
		gyroForce = 0f;
		suspensionRange = 0.03f;
		suspensionForce = 60;
		suspensionDamp = 60;
		compressionFrictionFactor = 0.7f;
		sidewaysFriction = 20;
		sidewaysDamp = 2;
		sidewaysSlipVelocity = 50;
		sidewaysSlipForce = 40;
		sidewaysSlipFriction = 20;
		sidewaysStiffnessFactor = 10;
		forwardFriction = 25;
		forwardSlipVelocity = 2;
		forwardSlipForce = 40;
		forwardSlipFriction = 25;
		forwardStiffnessFactor = 10;
		frictionSmoothing = 1;
		lockGraphics = false;
		rotateWheelGraphics = false;
	}
}



/// wheels
public class WheelControl : MonoBehaviour
{
	/// <summary>
	/// Per-wheel copy made by Setup; it is null until then, and ControlledUpdate needs it.
	/// </summary>
	public WheelSettings settings;

	public bool driven;

	/// <summary>
	/// Driven wheels get this from the engine each step, while undriven wheels set it to their
	/// forward ground speed in ControlledUpdate.
	/// </summary>
	public float rotationSpeed;

	/// <summary>
	/// Multiplied into the copied suspension force and wheel radius in Setup.
	/// </summary>
	public float suspensionFactor = 1;
	public float sizeFactor = 1;
	
	public float wheelWidth;
	
	/// <summary>
	/// Transform hit by the last raycast, or null when nothing was hit; allowedSpeed reads its tag.
	/// </summary>
	public Transform currentHit;

	public bool braking
	{
		get { return _braking; }
		set { _braking = value; }
	}
	
	public float motorFeedback
	{
		get { return _motorFeedback; }
	}

	public float compression
	{
		get { return _wheelDelta; }
		set { _wheelDelta = value; }
	}

	public bool grounded
	{
		get { return _grounded; }
	}

	public float slipping
	{
		get { return _slipping; }
	}

	public Vector3 contactPoint
	{
		get { return _contact; }
	}

	public float contactAngle
	{
		get { return _contactAngle; }
	}

	public Vector3 contactNormal
	{
		get { return _normal; }
	}
	
	public float currentGroundSpeed
	{
		get { return _currentGroundSpeed; }
	}

	public Transform graphic
	{
		get { return _graphic; }
		set { _graphic = value; }
	}

	/// <summary>
	/// Set in Setup from the radius before sizeFactor scales it, and used for graphic spin.
	/// </summary>
	private float wheelCircumference;
	
	private float usedSideFriction;
	private float usedForwardFriction;
	
	private float sideSlip;
	private float forwardSlip;
	
	public WheelLocation wheelType = WheelLocation.front;
		
	private Transform trans;
	private Vector3 _contact = Vector3.zero;
	private Vector3 _normal = Vector3.zero;
	
	private bool _braking = false;
	private float _motorFeedback = 0.0f;
	private float _wheelDelta = 0.0f;
	private bool _grounded = false;
	private float _slipping = 0.0f;
	private float _contactAngle = 0.0f;
	private float _currentGroundSpeed = 0f;

	Rigidbody parent = null;
	Transform _graphic = null;
	
	/// <summary>
	/// The root Rigidbody receives all wheel forces, and a child named "Graphic" is needed by Start
	/// and ControlledUpdate.
	/// </summary>
	void Awake ()
	{		
		parent = transform.root.rigidbody;

		graphic = transform.FindChild("Graphic");
		trans = transform;
	}
	
	void Start ()
	{
		MeshFilter mf = (MeshFilter)graphic.GetComponent(typeof(MeshFilter));
		Vector3 edgePoint = new Vector3(mf.sharedMesh.bounds.extents.x, 0, 0);
		edgePoint = graphic.transform.TransformPoint(edgePoint);
		
		Vector3 centerPoint = graphic.transform.TransformPoint(Vector3.zero);
		
        // Mesh bounds extents are half sizes, so this is the world-space half width along x, with
        // scale included.
        wheelWidth = (edgePoint - centerPoint).magnitude;
	}
	
	public void Setup(WheelSettings ws)
	{
		settings = new WheelSettings(ws);
				
		// The circumference is taken before the per-wheel factors below are applied to the copy.
		wheelCircumference = settings.wheelRadius * Mathf.PI * 2;		
		settings.suspensionForce *= suspensionFactor;
		settings.wheelRadius *= sizeFactor;
	}
	
	public void Turn(float angle) {
		trans.localRotation = Quaternion.LookRotation(new Vector3(angle, 0 , 1 + -1 * Mathf.Abs(angle)));
	}

	/// <summary>
	/// A plain method, not a Unity message; MotorEngineControl calls it once per wheel in each
	/// FixedUpdate, after Setup has run.
	/// </summary>
	public void ControlledUpdate()
	{	
		var down = trans.TransformDirection(Vector3.down);

		RaycastHit hit;
		// The ray reaches suspensionRange + wheelRadius, which is 0.3 with the defaults, and only
		// Surface and Road layers count.
		_grounded = Physics.Raycast(trans.position, down, out hit, settings.suspensionRange + settings.wheelRadius, Utils.GetLayer("Surface") | Utils.GetLayer("Road"));
		
		currentHit = hit.transform;
		
		// Hits on colliders under the car's own root are treated as airborne.
		if (grounded && currentHit.root != trans.root)
		{
			var pointVelocity = parent.GetPointVelocity(hit.point);
			
			Vector3 velocityTireBased = trans.InverseTransformDirection(pointVelocity);
			Vector3 velSide = trans.TransformDirection(new Vector3(velocityTireBased.x, 0, 0));
			Vector3 velVertical = trans.TransformDirection(new Vector3(0, velocityTireBased.y, 0));
			
			// Compression is 1 at the ray origin and 0 at full length; a hit at 0.15 of 0.3 gives
			// 0.5, which is 30 of the default 60 suspension force.
			float compression = 1 - (hit.distance / (settings.suspensionRange + settings.wheelRadius));
			
			//COMBINE THE SUSPENSION FORCE, WITH THE DAMPING FORCE OF THE CAR AND ITS ANGULAR VELOCITY
			Vector3 suspensionForce = -down * compression * settings.suspensionForce;
			Vector3 sideForce = velSide * -settings.sidewaysDamp;
			Vector3 dampingForce = velVertical * -settings.suspensionDamp;

			//COMPUTE THE FRICTION OF THE WHEEL COLLISION BASED ON THE CAR'S GROUND FORCE, FORWARD DAMPING, AND VELOCITY RELATIVE TO THE WHEEL VELOCITY
			float slipSpeed = velocityTireBased.z - rotationSpeed;
			
			// Grip blends toward slip friction by the square of last step's slip, then compression
			// takes part of it: at compression 0.5 and a factor of 0.7, grip is 0.65 of the value.
			float currentForwardFriction = Mathf.Lerp(settings.forwardFriction, settings.forwardSlipFriction, forwardSlip * forwardSlip);
			currentForwardFriction = Mathf.Lerp(currentForwardFriction, currentForwardFriction * compression, settings.compressionFrictionFactor);
			usedForwardFriction = Mathf.Lerp(usedForwardFriction, currentForwardFriction, Time.fixedDeltaTime / settings.frictionSmoothing);

			Vector3 wheelFrictionForce = trans.TransformDirection(new Vector3(0, 0, -slipSpeed)) * usedForwardFriction;
			// With the default stiffness of 10, Lerp clamps t to 1, so slip becomes slipSpeed /
			// forwardSlipVelocity; this value feeds the next step's grip.
			forwardSlip = Mathf.Lerp(wheelFrictionForce.magnitude / settings.forwardSlipForce, slipSpeed / settings.forwardSlipVelocity, settings.forwardStiffnessFactor);
			
			float sidewaysSpeed = velocityTireBased.x;
			
			float currentSidewaysFriction = Mathf.Lerp(settings.sidewaysFriction, settings.sidewaysSlipFriction, sideSlip * sideSlip);
			currentSidewaysFriction = Mathf.Lerp(currentSidewaysFriction, currentSidewaysFriction * compression, settings.compressionFrictionFactor);
			usedSideFriction = Mathf.Lerp(usedSideFriction, currentSidewaysFriction, Time.fixedDeltaTime / settings.frictionSmoothing);

			Vector3 sideFrictionForce = trans.TransformDirection(new Vector3(-sidewaysSpeed,0,0)) * usedSideFriction;
			sideSlip = Mathf.Lerp(sideFrictionForce.magnitude / settings.sidewaysSlipForce, sidewaysSpeed / settings.sidewaysSlipVelocity, settings.sidewaysStiffnessFactor);
			
			Vector3 groundVelocity = parent.velocity;
			groundVelocity.y = 0f;
			_currentGroundSpeed = groundVelocity.magnitude;
			
			// Grows with the body's horizontal speed: 10 times the default 5 gives 50 along down.
			Vector3 downForce = down * currentGroundSpeed * settings.downForce;
			
			if (settings.gyroForce > 0) // gyroscopic stabilisation
			{
				float zAngle = transform.eulerAngles.z;
				
				// This wraps the z angle into the -180 to 180 range; readings under one degree are
				// pushed to ±1 so the corrective torque does not fade near level, while exactly
				// zero stays zero.
				if (360 - zAngle < zAngle)
				{
					zAngle -= 360;
				}
				
				// avoid jitter
				if ( zAngle > 0 && zAngle < 1)
					zAngle = 1;
				else if (zAngle < 0 && zAngle > -1)
					zAngle = -1;
				
				parent.AddRelativeTorque(0.0f, 0.0f, 0.03f * -zAngle * _currentGroundSpeed);
			}
			
			//if the surface curves too high, decrease grip otherwise this will cause unrealistic acceleration.
			float angle = Vector3.Angle(Vector3.up, hit.normal);
			
			// On slopes over 25 degrees forward grip is scaled by 25 / angle, so a 50 degree
			// surface halves it.
			if (angle > 25)
				wheelFrictionForce *= 25/angle;

			Vector3 force = suspensionForce + dampingForce + wheelFrictionForce + sideFrictionForce + sideForce + downForce;
		
			parent.AddForceAtPosition(force, hit.point);
			
			_motorFeedback = 0.0f;
			// An undriven wheel's speed snaps to its forward ground speed, while a driven one
			// reports the friction impulse back to the engine instead.
			if(!driven)
			{
				rotationSpeed += slipSpeed;
			}
			else
			{	
				_motorFeedback = slipSpeed * usedForwardFriction * Time.fixedDeltaTime;
			}
			
			if(!settings.lockGraphics) 
			{
				Vector3 lastPos = graphic.position;
				// Places the graphic so that its rim meets the hit point.
				graphic.position = trans.position + down * (hit.distance - settings.wheelRadius);
				compression = (graphic.position - lastPos).magnitude;
			}
			
			if(settings.rotateWheelGraphics) 
			{
				// Degrees per second from slip speed over circumference; 1.7 over about 1.70 gives
				// roughly 360.
				float rotationRate = 360.0f * (slipSpeed / wheelCircumference);
				graphic.transform.Rotate(rotationRate * Time.fixedDeltaTime, 0 , 0);
			}
			
			_contact = hit.point;
			_normal = hit.normal;
			_slipping = sideSlip;
		}
		else
		{
			// In the air the graphic hangs at full suspension, and contact point and normal keep
			// their last values.
			_motorFeedback = 0.0f;
			graphic.position = trans.position + (down * settings.suspensionRange);
			_slipping = 0.0f;
			_contactAngle = 0.0f;
		}
	}
	
	void OnDrawGizmosSelected()
	{
		// The fallback radius covers drawing before Setup has created settings.
		var wr = 0.25f;
		if (settings != null)
			wr = settings.wheelRadius;
		
		Gizmos.color = Color.cyan;
		Gizmos.DrawLine(transform.position, transform.position + transform.TransformDirection(Vector3.down) * wr);
	}
}



/// Don't use this camera like all other weak scripts, use it as finally input
/// just take a camera object and put it into it
public class CameraAutoOffAxis : MonoBehaviour
{
	/// <summary>
	/// Captured in Start only so that OnGUI can display them.
	/// </summary>
	private float asp;
	private float fv;
	private Matrix4x4 proj;
	private Matrix4x4 offAxisMatrix;

	void Start ()
	{
		// see http://forum.unity3d.com/viewtopic.php?p=711323#711323
		var orig = new Frustum(
			camera.fieldOfView,
			camera.aspect,
			camera.nearClipPlane,
			camera.farClipPlane);
		
		Rect rect = camera.rect;
		// The viewport rect scales the frustum edges: a full rect gives x, xmax, y and ymax of 1
		// with focal 1, so nothing changes, while a left-half rect (width 0.5) gives left × 2 and
		// right × 0.
		var x = (rect.x - 0.5f) * -2.0f;
        var xmax = -x+rect.width*2.0f;
        var y = (rect.y - 0.5f) * -2.0f;
        var ymax = -y+rect.height*2.0f;
        var focal = 1.0f/(rect.width/rect.height);
        
        orig.left   *= x*focal;
        orig.right  *= xmax*focal;
        orig.top    *= ymax;
        orig.bottom *= y;
		
		// The matrix comes from Utils.GetFrustumMatrix, and OnGUI shows it beside the camera's own
		// projection.
		offAxisMatrix = Utils.GetFrustumMatrix(orig);
		proj = camera.projectionMatrix;
		asp = camera.aspect;
		fv = camera.fieldOfView;
	}
	
	void OnGUI()
	{
		// The live screen ratio is printed next to the aspect captured at Start, so the two can be
		// compared.
		GUI.Box(new Rect(100, 100, 400, 200), proj + "\n" + offAxisMatrix + "\n" + asp + "\n" + ((float)Screen.width / (float)Screen.height) + "\n" + fv);
	}
}
