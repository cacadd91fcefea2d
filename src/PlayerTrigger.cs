/*
 * Detects red-light and turn-signal violations by the player at intersection entries. On leaving a
 * trigger, the player's RedLightDetector records this trigger, the indicator state and the
 * connections whose lights were red and visible; on entering the next trigger those records are
 * checked against the path just driven. The events must come in that order: entering with no
 * recorded trigger adds nothing.
 */
using UnityEngine;

public class PlayerTrigger : MonoBehaviour {
    public NavigationPoint matchingNode;
    public TrafficLight[] matchingLights;
    public ViolationType redLightViolationType = ViolationType.redLight;

    void Awake() {
        gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
    }
    
    void OnTriggerEnter(Collider col) {
        if(col.tag == "Player") {
            var detector = (RedLightDetector)col.GetComponent(typeof(RedLightDetector));
            if(detector.lastTrigger == null) { return; }
            var viols = (TrafficViolations)col.GetComponent(typeof(TrafficViolations));
            // Find violated lights
            foreach(NavigationConnection nc in detector.redLights) {
                // Positions are compared approximately rather than by reference. A violation is
                // added for each recorded red connection that ran from the previous trigger's node
                // to this node.
                if(Utils.ApproximatelyEqual(detector.lastTrigger.matchingNode.transform.position, nc.source.transform.position) &&
                   Utils.ApproximatelyEqual(matchingNode.transform.position, nc.destination.transform.position)) {
                   viols.Add(new Violation(redLightViolationType, 0.0f));
                }
            }
            // Indicator checks only apply when both triggers belong to the same intersection node.
            if(detector.lastTrigger.matchingNode.sourceNode != matchingNode.sourceNode) { return;}
            Vector3 a = (detector.lastTrigger.matchingNode.sourceNode.transform.position - detector.lastTrigger.matchingNode.transform.position).normalized;
            Vector3 b = (matchingNode.sourceNode.transform.position - matchingNode.transform.position).normalized;
            // a and b point from each node toward the intersection node, and Cross(a, up) is the
            // left of a. Example: a = (0,0,1) gives left = (-1,0,0); an exit node at (10,0,0)
            // gives b = (-1,0,0), dot = 1, so it is a right turn and needs rightOn. Driving
            // straight gives a dot near 0, which is never checked.
            float dot = Vector3.Dot(Vector3.Cross(a, Vector3.up), b);
            if(dot > 0.5f && !detector.rightOn) {
                viols.Add(new Violation(ViolationType.directions));
            }
            if(dot < -0.5f && !detector.leftOn) {
                viols.Add(new Violation(ViolationType.directions));
            }
            
        }
    }
    
    void OnTriggerExit(Collider col) {
        if(col.tag == "Player") {
            var vehicle = (Vehicle)col.GetComponent(typeof(Vehicle));
            var detector = (RedLightDetector)col.GetComponent(typeof(RedLightDetector));
            // Store which way the signal is pointing

            detector.lastTrigger = this;
            detector.leftOn = vehicle.leftDirectionOn;
            detector.rightOn = vehicle.rightDirectionOn;

            // Check if redlights on
            detector.redLights.Clear();
            foreach(TrafficLight a in matchingLights) {
                if(a.color == LightColor.red && a.visible) {
                    foreach(TrafficLightConnection tlc in a.directions) {
                        detector.redLights.Add(tlc.connection);
                    }
                }
            }
        }
    }
}
