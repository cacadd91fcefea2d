/*
 * A destination phase. Once activated it shows its cone and a minimap marker. When the player
 * drives into its trigger, it takes away control until the vehicle has nearly stopped, then hides
 * the cone and completes, which removes the marker and unlocks the following phases.
 */
using UnityEngine;
using System.Collections;

public class MissionGoal : LevelPhase
{
	public GameObject cone;
	private GameObject player;
	private bool stalling;
	public Color markerColor = new Color(0.25f, 0.68f, 1f);
	
	public override void Initialize()
	{
		player = GameObject.FindWithTag("Player");
		SetConeVisible(false);
	}
	
	public override void OnActivate()
	{
		SetConeVisible(true);
		ShowMapMarker ();
	}
	
	void ShowMapMarker()
	{
		foreach(GameObject m in GameObject.FindGameObjectsWithTag("MiniMapMarker"))
		{
			m.GetComponent<MiniMapMarker>().AddMarker(transform, markerColor);
		}
		BroadcastMessage("OnMarkActive", SendMessageOptions.DontRequireReceiver);
	}
	
	void HideMapMarker()
	{
		foreach(GameObject m in GameObject.FindGameObjectsWithTag("MiniMapMarker"))
		{
			m.GetComponent<MiniMapMarker>().RemoveMarker(transform);
		}
		BroadcastMessage("OnMarkReached", player, SendMessageOptions.DontRequireReceiver);
	}
	
	void SetConeVisible(bool vis)
	{
		Renderer[] renderers = cone.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers)
		{
			r.enabled = vis;
		}
	}
	
	public override void OnCompleted()
	{
		HideMapMarker();
	}
	
	void OnTriggerEnter(Collider other)
	{
		// stalling is only ever set to true, so the goal can be reached once; triggers before
		// activation are ignored.
		if(!running || stalling) return;
		if(other.gameObject == player)
		{
			stalling = true;
			StartCoroutine("Stall");
		}
	}
		
	IEnumerator Stall()
	{
		MotorEngineControl eng = player.GetComponent<MotorEngineControl>();
		eng.disableControls = true;
		// A speed of 1 or below counts as stopped.
		while(eng.currentSpeed > 1)
			yield return null;
		eng.disableControls = false;
		
		SetConeVisible(false);
		completed = true;
	}
}
