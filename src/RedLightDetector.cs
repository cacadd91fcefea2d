/*
 * Holds per-player state that PlayerTrigger writes on trigger exit and reads on the next entry:
 * indicator flags, the red connections seen, and the last trigger passed. The list is created on
 * first access.
 */
using UnityEngine;
using System.Collections.Generic;

public class RedLightDetector : MonoBehaviour {
    public bool leftOn;
    public bool rightOn;
    
    private List<NavigationConnection> _redLights;
    public List<NavigationConnection> redLights { 
        get { 
            if(_redLights == null) 
                _redLights = new List<NavigationConnection>();
            return _redLights;
        } 
    }

    public PlayerTrigger lastTrigger;
}
