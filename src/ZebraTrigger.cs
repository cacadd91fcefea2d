/*
 * Switches a crossing light's on flag as the pedestrian passes, giving way to waiting vehicles.
 * Cars and the player are put on waitList on entry and removed on exit. When any vehicle waits, an
 * entering pedestrian turns back by flipping the parent ZebraCrossing's direction. Otherwise on is
 * set to false until a pedestrian leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZebraTrigger : MonoBehaviour {
	public List<GameObject> waitList;
	public TrafficLight trafficLight;

	private void Start() {
		gameObject.layer = LayerMask.NameToLayer("ZebraTrigger");
		waitList = new List<GameObject>();
		trafficLight.on = true;
	}

    void OnTriggerEnter(Collider thing) {
        if (thing.gameObject.tag == "Pedestrian") {
			if(waitList.Count > 0) {
				transform.parent.GetComponent<ZebraCrossing>().direction *= -1;
			} else {
				trafficLight.on = false;
			}
        }

        else if (thing.gameObject.tag == "Car" || thing.gameObject.tag == "Player") {
			waitList.Add(thing.gameObject);
        }
    }

    void OnTriggerExit(Collider thing) {
        if (thing.gameObject.tag == "Pedestrian") {
			trafficLight.on = true;
        }

        else if (thing.gameObject.tag == "Car" || thing.gameObject.tag == "Player") {
			waitList.Remove(thing.gameObject);
        }
    }

}
