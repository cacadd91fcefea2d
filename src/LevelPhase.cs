/*
 * Base class for phases chained into a mission flow. Setting running to true clears completed and
 * failed and calls OnActivate. Setting completed or failed to true stops the phase, runs its hook,
 * then switches the phases in its lists on or off, so one phase finishing starts the next.
 * Subclasses react only through the virtual hooks.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class LevelPhase : MonoBehaviour
{
	private bool _completed;
	public bool completed
	{
		get { return _completed; }
		set {
				if(_completed != value)
				{
					_completed = value;
					if(_completed) Complete(); //if not this means it's set to false after completed.
				}
			}
	}
	
	private bool _failed;
	public bool failed
	{
		get { return _failed; }
		set { 
				if(_failed != value)
				{
					_failed = value;
					if(_failed) Fail();
				}
			}
	}
	
	public bool _running;
	public bool running
	{
		get { return _running; }
		set 
		{ 
			if(_running != value)
			{
				_running = value;
				UpdateRunning();
			}
		}
	}
	
	private void UpdateRunning()
	{
		if(_running)
		{
			completed	= false;
			failed		= false;
			OnActivate();
		}
		else 	   
			OnDeactivate();
	}
	
	public List<LevelPhase> unlocks;
	public List<LevelPhase> deactivates;
	public List<LevelPhase> unlockOnFailure;
		
	/// <summary>
	/// Stopping first makes OnDeactivate run before OnCompleted and before any unlocked phase
	/// activates; e.g. A completing with unlocks [B] calls A.OnDeactivate, then A.OnCompleted, then
	/// B.OnActivate.
	/// </summary>
	private void Complete()
	{
		running = false;
		OnCompleted();
		
		foreach(LevelPhase lp in unlocks)
			lp.running = true;
		
		foreach(LevelPhase lp in deactivates)
			lp.running = false;
	}
	
	private void Fail()
	{
		running = false;
		OnFailure();
		
		foreach(LevelPhase lp in unlockOnFailure)
			lp.running = true;
	}
	
	/// <summary>
	/// A running flag set in the inspector bypasses the setter, so the activation steps are
	/// repeated here; Initialize runs only after OnActivate.
	/// </summary>
	void Start()
	{
		if(_running)
		{
			completed	= false;
			failed		= false;
			OnActivate();
		}
		if(_completed)
		{
			Complete();		
		} 
		Initialize();
	}
	
	public virtual void Initialize()
	{
	}
	
	public virtual void OnActivate()
	{
	}
	
	public virtual void OnDeactivate()
	{
	}
	
	public virtual void OnCompleted()
	{
	}
	
	public virtual void OnFailure()
	{
	}
}

[System.Serializable]
public class FogSettings
{
	public FogMode fogMode						= FogMode.ExponentialSquared;
	public Color fogColor;
	public float fogDensity;
	public Color ambientLight;
	public Material skyboxMaterial;
}
