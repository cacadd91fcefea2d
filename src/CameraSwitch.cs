/*
 * Switches the player's view between camera set a and a follow camera set b, cycling three
 * statuses on the CameraSwitch button. Start attaches this object to the Player, caches the
 * renderers, cameras and HUD elements of both sets, and then applies startStatus without touching
 * music. Each status sets the music layer volume, the follow distances and the player's noise
 * factor, and the dashboard is shown only in first person. Some game-over types force first
 * person, and ForceCameraStatus blocks manual switching.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraSwitch: MonoBehaviour
{
	public GameObject a, b;
	public CameraStatus startStatus;

	/// <summary>
	/// Filled in Start; SetA relies on them, so switching needs Start to have run.
	/// </summary>
	Component[] aRens, bRens, aCams, bCams;
	HUDElement[] aHUDs, bHUDs;
	CameraStatus status = CameraStatus.firstPerson;
	TrafficViolations viols;
	Dashboard dashboard;
	Minimap3rdPerson minimap3;
	/// <summary>
	/// Once set, it is never cleared here, so the switch button stays ignored.
	/// </summary>
	bool forcedState;

	public List<Camera> cameras {
		get { return _cameras; }
	}
	List<Camera> _cameras;

	void Start()
	{
		Transform tLoc = transform;
		Transform tPlayer = GameObject.FindGameObjectWithTag("Player").transform;
		// Being parented to the Player makes transform.root, used in SetStatus to find
		// SoundEffectsPlayer, the player's root.
		tLoc.parent = tPlayer;

		Transform tPos = GameObject.FindGameObjectWithTag("CameraPosition").transform;
		tLoc.position = tPos.position;
		tLoc.rotation = tPos.rotation;

		if (b == null)
		{
			b = GameObject.FindGameObjectWithTag("MainCamera");
		}

		aRens = a.GetComponentsInChildren(typeof(Renderer)); 
		bRens = b.GetComponentsInChildren(typeof(Renderer)); 

		aHUDs = a.GetComponentsInChildren<HUDElement>();
		bHUDs = b.GetComponentsInChildren<HUDElement>();
         
		aCams = a.GetComponentsInChildren(typeof(Camera));
		bCams = b.GetComponentsInChildren(typeof(Camera));

		_cameras = new List<Camera>();
		foreach(Camera c in aCams) _cameras.Add(c);
		foreach(Camera c in bCams) _cameras.Add(c);

		GameObject dashGo = GameObject.FindGameObjectWithTag("Dashboard");
		dashboard = dashGo.GetComponentInChildren<Dashboard>();
		minimap3 = dashGo.GetComponentInChildren<Minimap3rdPerson>();

		// Silent, so the starting status leaves the music volume unchanged.
		SetStatus(startStatus, true);
		viols = (TrafficViolations)FindObjectOfType(typeof(TrafficViolations));
	}

	public void ForceCameraStatus(CameraStatus s)
	{
		forcedState = true;
		SetStatus(s,false);
		Debug.Log("State forced to " + s);
	}

	void SetStatus(CameraStatus s, bool silent)
	{
		SoundEffectsPlayer sep = transform.root.GetComponent<SoundEffectsPlayer>();

		switch(s)
		{
		case CameraStatus.firstPerson:
			if(!silent)
			{
				AudioManager.SetMasterVolume(AudioLayer.music, 1f);
			}
			SetA(true);
			sep.noiseFactor = 1f;
			break;
		case CameraStatus.thirdPerson:
			if(!silent)
			{
				AudioManager.SetMasterVolume(AudioLayer.music, .3f);
			}
			// Only leaving first person calls SetA; moving between the two third-person modes
			// keeps set b active.
			if(status == CameraStatus.firstPerson)
			{
				SetA(false);
			}
			SmoothFollowMixed sf = b.GetComponent<SmoothFollowMixed>();
			sf.distance = 3f;
			sf.height = 1.5f;
			sf.lookAtDamping = 5f;
			sf.lookOffset = new Vector3(0, 1, 0);
			sep.noiseFactor = .5f;
			break;
		case CameraStatus.thirdPersonWide:
			if(!silent)
			{
				AudioManager.SetMasterVolume(AudioLayer.music, 0f);
			}
			if(status == CameraStatus.firstPerson)
			{
				SetA(false);
			}
			sf = b.GetComponent<SmoothFollowMixed>();
			sf.distance = 10f;
			sf.height = 4f;
			sf.lookAtDamping = 1f;
			sf.lookOffset = new Vector3(0, 2, 10);
			sep.noiseFactor = .2f;
			break;
		}

		// Status is updated after the switch so that the checks above see the previous status.
		status = s;

		if(status == CameraStatus.firstPerson)
		{
			dashboard.enabled = true;
			minimap3.enabled = false;
		}
		else
		{
			dashboard.enabled = false;
			minimap3.enabled = true;
		}
	}

	void SetA(bool on)
	{
		foreach(var r in aRens)
		{
			if(r) ((Renderer)r).enabled = on;
		}
		foreach(var r in bRens)
		{
			if(r) ((Renderer)r).enabled = !on;
		}
		foreach(var c in aCams)
		{
			if(c) ((Camera)c).enabled = on;
		}
		foreach(var c in bCams)
		{
			if(c) ((Camera)c).enabled = !on;
		}
		foreach(HUDElement r in aHUDs)
		{
			r.show = on;
		}
		foreach(HUDElement r in bHUDs)
		{
			r.show = !on;
		}
	}

	void Update ()
	{
		// Game over of type Speed, Solid or Car forces first person; other game-over types still
		// allow normal switching.
		if(viols.gameOver && (TrafficViolations.gameOverType == "Speed" || TrafficViolations.gameOverType == "Solid" || TrafficViolations.gameOverType == "Car"))
		{
			if(status != CameraStatus.firstPerson) SetStatus(CameraStatus.firstPerson, false);
		}
		else
		{
			if(Input.GetButtonDown("CameraSwitch") && !forcedState)
			{
				// Cycles through the integer values modulo 3; for example, value 2 wraps to 0.
				int s = (int)status + 1;
				s %= 3;
				SetStatus((CameraStatus)s, false);
			}
		}
	}
}
