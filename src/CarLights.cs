/*
 * Hides every renderer in lights when the object wakes.
 */
using UnityEngine;

public class CarLights : MonoBehaviour {

	public Renderer[] lights;

	void Awake()
	{
		SetLights(false);
	}

	void SetLights(bool on)
	{
		foreach(var p in lights)
			p.enabled = on;
	}
}
