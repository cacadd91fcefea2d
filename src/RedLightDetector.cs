using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-player record of the last crossing trigger left, its signal state and the connections that
/// were red then.
/// </summary>
public class RedLightDetector : MonoBehaviour {
    public bool leftOn;
    public bool rightOn;
    
    private List<NavigationConnection> _rl;
    public List<NavigationConnection> redLights { 
        get { 
            if(_rl == null) 
                _rl = new List<NavigationConnection>();
            return _rl;
        } 
    }

    public PlayerTrigger lastTrigger;
}
