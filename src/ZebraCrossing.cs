/*
 * Builds a zebra crossing on a road node with exactly two connections and walks a pedestrian back
 * and forth across it. Initialize creates one traffic light per connection, the stripe model, two
 * triggers on either side of the road, and a pedestrian placed on a five-segment curve. At run
 * time ManagePedestrian advances a normalized position and reverses at each end after a pause,
 * while Update places the pedestrian on the curve at that position. direction is public and is
 * also flipped by ZebraTrigger.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ZebraCrossing : TrafficControl 
{
	#pragma warning disable 649, 169 // value assigned but never used in this editor - Defined in other editors
	public const string zebraName = "Zebra Lines";
    public const string pedestrianName = "Pedestrian";

	public GameObject zebraSripesPrefab, pedestrianPrefab, zebraTriggerPrefab;
	#pragma warning restore 649, 169
    
	public Transform myPedestrian;
    
    public float pathWidth = 7, pathLength = 7, curveSize = 1;
	public float waitTime = 3.0f;
	public float walkSpeed = 0.75f;
	public float triggerOutsideOffset = 1.5f, triggerInsideOffset = 0.5f;
	public int direction = 1;

	private Animation anim;
	private CompoundedCurve pCurve;
	private float current;

	/// <summary>
	/// The curve must exist before Update places the pedestrian on it. myPedestrian must already
	/// refer to the placed pedestrian, as CreatePedestrian sets it, for the animation lookup. Both
	/// clips loop until ManagePedestrian cross-fades between them.
	/// </summary>
	private void Awake() {
		CreatePedestrianCurve();
		anim = myPedestrian.GetComponentInChildren<Animation>();
		anim["Walk"].wrapMode = WrapMode.Loop;
		anim["Stand"].wrapMode = WrapMode.Loop;
		StartCoroutine(ManagePedestrian());
	}

    /// <summary>
    /// Matches by name prefix, so stripes, triggers named 'Zebra Lines (Trigger)' and the
    /// pedestrian from an earlier build are all removed.
    /// </summary>
    private void DeleteLines() { Utils.ImmediateDestroyChildren(this.transform, delegate(Transform t) { return t.name.StartsWith(zebraName) || t.name.StartsWith(pedestrianName); }); }

	private void CreateZebraTrigger(Vector3 forward, float posOffset, float widthOffset, TrafficLight trafficLight) {
		// posOffset moves the trigger sideways from the node centre along this axis, and
		// widthOffset becomes the box collider's x size.
		Vector3 rightoff = Vector3.Cross(forward, Vector3.up);
		GameObject triggerObject = (GameObject)Instantiate(zebraTriggerPrefab, intersection.transform.position + rightoff * posOffset, Quaternion.LookRotation(forward));
		triggerObject.transform.parent = this.transform;
		triggerObject.name = "Zebra Lines (Trigger)";
		BoxCollider box = (BoxCollider)triggerObject.collider;
		box.size = new Vector3(widthOffset, box.size.y, box.size.z);
		ZebraTrigger trigger = triggerObject.GetComponent<ZebraTrigger>();
		trigger.trafficLight = trafficLight;
	}
    
    private void CreateLights() {
        List<TrafficLightConnection> connections = ConstructConnections();
		// Only the first two connections are used, each with a light of its own.
		Vector3 firstpos = connections[0].connection.source.transform.position;
		Vector3 secondpos = connections[1].connection.source.transform.position;
		TrafficLight firstLight = InstantiateLight(firstpos, "Traffic Light " + allLights.Length);
		firstLight.Add(connections[0]);
		firstLight.switchDuration = 0;
		firstLight.visible = true;
		
		TrafficLight secondLight = InstantiateLight(secondpos, "Traffic Light " + allLights.Length);
		secondLight.Add(connections[1]);
		secondLight.switchDuration = 0;
		secondLight.visible = true;
		
		if (zebraSripesPrefab != null) {
			GameObject zebra = (GameObject)Instantiate(zebraSripesPrefab,
				intersection.transform.position,
				Quaternion.LookRotation((firstpos-secondpos).normalized) * Quaternion.Euler(-90,90,0)
			);
			
			zebra.transform.parent = this.transform;
            zebra.name = zebraName;
		}
		
		// With mesh width 8 and the default offsets 1.5 and 0.5, each trigger sits 4 + (1.5 - 0.5)
		// / 2 = 4.5 from the centre on opposite sides and is 8 + 1.5 + 0.5 = 10 wide.
		float widthOffset = RoadMesh.GetRoadMeshForNode(intersection).meshWidth / 2; 
		CreateZebraTrigger((firstpos-secondpos).normalized, 
		                   widthOffset + (triggerOutsideOffset - triggerInsideOffset) / 2,
		                   widthOffset * 2 + triggerOutsideOffset + triggerInsideOffset,
		                   allLights[0]);
		CreateZebraTrigger((firstpos-secondpos).normalized, 
		                   -(widthOffset + (triggerOutsideOffset - triggerInsideOffset) / 2),
		                   widthOffset * 2 + triggerOutsideOffset + triggerInsideOffset,
		                   allLights[1]);
    }

	protected override void Initialize() {
		// Order matters: old objects are deleted first, and the pedestrian is placed at the start
		// of the curve, so the curve must exist before CreatePedestrian runs.
		if(affectedNavigationPoints.Length != 2) throw new Exception("Zebra's need to be placed on roadnodes with exactly 2 connections");

        DeleteLines();
		CreateLights();
        CreatePedestrianCurve();
        CreatePedestrian();
	}

    private void CreatePedestrianCurve() {
        pCurve = new CompoundedCurve();

        Vector3 center = intersection.transform.position;
        Vector3 forward = (center - affectedNavigationPoints[0].transform.position).normalized;
        Vector3 right = Vector3.Cross(forward, Vector3.up);

        // The five segments form an S. The path runs in along one side from pathLength ahead,
        // bends onto the crossing line, crosses straight over, takes a mirrored bend, then leaves
        // along the other side to pathLength behind. With pathWidth 7 and curveSize 1, farRight is
        // 6.5 and endRight is 6, so the straight part spans 6 to -6.
        float farRight = pathWidth - 0.5f * curveSize, endRight = pathWidth - curveSize;

        pCurve.Add(new Line(center + pathWidth * right + pathLength * forward, center + pathWidth * right + curveSize * forward));
        pCurve.Add(new Bezier(center + pathWidth * right + curveSize * forward, center + pathWidth * right + 0.5f * curveSize * forward, center + farRight * right, center + endRight * right));
        pCurve.Add(new Line(center + endRight * right, center - endRight * right));
        pCurve.Add(new Bezier(center - endRight * right, center - farRight * right, center - pathWidth * right - 0.5f * curveSize * forward, center - pathWidth * right - curveSize * forward));
        pCurve.Add(new Line(center - pathWidth * right - curveSize * forward, center - pathWidth * right - pathLength * forward));

    }

    private void CreatePedestrian() {
        GameObject pedestrian = (GameObject)Instantiate(pedestrianPrefab, pCurve.Evaluate(0), Quaternion.LookRotation(pCurve.Derivative(0)));
		pedestrian.name = pedestrianName;
        pedestrian.transform.parent = this.transform;
        this.myPedestrian = pedestrian.transform;
    }

    private IEnumerator ManagePedestrian() {
		anim.CrossFade("Walk");
		anim["Walk"].speed = 1.1f;
        while (true) {
            // current runs from 0 to 1 over the whole curve. With walkSpeed 0.75 and the default
            // path sizes it grows by 0.75 / 14 ≈ 0.054 per second, about 19 seconds per crossing.
            current = current + walkSpeed * direction * Time.deltaTime / (pathWidth + pathLength);

            // Passing either end reverses direction, clamps back into range and pauses for
            // waitTime seconds.
            if (current > 1 || current < 0) {

                direction = -direction;
             
                current = Mathf.Clamp01(current);
                anim.CrossFade("Stand");
                yield return new WaitForSeconds(waitTime);
                anim.CrossFade("Walk");
            }
			
			// Yielding a plain value waits one frame before the next step.
			yield return 1;
        }
    }
	
	private void AnimatePedestrian() {
		// Progress is passed through Reparameterize before evaluation, and multiplying the tangent
		// by direction keeps the pedestrian facing the way it walks.
		float t = pCurve.Reparameterize(current, 10);
		
		Vector3 pos = pCurve.Evaluate(t);
		myPedestrian.position = pos;
		myPedestrian.forward = direction * pCurve.Derivative(t);
	}
	
	private void Update() {
        AnimatePedestrian();
	}

    private void OnDrawGizmos() {
		// Draws nothing until the curve is built; after that, 100 red segments trace it.
		if (pCurve == null) return ;
        int steps = 100;
        Gizmos.color = Color.red;

        for (int i = 0; i < steps; i ++) {
            Gizmos.DrawLine(pCurve.Evaluate(pCurve.Reparameterize(i / (float) steps, 10)), pCurve.Evaluate(pCurve.Reparameterize((i + 1) / (float) steps, 10)));
            
        }
    }
}
