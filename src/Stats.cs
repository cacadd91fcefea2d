/*
 * Persists across scenes and talks to the hosting web page. Awake reports the application start
 * and records the screen resolutions, and Start reports the quality level one frame later. The
 * toggle and set methods change full screen, pause or quality and report the result through
 * external calls. Full screen is entered in two steps: a request shows a confirmation popup drawn
 * in OnGUI, and only its OK button applies the native resolution.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class Stats : MonoBehaviour
{
	private Resolution[] resolutions;
	private Resolution nativeResolution;
	private Resolution windowedResolution;
	
	void Awake()
	{
		Application.ExternalCall("pageTracker._trackEvent", "application", "start", string.Empty, 0);

        GetResolutions();
		
		DontDestroyOnLoad(gameObject);
	}
		
	IEnumerator Start()
	{
		yield return null;
		Application.ExternalCall("OnQualityToggled", QualitySettings.currentLevel.ToString());
	}
		
	void GetResolutions()
	{
		resolutions 	  = Screen.resolutions;
		windowedResolution 		  = new Resolution();
		// The windowed size is fixed at 928 by 522, and the last entry of Screen.resolutions is
		// taken as the native full-screen size.
		windowedResolution.width  = 928;
		windowedResolution.height = 522;
        
		nativeResolution  = resolutions[resolutions.Length-1];
	}
	
	void OnApplicationQuit()
	{
		Application.ExternalCall("pageTracker._trackEvent", "application", "quit", string.Empty, Time.realtimeSinceStartup);
	}
	
	bool showTogglePopup = false;
	void ToggleFullScreen()
	{
		// Leaving full screen happens at once; entering only alerts the page and shows the popup.
		if(Screen.fullScreen)
		{
			Screen.fullScreen = false;
			showTogglePopup = false;
		}
		else
		{
			Application.ExternalCall("AlertResponse", "ShowTogglePopup!");
			showTogglePopup = true;
		}
	}
		
	void ApplyFullScreen()
	{
		Screen.SetResolution(nativeResolution.width, nativeResolution.height, true);
		Application.ExternalCall("OnFullScreenToggled", true);
		showTogglePopup = false;
	}
		
	void TogglePause()
	{
		GameObject pauseMenu = GameObject.FindGameObjectWithTag("PauseMenu");
		if(pauseMenu != null)
		{
			PauseMenu pm = pauseMenu.GetComponent<PauseMenu>();
			pm.TogglePause();
		}
		
		Application.ExternalCall("OnPauseToggled", PauseMenu.paused);
	}
	
	void SetPause(bool to)
	{
		GameObject pauseMenu = GameObject.FindGameObjectWithTag("PauseMenu");
		if(pauseMenu != null)
		{
			PauseMenu pm = pauseMenu.GetComponent<PauseMenu>();
			pm.SetPause(to);
		}
	}
	
	void ToggleQuality()
	{
		// Alternates between Good and Fastest; any other level goes to Good.
		if(QualitySettings.currentLevel == QualityLevel.Good)
			QualitySettings.currentLevel = QualityLevel.Fastest;
		else
			QualitySettings.currentLevel = QualityLevel.Good;
		
		Application.ExternalCall("OnQualityToggled", QualitySettings.currentLevel.ToString());
	}
	
	void SetQuality(string quality)
	{		
		string q = string.Empty;
		try
		{
			// A name that Enum.Parse rejects ends in an exception carrying "invalid_preset", so
			// OnQualityToggled is called only when parsing succeeds.
			QualitySettings.currentLevel = (QualityLevel)Enum.Parse(typeof(QualityLevel), quality);
			q = QualitySettings.currentLevel.ToString();
		}
		catch
		{
			q = "invalid_preset";
			throw new Exception(q);
		}
		
		Application.ExternalCall("OnQualityToggled", q);
	}
	
	string qual = "Good";
	void Update()
	{
		// Logs once for each frame in which the level differs from the previous frame's.
		string _qual = QualitySettings.currentLevel.ToString();
		
		if(_qual != qual)
		{
			Debug.Log("Quality toggled!");
		}
		
		qual = _qual;
	}
	
	void OnGUI()
	{
		int oldDepth = GUI.depth;
		// A depth of -5000 draws this popup in front of GUI drawn at higher depths.
		GUI.depth = -5000;
		
		if(showTogglePopup)
		{
			Master2D.Image("TOGGLEFULLSCREEN");
			Master2D.TextWithOutline(Master2D.Rectangle("FULLSCREENTITLE"), "Volledig scherm gebruiken?", GUIStyles.GetStyle("statictext_yellow"));
			
			if(ButtonManager.Button("BUTTON_ACCEPT", new GUIContent ("OK")))
			{
				ApplyFullScreen();
				showTogglePopup = false;
			}
			
			if(ButtonManager.Button("BUTTON_DECLINE", new GUIContent("Annuleer")))
			{
				showTogglePopup = false;
			}
		}
		
		GUI.depth = oldDepth;
	}
}
