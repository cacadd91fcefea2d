/*
 * Counts the vehicles inside a trigger volume that were on one given connection when they entered.
 * It exposes the count and whether it is above zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class PriorityRoadTrigger : MonoBehaviour {
    public NavigationConnection matchingConnection;

    private List<Vehicle> insiders = new List<Vehicle>();

    public bool occupied { get { return count > 0; } }
    public int count { get { return insiders.Count; } }

    private void Start() {
        gameObject.layer = LayerMask.NameToLayer("ZebraTrigger");
    }

    private void OnTriggerEnter(Collider other) {
        // Colliders named "Trigger" are skipped on both enter and exit, so the two stay paired.
        if(other.name == "Trigger") { // We don't want these
            return;
        }
        Vehicle vehicle = (Vehicle)other.GetComponent(typeof(Vehicle));
        // Only a vehicle on matchingConnection at the moment it enters is counted. Exit removes
        // any counted vehicle whatever its connection is by then.
        if(vehicle != null && vehicle.IsOnConnection(matchingConnection)) {
            insiders.Add(vehicle);
        }
    }

    private void OnTriggerExit(Collider other) {
        if(other.name == "Trigger") { // We don't want these
            return;
        }

        Vehicle vehicle = (Vehicle)other.GetComponent(typeof(Vehicle));
        if(vehicle != null && insiders.Contains(vehicle)) {
            insiders.Remove(vehicle);
        }
    }
}
