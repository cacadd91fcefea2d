/*
 * Stores a set of lights to switch on and a set to switch off. Apply sets the on lights first and
 * the off lights second, so a light in both lists ends up off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TrafficLightConfiguration {
    public TrafficLight[] on;
    public TrafficLight[] off;
    
    public TrafficLightConfiguration(List<TrafficLight> onLights, List<TrafficLight> offLights) {
        on = onLights.ToArray();
        off = offLights.ToArray();
    }
    
    public void Apply() {
        foreach(TrafficLight tl in on)
            tl.on = true;
        foreach(TrafficLight tl in off)
            tl.on = false;
    }
}
