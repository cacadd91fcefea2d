/*
 * Wraps the quality level so that setting it also switches rendering paths. Cameras in
 * deferredCameras use deferred lighting at or above startUsingDeferredAt and forward below it,
 * while alwaysForwardCameras always use forward.
 */
using UnityEngine;
using System.Collections.Generic;

public class Quality : MonoBehaviour
{
	public QualityLevel startUsingDeferredAt;
	public List<Camera> deferredCameras;
	public List<Camera> alwaysForwardCameras;
	private bool showMenu						= false;
	
	public QualityLevel quality
	{
		get { return QualitySettings.currentLevel; }
		set 
		{			
			QualitySettings.currentLevel = value;
			DoCustomSettings();
		}
	}
	
	void DoCustomSettings()
	{
		if(QualitySettings.currentLevel >= startUsingDeferredAt)
		{
			foreach(Camera cam in deferredCameras)
			{
				cam.renderingPath = RenderingPath.DeferredLighting;
			}
		}
		else 
		{
			foreach(Camera cam in deferredCameras)
			{
				cam.renderingPath = RenderingPath.Forward;
			}
		}
		
		foreach(Camera cam in alwaysForwardCameras)
		{
			cam.renderingPath = RenderingPath.Forward;
		}
	}
}
