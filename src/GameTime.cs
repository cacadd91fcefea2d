/*
 * Keeps a game clock that counts time from StartGame, leaving out time spent paused, and sends
 * start, end and pause messages to subscribed MonoBehaviours. The instance property finds the
 * object in the scene or creates it when first used. Pausing records when the pause began, and
 * unpausing adds the paused span to an offset that the time property subtracts. StopGame leaves
 * the clock paused, so its reading stays fixed.
 */
using UnityEngine;
using System.Collections;

public class GameTime : MonoBehaviour {
	private float _startTime = 0;
	private float _pauzeStart = 0;
	private float _elapsed = 0;
	
	private bool _pauzed = false;	
	private bool _active = false;
	private bool _terminated = false;
	
    private static GameTime _inst = null; 
    /// <summary>
    /// Looks for a GameTime already in the scene before creating a new GameObject, so a GameTime
    /// placed in the scene is reused.
    /// </summary>
    public static GameTime instance
    {
		get {
			// Check if _instance is not yet initialized
			if (!_inst)
			{
				// Search the current scene for the GameTime object
				_inst = (GameTime)FindObjectOfType(typeof(GameTime));
				if (!_inst)
				{ 
					// Create a new GameObject with a GameTime script
					GameObject go = new GameObject("GameTime");
					_inst = (GameTime)go.AddComponent(typeof(GameTime));				
				}
			}
			return _inst;
		}
	}
	
	// Reset static singleton when leaving play mode
    void OnDisable()
    {
        _inst = null;
    }
	
	
	ArrayList subscribers = new ArrayList();
	
	public float time
	{
        get
        {
			// Reads 0 until the first StartGame. After StopGame the clock is still read, held
			// still by the pause that stays open.
			if(!_active && !_terminated) return 0;
			float elapsed = _elapsed;
			if(_pauzed)
			{
				elapsed += (Time.time - _pauzeStart);
			}
			// Example: started at 10 and paused from 15 to 18, so _elapsed is 3; read at 20 this
			// gives 20 - 10 - 3 = 7. While paused, the open span is added as well, so the value
			// does not move.
			return Time.time - _startTime - elapsed;
		}
	}
	
    

	public bool active
    {
        get
        {
            return _active;
        }
    }

	public bool terminated
    {
        get
        {
            return _terminated;
        }
    }

	public bool pauzed
	{
		get
		{
			return _pauzed;
		}
		
		set
		{
			if(value) PauzeGame();
			else UnpauzeGame();
		}
	}
	
	void ResetGame()
	{
		_startTime = 0;
		_pauzeStart = 0;
		_elapsed = 0;
		_pauzed = false;	
		_active = false;
		_terminated = false;
	}
	
	public void StartGame()
	{
		_startTime = Time.time;
		_elapsed = 0;
		_pauzed = false;
		_active = true;
		_terminated = false;
		// Destroyed subscribers fail Unity's null check and are skipped. A receiver does not have
		// to implement the message.
		foreach (MonoBehaviour mb in subscribers)
        {
			if(mb)
            	mb.SendMessage("OnGameStart", null, SendMessageOptions.DontRequireReceiver);
        }
	}
	public void StopGame()
	{
		if(!_pauzed)
			_pauzeStart = Time.time;
		_pauzed = true;       	
		_active = false;
		_terminated = true;
		foreach (MonoBehaviour mb in subscribers)
        {
			if(mb)
            	mb.SendMessage("OnGameEnd", null, SendMessageOptions.DontRequireReceiver);
        }
	}
	void PauzeGame()
	{
		if(!_pauzed && _active)
		{
			_pauzeStart = Time.time;
			_pauzed = true;
			//PauzeGame all subscribed MonoBehaviours
        	foreach (MonoBehaviour mb in subscribers)
        	{
				if(mb)
            		mb.SendMessage("OnPauzed", null, SendMessageOptions.DontRequireReceiver);
        	}
		}
	}
	void UnpauzeGame()
	{
		if(_pauzed && _active)
		{
			_elapsed += Time.time - _pauzeStart;
			_pauzed = false;		
		}
	}
	
	public void Subscribe(MonoBehaviour mb)
    {
        subscribers.Add(mb);
    }
    public void Unsubscribe(MonoBehaviour mb)
    {
        subscribers.Remove(mb);
    }
	
}
