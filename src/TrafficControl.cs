/*
 * Base for intersection controllers. In the editor it rebuilds its spawned lights and triggers
 * when the intersection node changes or the update toggle flips. At runtime it looks up which
 * light governs a connection. Init fixes the order: clear spawned children, collect the navigation
 * points leaving the node, reset allLights, let the subclass build lights through Initialize,
 * place a player trigger per main entry, then record state so the change check stops firing.
 * Conflict tests between connections are shared with subclasses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class TrafficControl : MonoBehaviour {
    protected const string trafficLightName = "Traffic Light";
    protected const string triggerName = "PlayerTrigger";

    public GameObject triggerPrefab;

    public RoadNode intersection; // Node in the middle
    public bool update = false; // Update the crossing

    private bool updateHistory;
    protected RoadNode intersectionHistory;

    public NavigationPoint[] affectedNavigationPoints;
    public TrafficLight[] allLights;
    /// <summary>
    /// Static cache of every tagged TrafficLight in the scene. It is built on first use by
    /// FindLight and dropped on level load, so the next lookup rebuilds it.
    /// </summary>
    private static TrafficLight[] _globalLights = null;
    private static TrafficLight[] globalLights {
        get {
            if(_globalLights == null)
                _globalLights = Utils.GetComponentsWithTag<TrafficLight>().ToArray();
            return _globalLights;
        }
    }

    public ViolationType defaultViolationType = ViolationType.redLight;

    private void OnLevelWasLoaded() {
        _globalLights = null; // Reset the global lights list
    }

    // Get traffic light for a connection
    public static TrafficLight FindLight(NavigationConnection nc) {
        // Linear search matching connections by reference; returns null when no light covers nc.
        foreach(TrafficLight light in globalLights) {
            foreach(TrafficLightConnection o in light.directions) {
                if(o.connection == nc) {
                    return light;
                }
            }
        }
        return null;
    }

    virtual protected bool HasChanged() { // Overriden if special features
        return false;
    }

    protected bool ContentsChanged() {
        // On first run, a change means an intersection has been set. After that, a new node,
        // update flipped either way, or a subclass report all count, so toggling update forces a
        // rebuild.
        return intersectionHistory == null ? intersection != null : intersectionHistory != intersection || update != updateHistory || HasChanged();
    }

    // Clears the GameObject of all the spawned content
    private void ClearChildren() {
        // Only children whose names start with the two prefixes are destroyed; spawned lights,
        // traffic triggers, stop markings and player triggers all use them, and other children
        // stay.
        Utils.ImmediateDestroyChildren(transform, delegate (Transform t) {
            return t.name.StartsWith(trafficLightName) || t.name.StartsWith(triggerName);
        });
    }

    // Checks if two light paths intersect
    protected bool HaveConflict(TrafficLightConnection a, TrafficLightConnection b) {
        // Check if they merge into one single lane
        if(a.connection.destination == b.connection.destination) {
            return true;
        }
        // Two left turns (positive counts) from different sources conflict unless a leads into b's
        // source.
        if(a.connection.source != b.connection.source && a.connection.source != b.connection.source && 
           a.connection.destination != b.connection.source &&
           a.counterClockWiseCount > 0 && b.counterClockWiseCount > 0) {
            return true;
        }
        // When one connection leads into the other's source or comes from its destination, they
        // only conflict if both turn left.
        if(a.connection.destination == b.connection.source || a.connection.source == b.connection.destination) {
            if(a.counterClockWiseCount > 0 && b.counterClockWiseCount > 0) { // Two left turns
                return true;
            }
            // Straight or right turn
        }
        return false;
    }

    /// <summary>
    /// Lights conflict if any pair of their directions does; a light with no directions conflicts
    /// with nothing.
    /// </summary>
    protected bool HaveConflict(TrafficLight a, TrafficLight b) {
        foreach(TrafficLightConnection ca in a.directions) {
            foreach(TrafficLightConnection cb in b.directions) {
                if(HaveConflict(ca, cb)) {
                    return true;
                }
            }
        }
        return false;
    }
    
    // Find all world NavPoints with our intersection as source
    protected void FindAffected() {
        var affected = new List<NavigationPoint>();
        // Scans every NavigationPoint in the scene, keeping those whose source node is this
        // intersection.
        foreach(NavigationPoint np in FindObjectsOfType(typeof(NavigationPoint))) {
            if(np.sourceNode == intersection) affected.Add(np);
        }
        var ordering = new NavigationOrdering(intersection);
        affected.Sort(ordering);
        affected.Reverse(); // Highest first, most right-turning first
        affectedNavigationPoints = affected.ToArray();
    }

    // Construct traffic light connections for all affected points
    protected List<TrafficLightConnection> ConstructConnections() {
        var ordering = new NavigationOrdering(intersection);
        var conns = new List<TrafficLightConnection>();
        for(int i = 0; i < affectedNavigationPoints.Length; i++) {
            // Only main entries produce connections, so each approach is handled once.
            if(affectedNavigationPoints[i].isMainEntry) {
                // Gather other lanes in those point
                var ls = new List<NavigationPoint>();
                // Siblings are the destinations of this point's connections that share its
                // intersection node.
                foreach(NavigationConnection neighbour in affectedNavigationPoints[i].neighbours) {
                    if(neighbour.destination.sourceNode == affectedNavigationPoints[i].sourceNode) {
                        ls.Add(neighbour.destination); 
                    }
                }
                ls.Add(affectedNavigationPoints[i]);
                
                ls.Sort(ordering);
                ls.Reverse(); // Left-most is first

                int ind = ls.IndexOf(affectedNavigationPoints[i]); // Measuring offset from us
                
                for(int j = 0; j < ls.Count; j++) {
                    // Generate counter-clockwise count, positive for left turns
                    int ccwc = (j + ls.Count - ind) % ls.Count - 1;
                    // Only connections from this main entry become light connections; several
                    // connections to the same destination each get an entry.
                    foreach(NavigationConnection neighbour in affectedNavigationPoints[i].neighbours) {
                        if(neighbour.destination == ls[j]) { // We need the connections
                            conns.Add(new TrafficLightConnection(neighbour, ccwc)); // Gotta get location and direction
                        }
                    }
                }
            }
        }
        return conns; // User-defined traffic lights 
    }
    
    // Initialize a Traffic Light at pos and name it name
    protected TrafficLight InstantiateLight(Vector3 pos, string name) {
        // allLights is rebuilt by copying, so it grows by one per call; callers use its length to
        // number light names.
        var obj = new GameObject(name);
        obj.transform.parent = transform;
        obj.transform.position = pos;
        var light = (TrafficLight)obj.AddComponent(typeof(TrafficLight));
        obj.tag = "TrafficLight";
        var tempArray = new List<TrafficLight>(allLights);
        tempArray.Add(light);
        allLights = tempArray.ToArray();
        return light;
    }

    // Generate the collision detectors which detect red light jumping
    private void GeneratePlayerTriggers() {
        // One trigger per main entry, placed at the point and facing the intersection centre. The
        // prefab has to carry a PlayerTrigger, since it is fetched and used without a check.
        foreach(NavigationPoint np in affectedNavigationPoints) {    
            if(!np.isMainEntry) { continue; } // Only 1 point for each Navigation Point Source
    
            Vector3 pos = np.transform.position;
            Vector3 dir = (intersection.transform.position - pos).normalized;
        
            var obj = (GameObject)Instantiate(triggerPrefab, pos, Quaternion.identity);
            
            obj.transform.forward = dir;
            obj.transform.parent = transform;
            obj.name = triggerName;

            var matches = new List<TrafficLight>();
            // The break adds each light at most once, when any of its directions starts at this
            // point.
            foreach(TrafficLight light in allLights) {
                foreach(TrafficLightConnection o in light.directions) {
                    if(o.connection.source == np) {
                        matches.Add(light); break;
                    }
                }
            }
            var ptc = (PlayerTrigger)obj.GetComponent(typeof(PlayerTrigger));
            ptc.matchingLights = matches.ToArray();
            ptc.matchingNode = np;
            ptc.redLightViolationType = defaultViolationType;
        }
    }

    protected abstract void Initialize();
    
    public void Init() {
        ClearChildren();
        FindAffected();
        // Reset before Initialize because InstantiateLight appends to it and light names count it.
        allLights = new TrafficLight[0];
        Initialize();
        GeneratePlayerTriggers();
        updateHistory = update; // Done updating
        intersectionHistory = intersection; // We did it
    }

    private void OnDrawGizmosSelected() {
        // Editor only: each gizmo draw of the selected controller checks for changes and rebuilds,
        // which keeps the spawned objects in step while editing.
        if(Application.isPlaying) return; // Don't run on game

        if(ContentsChanged()) {
            Init();
        }
            
        if(affectedNavigationPoints != null) {
            foreach(NavigationPoint np in affectedNavigationPoints) {
                Gizmos.DrawLine(transform.position, np.location.position);
            }
        }
    }
}
