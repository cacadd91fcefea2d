/*
 * Detects the player's driving offences and crashes and reports them to TrafficViolations. Speed
 * is checked every 15 seconds by CheckSpeed and on every frame in LateUpdate. LateUpdate also
 * tracks a zone value read from the tags under the wheels; it opens a speeding grace period when
 * that value shifts and starts an off-road timer when it drops below 3. The shared gracing flag
 * suppresses speeding reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollisionHandling : MonoBehaviour {

	public float speedingGraceTime = 5f;
	public float offroadGraceTime = 2f;
	public float overtakeGraceTime = 10f;
	public float overtakeDurationTimer = 0.3f;
	public float currentZone = 100f;
	float lastOvertake = -1000f;
	MotorEngineControl engine;
	TrafficViolations trafficViol;
	public Renderer crashGraphic;
	bool gracing = false;
	bool gracingOffRoad = false;
	float overtakeTime = 0;

	void Start()
	{
		trafficViol = GetComponent<TrafficViolations>();
		engine = GetComponent<MotorEngineControl>();
		InvokeRepeating("CheckSpeed", 5f, 15f);
	}

	void CheckSpeed()
	{
		if(!gracing)
		{
			float overSpeed = engine.currentSpeed - engine.allowedSpeed;
			if(overSpeed >= 7f)
				trafficViol.Add(new Violation(ViolationType.speedingHidden, overSpeed));
		}
	}

	void OnCollisionEnter(Collision col)
	{
		switch(col.gameObject.tag)
		{
			case "Car":
				AIControl aic = col.gameObject.GetComponent<AIControl>();
				Vehicle veh = (Vehicle)col.gameObject.GetComponent(typeof(Vehicle));
				// This is the magnitude of the difference of both velocity vectors: two cars
				// head-on at 50 give 100, while 50 and 40 in the same direction give 10, which
				// only records damage.
				float relativeSpeed = (transform.forward * engine.currentSpeed - aic.transform.forward * veh.currentSpeed).magnitude;
				if(relativeSpeed > 20f)
				{
					aic.EnablePhysics();
					GameEventSender.SendEvent(GameEvent.gameover, ViolationType.damage.ToString(), col.gameObject.tag);
					TrafficViolations.TriggerGameOver(col.gameObject.tag);
					crashGraphic.enabled = true;
				}
				else 
				{
					trafficViol.Add(new Violation(ViolationType.damage));
				}
				break;
			case "Pedestrian":
				GameEventSender.SendEvent(GameEvent.gameover, ViolationType.roadkill.ToString(), col.gameObject.tag);
				TrafficViolations.TriggerGameOver(col.gameObject.tag);
				break;
			case "Cyclist":
				GameEventSender.SendEvent(GameEvent.gameover, ViolationType.roadkill.ToString(), col.gameObject.tag);
				TrafficViolations.TriggerGameOver(col.gameObject.tag);
				break;
			case "30":
				break;
			case "50":
				break;
			case "80":
				break;
			case "CycleZone":
				break;
			case "Pavement":
				break;
			default:
				// Any other tag counts as a solid obstacle and ends the game above speed 20.
				if(engine.currentSpeed > 20f)
				{
					TrafficViolations.TriggerGameOver("Solid");
					GameEventSender.SendEvent(GameEvent.gameover, ViolationType.damage.ToString(), "Solid");
					crashGraphic.enabled = true;
				}
				break;
		}
	}

	/// <summary>
	/// Averages the numeric tags of the surfaces under the wheels; non-numeric tags are skipped,
	/// and a wheel without a hit adds 1 without raising the count. Example: tags "50", "50" and
	/// "Pavement" plus one wheel without a hit give 101/2 = 50.5.
	/// </summary>
	float CurrentZone()
	{
		float res = 0f;
		int cnt = 0;
		foreach(var wheel in engine.wheelControl)
		{
			if(wheel.currentHit != null)
			{
				float hitRes = 0f;
				if(float.TryParse(wheel.currentHit.tag, out hitRes))
				{
					res += hitRes;
					cnt++;
				}
			}
			else
			{
				res += 1f;
			}
		}
		// With zero or one numeric hit, the sum is returned undivided.
		if(cnt > 1)
			res /= cnt;
		return res;
	}

	IEnumerator GracePeriod(float time)
	{
		gracing = true;
		yield return new WaitForSeconds(time);
		gracing = false;
	}

	IEnumerator OffRoadTrigger()
	{
		gracingOffRoad = true;
		yield return new WaitForSeconds(offroadGraceTime);
		// The game ends only if the zone is still below 3 after the grace time.
		if(currentZone < 3f)
			TrafficViolations.TriggerGameOver("Road");
		gracingOffRoad = false;
	}

	void CheckOvertake()
	{
		RaycastHit hit;
		bool vehicleOnLeft = Physics.Raycast(transform.position, -transform.right, out hit, 5f, Utils.GetLayer("Vehicle"));
		if(vehicleOnLeft)
		{
			if(Vector3.Dot(hit.transform.forward, transform.forward) > 0.7)
			{
				var aic = hit.transform.root.GetComponent<AIControl>();
				if(aic != null)
				{
					if(!aic.onLaneSplit && aic.currentSpeed < engine.currentSpeed)
						overtakeTime += Time.deltaTime;
					else
						overtakeTime = 0;
				}
				else
					overtakeTime = 0;
			}
			else
				overtakeTime = 0;
		}
		else
			overtakeTime = 0;
		// An offence is recorded once a slower, same-direction AI car has stayed on the left for
		// over overtakeDurationTimer seconds, and at most once per overtakeGraceTime.
		if(overtakeTime > overtakeDurationTimer && Time.time - lastOvertake > overtakeGraceTime)
		{
			lastOvertake = Time.time;
			trafficViol.Add(new Violation(ViolationType.rightOvertake));
		}
	}

	void LateUpdate()
	{
		float overSpeed = engine.currentSpeed - engine.allowedSpeed;
		CheckOvertake();
		float z = CurrentZone();
		// A jump of more than 10 counts as a zone change and starts the grace period before
		// currentZone updates.
		if(Mathf.Abs(z - currentZone) > 10f)
		{
			if(!gracing)
				StartCoroutine(GracePeriod(speedingGraceTime));
			currentZone = z;
		}
		if(overSpeed > 30f && !gracing)
			trafficViol.Add(new Violation(ViolationType.speedingHidden, overSpeed));
		if(z < 3f && !gracingOffRoad)
			StartCoroutine(OffRoadTrigger());
	}

}
