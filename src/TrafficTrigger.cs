/*
 * Tracks which traffic light connections currently have vehicles inside this trigger volume.
 * matchingConnections and connectionInsiders are parallel arrays: entry i of connectionInsiders
 * lists the vehicles inside that are on connection i.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrafficTrigger : MonoBehaviour {
	
	public TrafficLightConnection[] matchingConnections = new TrafficLightConnection[0];
	private List<Vehicle>[] connectionInsiders;

	void Start () {
		gameObject.layer = LayerMask.NameToLayer("ZebraTrigger");
		// One list per connection, sized at Start; Add grows it for connections added afterwards.
		connectionInsiders = new List<Vehicle>[matchingConnections.Length];
		for (int i = 0; i < connectionInsiders.Length; i++) {
			connectionInsiders[i] = new List<Vehicle>();
		} 	
	}

	public void Add(TrafficLightConnection c){
		List<TrafficLightConnection> tmp = new List<TrafficLightConnection>(matchingConnections);
		tmp.Add (c);
		matchingConnections = tmp.ToArray();
		// Before Start the lists do not exist yet, and Start sizes them from the grown array.
		if(connectionInsiders != null) {
			System.Array.Resize(ref connectionInsiders, matchingConnections.Length);
			connectionInsiders[connectionInsiders.Length - 1] = new List<Vehicle>();
		}
	}

	public List<TrafficLightConnection> OccupiedConnections(){
		List<TrafficLightConnection> result = new List<TrafficLightConnection>();
		
		for(int i = 0; i < matchingConnections.Length; i++){
			// A connection counts as occupied while at least one vehicle is listed for it.
			if(connectionInsiders[i].Count > 0) result.Add(matchingConnections[i]);
		}
		
		return result;
	}

	void OnTriggerEnter(Collider other) {
		if(other.tag == "NonVehicleCollider") return;
		Vehicle v = (Vehicle)other.GetComponent(typeof(Vehicle));
		if(v == null) return;

		// A vehicle is listed under every connection it is on, so one vehicle can occupy several
		// connections.
		for(int i = 0; i < matchingConnections.Length; i++) {
			if(v.IsOnConnection(matchingConnections[i].connection)){
				connectionInsiders[i].Add(v);
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if(other.tag == "NonVehicleCollider") return;
		Vehicle v = (Vehicle)other.GetComponent(typeof(Vehicle));
		if(v == null) return;

		// The vehicle is removed from every list, whichever connections it was on.
		foreach(List<Vehicle> l in connectionInsiders)
			l.Remove(v);
	}

	void OnDrawGizmosSelected(){
		foreach(TrafficLightConnection tlc in matchingConnections)
			tlc.connection.DrawGizmos();
	}
}
