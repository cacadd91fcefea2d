/*
 * Scales this icon with the parent camera's orthographic size, relative to its starting size, so
 * its on-screen size stays constant.
 */
using UnityEngine;

public class PlayerIconScaler : MonoBehaviour
{
	public float scale = 0.04f;
	float baseScale;
	Camera cam;
	
	void Awake()
	{
		cam = (Camera)transform.parent.GetComponent(typeof(Camera));
		baseScale = cam.orthographicSize;
	}
	
	void Update()
	{
		transform.localScale = new Vector3(scale, scale, scale) * (cam.orthographicSize / baseScale);
	}
	
}
