/*
 * Controls an intersection from vehicle occupancy: setup builds one trigger box per source point
 * and one light per connection, and every frame the lights are switched from which connections
 * hold vehicles. Initialize is sealed, which fixes the order: connections first, then triggers and
 * lights, then the DrawMarkings hook. Update collects the occupied connections of all triggers. It
 * keeps a light on unless an occupied, conflicting connection from another source is not outranked
 * under HasPriority. Subclasses change behaviour through HasMainPriority and DrawMarkings.
 */
using UnityEngine;
using System.Collections.Generic;

public class EqualIntersection : TrafficControl {
    public TrafficTrigger[] trafficTriggers;
    public Vector3 offset = new Vector3(2.1f, 0,0);
    public Vector3 size = new Vector3(4,5,15);

    /// <summary>
    /// Working list filled by GenerateTriggers. FindTrigger searches it and CreateTrigger appends
    /// to it, and it is copied into trafficTriggers at the end.
    /// </summary>
    private List<TrafficTrigger> triggers;

    /// <summary>
    /// Reused every frame by Update and cleared at its start, so a frame does not build new lists;
    /// the capacities are only starting sizes.
    /// </summary>
    private List<TrafficLightConnection> tlcList = new List<TrafficLightConnection>(20);
    /// <summary>
    /// Holds the connections of the third and later occupied triggers of a frame; a light whose
    /// first direction is in here is not held off by conflicts.
    /// </summary>
    private List<TrafficLightConnection> clearConn = new List<TrafficLightConnection>(3);

    /// <summary>
    /// The name counter reads triggers.Count before the add, so names run 0, 1, 2. The box faces
    /// along the connection curve's start tangent, and its size and offset come from the public
    /// fields.
    /// </summary>
    private TrafficTrigger CreateTrigger(TrafficLightConnection tlc) {
        GameObject obj = new GameObject("Traffic Light (Traffic Trigger) " + triggers.Count);
        obj.transform.parent = transform;
        obj.transform.position = tlc.connection.source.transform.position;
        obj.transform.forward = tlc.connection.curve.Derivative(0);
        BoxCollider col = (BoxCollider)obj.AddComponent(typeof(BoxCollider));
        col.isTrigger = true;
        col.size = size;
        col.center = offset;
        TrafficTrigger trig = (TrafficTrigger)obj.AddComponent(typeof(TrafficTrigger));

        triggers.Add(trig);
        return trig;
    }

    /// <summary>
    /// Triggers are shared per source point: a connection reuses the first trigger that already
    /// holds any connection from the same source, otherwise a new one is made. For example, a lane
    /// with left, straight and right connections ends up with one trigger holding three entries.
    /// </summary>
    private TrafficTrigger FindTrigger(TrafficLightConnection tlc) {
        foreach(TrafficTrigger tt in triggers) {
            foreach(TrafficLightConnection ttc in tt.matchingConnections) {
                if(ttc.connection.source == tlc.connection.source)
                    return tt;
            }
        }
        return CreateTrigger(tlc);
    }

    /// <summary>
    /// Each connection gets its own light at its source position even when triggers are shared.
    /// Light names count allLights, which InstantiateLight grows, so Init has to reset it before
    /// this runs.
    /// </summary>
    private void GenerateTriggers(List<TrafficLightConnection> conns) {
        triggers = new List<TrafficTrigger>();
        foreach(TrafficLightConnection tlc in conns) {
            TrafficTrigger trig = FindTrigger(tlc);
            trig.Add(tlc);

            TrafficLight light = InstantiateLight(tlc.connection.source.transform.position, "Traffic Light " + allLights.Length);
            // A zero switchDuration makes the light's coroutine waits zero-length, so it changes
            // colour without the usual delay.
            light.switchDuration = 0;
            light.Add(tlc);
        }
        trafficTriggers = new TrafficTrigger[triggers.Count];
        for(int i = 0; i < triggers.Count; i++) {
            trafficTriggers[i] = triggers[i];
        }
    }

    protected virtual void DrawMarkings() {}

    protected sealed override void Initialize() {
        var conns = ConstructConnections();
        GenerateTriggers(conns);
        DrawMarkings();
    }
        
    /// <summary>
    /// By default no connection outranks the others, so HasPriority falls through to the turn and
    /// geometry rules.
    /// </summary>
    protected virtual bool HasMainPriority(TrafficLightConnection tlc) {
        return false;
    }


    /// <summary>
    /// Main priority is checked for tlc before other, so when both have it, tlc wins. Next come a
    /// turn count of 0 and tlc leading straight into the other's source. Otherwise the geometry
    /// decides: Cross(dir1, up) points to the left of A's approach. Example: A at (0,0,-10), centre
    /// at the origin, dir1 = (0,0,1), cross = (-1,0,0); B at (-10,0,0) gives dir2 = (1,0,0), dot =
    /// -1, so A has priority over traffic approaching from its left.
    /// </summary>
    private bool HasPriority(TrafficLightConnection tlc, TrafficLightConnection other) {
        if(HasMainPriority(tlc)) 
            return true;
        if(HasMainPriority(other)) 
            return false;

        if(tlc.counterClockWiseCount == 0)
            return true;

        if(tlc.connection.destination == other.connection.source)
            return true;

        Vector3 ap = tlc.connection.source.transform.position; // A Position
        Vector3 cp = intersection.transform.position; // Crossing Position
        Vector3 bp = other.connection.source.transform.position; // B Position
        
        Vector3 dir1 = (cp - ap).normalized; // Direction to center
        Vector3 dir2 = (cp - bp).normalized;
        Vector3 cross = Vector3.Cross(dir1, Vector3.up);
        float dot = Vector3.Dot(cross, dir2);
        
        return dot < 0;
    }

    /// <summary>
    /// Triggers are counted in array order, and only the ones with at least one occupied connection
    /// count; from the third such trigger on, all of that trigger's connections go into clearConn.
    /// </summary>
    private void Update() {
        int counted = 0;
        tlcList.Clear();
        clearConn.Clear();
        foreach(TrafficTrigger trigger in trafficTriggers) {
            var conns = trigger.OccupiedConnections();
            tlcList.AddRange(conns);
            if(conns.Count > 0) {
                counted++;
                if(counted > 2)
                    clearConn.AddRange(trigger.matchingConnections);
            }
        }

        // Each light is judged by its first direction only. Writing the same on value again does
        // nothing in TrafficLight, so doing this every frame does not restart a switch.
        foreach(TrafficLight a in allLights) {
            var ok = true;
            foreach(TrafficLightConnection tlc in tlcList) {
                // An occupied connection blocks this light only if it comes from another source,
                // conflicts, outranks it, and the light's direction is not in clearConn.
                if(tlc.connection.source != a.directions[0].connection.source && HaveConflict(tlc, a.directions[0]) && !HasPriority(a.directions[0], tlc) && !clearConn.Contains(a.directions[0])) {
                    ok = false;
                }
            }
            a.on = ok;
        }
    }
}
