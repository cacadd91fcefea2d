/*
 * Keeps a static name-to-time table shared across instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class Results : MonoBehaviour {
	private static Dictionary<string,float> _times;

	public static Dictionary<string,float> times {
		get {
			// if our repository hasn't been instantiated yet
			if(_times == null) _times = new Dictionary<string,float>();
			return _times; // return our repository
		}
	}

	public void ResetGame() {
		// The next times access then creates a fresh empty table.
		_times = null;
	}

	public void AddTime(string name, float value) {
		// Overwrites an earlier time stored under the same name.
		times[name] = value;
		if(name.Contains("START")) {
		} else if(name.Contains("END")) {
		}
	}
}
