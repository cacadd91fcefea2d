/*
 * Chains minimap waypoints for the current mission. A mark whose missionName matches the selected
 * mission registers at start, adding its marker to every minimap and optionally moving the player
 * to its respawn point. When the player enters a registered mark, the mark unregisters and, once
 * no pickup has stalled it, registers the next mark. The last mark in the chain reports the
 * mission complete to all static listeners. Stall and Continue arrive through PickupBase's
 * broadcasts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiniMapMark : MonoBehaviour
{
	public string missionName 				= "none";
	public bool isRespawnMark				= false;
	public Transform respawnPosition		= null;
	public Color color						= Color.yellow;
	
	private bool registered;
	public AudioClip playOnActivate 		= null;
	public AudioClip playOnEnter			= null;
	
	public MiniMapMark next;
	
	/// <summary>
	/// The list is shared by all marks and cleared on every level load, so listeners from an
	/// earlier scene are dropped.
	/// </summary>
	private static List<MissionListener> _list;
	public static List<MissionListener> listeners
	{
		get
		{
			if(_list == null)
			{
				_list = new List<MissionListener>();
			}
			return _list;
		}
	}
	
	void Start()
	{
		string missionID = MissionSelect.currentMissionDescription.missionID;
		// An ID of "none" falls back to the same default mission ID that MissionControl uses.
		if (missionID == "none")
			missionID = "Voetbal Supporter";
		
		if(missionName == missionID)
		{
			Register ();
		
			if(respawnPosition != null)
			{
				Transform player = GameObject.FindWithTag("Player").transform.root;
				player.position	= respawnPosition.position;
				player.rotation	= respawnPosition.rotation;
			}
		}
	}
	
	void OnLevelWasLoaded()
	{
		_list = null;
	}
	
	
	void OnTriggerEnter(Collider c)
	{
		if(registered && c.tag == "Player")
		{
			if(playOnEnter != null)
			{
				AudioManager.PlayClip(playOnEnter, 1f, ((AudioListener)FindObjectOfType(typeof(AudioListener))).transform);
			}
			
			Unregister(c.gameObject);
			StartCoroutine(RegisterNext());
		}
	}
	
	//Register after program has had a chance to initialise 
	//(so old markers are accounted for)
	IEnumerator RegisterNext()
	{
		Debug.Log("Mark '" + missionName + "' Register next!");
		yield return null;
		
		while(stall) yield return null;
		
		if(next != null) 
		{
			Debug.Log("Registering next: " + next.transform.parent.name);
			next.Register();
		}	
		else
		{
			Debug.Log("Next target not defined = mission '" + transform.parent.name + "' complete!");
			foreach(MissionListener ml in listeners)
			{
				ml.MissionComplete(transform.parent.name);
			}
		}
	}
	
	private bool stall = false;
	public void Stall()
	{
		stall = true;
	}
	
	public void Continue()
	{
		stall = false;
	}
	
	void Register()
	{
		foreach(GameObject m in GameObject.FindGameObjectsWithTag("MiniMapMarker"))
		{
			m.GetComponent<MiniMapMarker>().AddMarker(transform, color);
		}
		
		registered = true;
		
		if(playOnActivate != null)
		{
			AudioManager.PlayClip(playOnActivate, 1f, ((AudioListener)FindObjectOfType(typeof(AudioListener))).transform);
		}
		
		BroadcastMessage("OnMarkActive", SendMessageOptions.DontRequireReceiver);
	}
	
	void Unregister(GameObject p)
	{
		foreach(MiniMapMarker m in FindObjectsOfType(typeof(MiniMapMarker)))
		{
			m.RemoveMarker(transform);
		}
		
		registered = false;
		BroadcastMessage("OnMarkReached", p, SendMessageOptions.DontRequireReceiver);
	}
}

class Marker
{
	public Transform source;
	public Transform mark;
	
	public Marker(Transform s, Transform m)
	{
		source = s;
		mark = m;
	}
}
