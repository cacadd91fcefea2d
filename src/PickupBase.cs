/*
 * Base for pickup points driven by the OnMarkActive and OnMarkReached broadcasts from MiniMapMark
 * and MissionGoal. OnMarkActive reveals the hidden objects, records an optional start time and
 * shows an optional question or popup. OnMarkReached stalls the mark chain, freezes the player's
 * controls and runs Pickup, which waits for the car to stop, plays a sound, unfreezes the controls
 * and calls OnPickup. Pickup then shows popups, destroys the objects and sends Continue so the
 * next mark can register. The static fields keep the latest popup text and start time for other
 * scripts.
 */
using UnityEngine;
using System.Collections;

public class PickupBase : MonoBehaviour
{
	public static string mostRecentMission;
	public static float mostRecentStartTime			= 0f;
	
	public string popupActivate;
	public string popupReached;

 	public string storeStartTimeAs;
 	public string storePickupTimeAs;
	public AudioClip playOnPickup					= null;
	public AudioClip playPrePickup                  = null;
	public Transform destroyOnReached			    = null;
	public Transform destroyOnReached_Cone			= null;
	public bool popQuestionOnReach					= false;
	public bool popQuestionOnActivate				= false;
	
	PopupHandler handler;
	Results results;
	Questions questions;
	
	void Awake()
	{
		handler 	= (PopupHandler)FindObjectOfType(typeof(PopupHandler));
		results 	= (Results)		FindObjectOfType(typeof(Results));
		questions   = (Questions)   FindObjectOfType(typeof(Questions));
		
		// The target objects stay hidden until their mark becomes active.
		if(destroyOnReached != null)
		{
			foreach(Renderer r in destroyOnReached.GetComponentsInChildren<Renderer>())
				r.enabled = false;
		}
		
		if(destroyOnReached_Cone != null)
		{
			foreach(Renderer r in destroyOnReached_Cone.GetComponentsInChildren<Renderer>())
				r.enabled = false;
		}
	}
	
	void OnMarkActive()
	{
		if(destroyOnReached != null)
		{
			foreach(Renderer r in destroyOnReached.GetComponentsInChildren<Renderer>())
				r.enabled = true;
		}
		
		if(destroyOnReached_Cone != null)
		{
			foreach(Renderer r in destroyOnReached_Cone.GetComponentsInChildren<Renderer>())
				r.enabled = true;
		}
		
		if(storeStartTimeAs != null && storeStartTimeAs != string.Empty)
		{
			mostRecentStartTime = Time.time;
			results.AddTime(storeStartTimeAs, Time.time);
		}
		
		if(popQuestionOnActivate)
		{
			questions.Pop();
		}
		
		if(popupActivate != null && popupActivate != string.Empty)
		{
			mostRecentMission = popupActivate;
			handler.PopUp(popupActivate, 3f, Color.white, PopupType.message);
		}
		
		OnActivate();
	}
	
	IEnumerator Pickup(MotorEngineControl eng)
	{
		if(storePickupTimeAs != null && storePickupTimeAs != string.Empty)
		{
			results.AddTime(storePickupTimeAs, Time.time);
		}
		
		while(eng.currentSpeed > 1)
			yield return null;
		
		if(playOnPickup != null)
		{
			AudioManager.PlayClip(playOnPickup, 1f, eng.transform);
		}
		
		eng.disableControls = false;
		
		OnPickup(eng);
		
		if(popQuestionOnReach)
		{
			// With popQuestionOnReach, the popup, the destruction and Continue all wait for the
			// question, so the next mark stays stalled until then.
			yield return questions.Pop();
		}
		
		if(popupReached != null && popupReached != string.Empty)
		{
			mostRecentMission = popupReached;
			handler.PopUp(popupReached, 3f, Color.white, PopupType.message);
		}
		
		
		if(destroyOnReached != null)
			Destroy(destroyOnReached.gameObject);
		if(destroyOnReached_Cone != null)
			Destroy(destroyOnReached_Cone.gameObject);
		
		BroadcastMessage("Continue", SendMessageOptions.DontRequireReceiver);
	}
	
    void OnMarkReached(GameObject player)
	{
		// Stalling first keeps MiniMapMark's RegisterNext from moving on before this pickup
		// sequence ends.
		BroadcastMessage("Stall", SendMessageOptions.DontRequireReceiver);
		MotorEngineControl eng = player.GetComponent<MotorEngineControl>();
		eng.disableControls = true;
		AudioManager.PlayClip(playPrePickup, 1f, eng.transform);
		StartCoroutine(Pickup(eng));
	}
	
	public virtual void OnPickup(MotorEngineControl eng)
	{
	}
	
	public virtual void OnActivate()
	{
	}
}
