/*
 * At start, shows the map texture from the scene's MinimapControl on this object's material.
 */
using UnityEngine;

public class LoadMap : MonoBehaviour
{
	void Start()
	{
		MinimapControl mapControl = (MinimapControl)FindObjectOfType(typeof(MinimapControl));
		renderer.material.mainTexture = mapControl.map;
	}
}
