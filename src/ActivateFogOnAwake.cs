/*
 * Turns on scene fog when this object wakes.
 */
using UnityEngine;

public class ActivateFogOnAwake : MonoBehaviour {
    void Awake() {
        RenderSettings.fog = true;
    }
}
