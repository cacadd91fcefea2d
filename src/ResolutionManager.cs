/*
 * Sends OnResolutionChangedDepr once at Start and again whenever the screen size changes, to every
 * active MonoBehaviour. Objects without that method are skipped without error.
 */
using UnityEngine;

public class ResolutionManager : MonoBehaviour {
	int width, height;
	
	void Start() {
		width = Screen.width;
		height = Screen.height;
		PerformCallback();
	}

	void PerformCallback() {
		foreach(MonoBehaviour mb in FindObjectsOfType(typeof(MonoBehaviour))) {
			mb.SendMessage("OnResolutionChangedDepr", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void Update() {
		if (width != Screen.width || height != Screen.height) {
			width = Screen.width;
			height = Screen.height;
			PerformCallback();
		}
	}
}
