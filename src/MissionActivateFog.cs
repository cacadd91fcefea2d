/*
 * When activated, copies the fog, ambient light and optional skybox from its FogSettings into the
 * global render settings. It then turns off shadows on the listed lights, asks every object tagged
 * Car to switch its lights on, and disables the lens flare.
 */
using UnityEngine;

public class MissionActivateFog : LevelPhase
{
	public Light[] lights;
	public LensFlare lensFlare;
	public FogSettings fogSettings				= new FogSettings();
	
	public override void OnActivate()
	{
		//Fog elements.
		RenderSettings.fog 		  = true;
		RenderSettings.fogMode 	  = fogSettings.fogMode;
		RenderSettings.fogColor 	  = fogSettings.fogColor;
		RenderSettings.fogDensity = fogSettings.fogDensity;
		
		RenderSettings.ambientLight = fogSettings.ambientLight;
		
		// A null skybox leaves the current one in place.
		if(fogSettings.skyboxMaterial != null)
			RenderSettings.skybox = fogSettings.skyboxMaterial;		
		
		//Don't need dynamic shadows in mist.
		if(lights != null && lights.Length > 0)
		{
			foreach(Light l in lights)
				l.shadows = LightShadows.None;
		}
		
		//Toggle all car lights on.
		GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
		foreach(GameObject car in cars)
		{
			car.SendMessage("SetLights", true, SendMessageOptions.DontRequireReceiver);
		}
		
		//Lensflares ain't cool in fog.
		if(lensFlare != null)
			lensFlare.enabled = false;
	}
}
